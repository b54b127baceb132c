/*
 * Lets the player steer a dog with a laser pointer. While the primary mouse button is held, each
 * frame casts a ray from the cursor, draws a line from above the camera to the hit point, moves
 * the trail there and has the dog walk to it. Releasing the button hides the line. InitDog copies
 * this dog's transform onto the mini-game dog.
 */
using UnityEngine;
using DG.Tweening;
using manager;
using util;
using logger;

    public class LaserPlayingScene : MonoBehaviour
    {
    public GameObject playingDog;
    private GameObject laser, trail;
    private LineRenderer line;
    private Touch currentTouch;
    private Vector3 dogPos= new Vector3();

    void Start()
    {
         dogPos = playingDog.transform.position;
         laser = Instantiate(Resources.Load("Prefabs/laser")) as GameObject;
         line = laser.GetComponent<LineRenderer>();
         trail = Instantiate(Resources.Load("Prefabs/Trail")) as GameObject;
       
    }

    void Update()
    {
        // Held state is true every frame, so the beam is re-aimed each frame; a frame whose ray
        // hits nothing keeps the previous endpoints.
        if (Input.GetMouseButton(0))
        {
            //load laser
            line.enabled = true;

            LightLaser();

        }


        if (Input.GetMouseButtonUp(0))
        {
            line.enabled = false;
        }


    }

    public void LightLaser()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit = new RaycastHit();

        Vector3 target = Camera.main.transform.position;
        // The beam starts at the camera's x and z but a fixed height of 4.
        target.y = 4;


        if (Physics.Raycast(ray, out hit))
        {
            line.SetPosition(0, target);
            dogPos = hit.point;
            // Flattening the hit point to 0.073 keeps dog, trail and beam end at floor level
            // whatever surface the ray struck.
            dogPos.y = 0.073f;
            line.SetPosition(1, dogPos);
            trail.transform.position = dogPos;
            playingDog.GetComponent<LaserPlayingDog>().WalkToPosition(dogPos);
        }
    }

    public void InitDog()
    {
        MiniGamesManager.GetInstanse().miniGameDog.transform.position = playingDog.transform.position;
        MiniGamesManager.GetInstanse().miniGameDog.transform.localScale = playingDog.transform.localScale;
        MiniGamesManager.GetInstanse().miniGameDog.transform.localRotation = playingDog.transform.localRotation;
    }

   
}
