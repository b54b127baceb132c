/*
 * Keeps helper lights and stars in step with the sun light on this object, enabling helpers only
 * while roomLight's object is inactive.
 */
using UnityEngine;

public class SetSunLight : MonoBehaviour {


    Material sky;
    public GameObject helpLights;
    public GameObject roomLight;
    public Transform stars;

    float helpLightMax;
    float sunMax;
    bool lighton;
    Light sun;
	// Use this for initialization
	void Start () {
        sun = GetComponent<Light>();
        sky = RenderSettings.skybox;
        sunMax = sun.intensity;
        helpLightMax = helpLights.transform.GetChild(0).GetComponent<Light>().intensity;
	
	}
	
	// Update is called once per frame
	void Update () {
        

        helpLights.SetActive(!roomLight.gameObject.activeSelf);
              
              
        for (int i = 0; i < helpLights.transform.childCount; i++)
        {
            // Scales every helper from the first child's starting intensity: the sun at its start
            // value gives double, and at half it gives exactly helpLightMax.
            helpLights.transform.GetChild(i).GetComponent<Light>().intensity = helpLightMax * (sun.intensity *2/sunMax);
        }
           

        stars.transform.rotation = transform.rotation;

    }
}
