using UnityEngine;

public class Cb : MonoBehaviour
{
    void Awake()
    {
        int count =0;
        for (int i = 0; i < 100000000; i++){
            for (int j = 0;j<1000;j++){
                count++;
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update() { }
}
