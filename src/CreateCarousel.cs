using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using manager;
using util;
using data;
#pragma warning disable 0618

public class CreateCarousel : MonoBehaviour
{

    public static string geneId;
    public static int dogId;
    public static int rewardCount;

    private static float diameter = 360;
    private float DistanceFromCenter = 3.19f; // this value should changeon scaling 
    private bool AssumeObject = true;
    public List<GameObject> carouselObjects;
    public int ChosenObject;
    private Transform theRayCaster;
    public bool ResetCenterRotation = true;
    private float Angle;
    public float speedOfrotation = 0.1f;
    private float newAngle;
    public GameObject carouselCamera;
    private CarouselCard priceCard;
    private bool firstTime = true;
    private bool firstupdate = true;
    private Vector3 realPosition;
    public CurveEditor curveEditor;
    private GameObject goldenFrame;

    private float rotSpeed = 75; // degree wheel perception
    private GameObject cardPrefab;
    private bool wheelSpinig;
    private int cloneIndex;
    private bool startRotation;
    private bool developmentFlagRotating;
    private int devFlagIsPressedCount;
    private bool stopCarousel;

    /// <summary>
    /// Logic is: Everytime the carousel is enabled fill the script with list of cards 
    /// then caculate the angle and position them by that angle around the center
    /// Then turn the wheel.
    /// </summary>
    private void OnEnable()
    {
        // load the card prefab
        cardPrefab = Resources.Load("Prefabs/CarouselCard") as GameObject;

        realPosition = transform.position;
        // The position is put back after a short delay, after the setup steps below have run.
        Invoke("SetOnRealPosition", 0.23f);

        /// create a base for cards to stick to 
        for (int i = 0; i < 23; i++)
        {
            // A fixed 23 cards. Each card takes its data as i modulo the pack size, so a short
            // pack repeats and an empty pack divides by zero.
            carouselObjects.Add(Instantiate(cardPrefab));
        }
        /// place the card onto the base(circular around the center)
        GameObject go = new GameObject();
        go.name = "RaycastPicker";
        theRayCaster = go.transform;
        theRayCaster.position = transform.position;
        if (ResetCenterRotation)
        {
            transform.rotation = Quaternion.identity;
        }
        transform.LookAt(carouselCamera.transform.position);

        /// angle between cards
        Angle = diameter / carouselObjects.Count;
        float angle = 0;

        IList<CarouselCardData> cardsPack = DataManager.GetInstanse().userData.configData.carouselDataList[geneId];
        for (int i = 0; i < carouselObjects.Count; i++)
        {

            /// initializes necessary data to each card
            carouselObjects[i].GetComponent<CarouselCard>().Init(cardsPack[i % cardsPack.Count]);
            carouselObjects[i].transform.parent = transform;
            carouselObjects[i].name = "card" + i;
            carouselObjects[i].transform.position = Vector3.zero;
            carouselObjects[i].transform.rotation = Quaternion.identity;
            carouselObjects[i].transform.localScale = Vector3.one * 0.003f;
            carouselObjects[i].transform.localPosition = Vector3.forward * DistanceFromCenter;
            carouselObjects[i].transform.RotateAround(transform.position, Vector3.up, angle);
            carouselObjects[i].GetComponent<CarouselCard>().SortCarouselCards();

            angle -= Angle;
            /// declares the Price Card through configs
            if (priceCard == null
                && cardsPack[i % cardsPack.Count].dogId == dogId)
            {
                priceCard = carouselObjects[i].GetComponent<CarouselCard>();
                manager.PreferenceManager.getInstance().SetCarouselRewardDogID(dogId);
                manager.PreferenceManager.getInstance().SetCarouselRewardCount(rewardCount);
            }
        }

        /// searches for GoldenFrame in the child of carousel
        for (int i = 0; i < transform.childCount; i++)
        {
            // The child index i is also used to index carouselObjects, so the frame lines up with
            // the card at that index.
            if (transform.GetChild(i).name == "GoldenFrame")
            {
                goldenFrame = transform.GetChild(i).gameObject;

                goldenFrame.transform.position = new Vector3(
                    carouselObjects[i].transform.position.x - 0.03f, // because the frame is separetad from the card we need more spaces 
                    carouselObjects[i].transform.position.y,
                    carouselObjects[i].transform.position.z);

                goldenFrame.transform.rotation = carouselObjects[i].transform.rotation;
            }
        }
        /// this raycast is for developement 
        theRayCaster.position = transform.position;
        string hitName = string.Empty;
        RaycastHit hit;
        // Ray cast toward the camera to find the card in front. It needs the colliders on the new
        // cards.
        if (Physics.Raycast(transform.position, -carouselCamera.transform.forward, out hit, DistanceFromCenter + 1f))
        {
            hitName = hit.collider.name;
            ChosenObject = carouselObjects.IndexOf(hit.collider.gameObject);
        }
    }

    public void OnDisable()
    {

        // Cards are destroyed and removed from the back so the indices stay valid. The rest of the
        // state goes back to its start values for the next OnEnable.
        int childCount = carouselObjects.Count;
        for (int i = childCount - 1; i >= 0; i--)
        {
            Destroy(carouselObjects[i]);
            carouselObjects.RemoveAt(i);
        }
        priceCard = null;
        DistanceFromCenter = 3.19f; // this value should changeon scaling 
        AssumeObject = true;
        ChosenObject = 0;
        speedOfrotation = 0.1f;
        diameter = 360;
        theRayCaster = null;
        Angle = 0;
        newAngle = 0;
        firstTime = true;
        firstupdate = true;
        startRotation = false;
        developmentFlagRotating = false;
        devFlagIsPressedCount = 0;
        rotSpeed = 75; // degree wheel perception
        stopCarousel = false;
    }

    void SetOnRealPosition()
    {
        transform.position = realPosition;
    }

    void Update()
    {
        /// developement 
        if (!AssumeObject)
        {
            theRayCaster.position = transform.position;
            RaycastHit hit;
            if (Physics.Raycast(transform.position, -theRayCaster.forward, out hit, DistanceFromCenter))
            {
                Debug.Log(hit.collider.name);
            }

        }

    }

    public void Pressed(bool pressed)
    {
        // A release starts the spin the first time and stops it the second time.
        // developmentFlagRotating ensures the coroutine starts only once.
        if (!pressed)
        {
            devFlagIsPressedCount++;
            if (startRotation == false)
            {
                startRotation = true;
            }
            else if (startRotation == true)
            {
                stopCarousel = true;
                // The prize card is copied into the slot the wheel will stop on, whatever card was
                // there before.
                CreatePriceCard(cloneIndex);
            }
        }
        if (startRotation == true && developmentFlagRotating == false)
        {

            developmentFlagRotating = true;
            wheelSpinig = true;
            StartCoroutine(SpinWheel());
            GameScene.instance.carouselDialog.ShowTapToStop();
        }
    }

    private void CreatePriceCard(int cloneIndex)
    {
        // priceCard is set only when the pack holds a card with dogId. If none matches it stays
        // null and this line throws.
        GameObject priceCardClone = Instantiate(priceCard.gameObject);
        priceCardClone.GetComponent<CarouselCard>().Init(priceCard.carouselCardData);
        priceCardClone.transform.parent = priceCard.gameObject.transform.parent;
        priceCardClone.transform.position = carouselObjects[cloneIndex].transform.position;
        priceCardClone.transform.rotation = carouselObjects[cloneIndex].transform.rotation;
        priceCardClone.transform.localScale = carouselObjects[cloneIndex].transform.localScale;
        priceCardClone.GetComponent<CarouselCard>().isTheOne = true;

        Destroy(carouselObjects[cloneIndex]);

        // The list slot now points to the copy, so later sorting and frame placement use it.
        carouselObjects[cloneIndex] = priceCardClone;
    }
    public void rotateTheCarouselLeft()
    {
        if (firstTime == true)
        {
            newAngle = transform.eulerAngles.y;
            newAngle += Angle * 10;
            firstTime = false;
        }

        ChosenObject -= 10;
        if (ChosenObject < 0)
        {
            ChosenObject = carouselObjects.Count + ChosenObject;
        }

    }

    public void rotateTheCarouselRight()
    {
        if (firstTime == true)
        {
            newAngle = transform.eulerAngles.y;
            newAngle -= Angle;
            firstTime = false;
        }
        else
        {
            newAngle -= Angle;
        }

        if (AssumeObject)
        {
            if (ChosenObject >= carouselObjects.Count - 1)
            {
                ChosenObject = 0;
            }
            else
            {
                ChosenObject++;
            }

            Debug.Log(carouselObjects[ChosenObject].name);
        }
    }
    private void HideCarousel()
    {
        GameScene _GameScene = GameScene.instance;

        _GameScene.carouselDialog.Hide();
        _GameScene.cameraRotateButtonsContainer.SetActive(true);
        _GameScene.fullScreenBtn.gameObject.SetActive(true);
    }
    private void StopCarousel()
    {
        wheelSpinig = false;
        GameScene.instance.carouselDialog.HideTapToLabels();
        QuestsBreedManager.GetInstance().nest.ClaimNest(dogId, rewardCount);

        Invoke("HideCarousel", 1f);
    }

    private IEnumerator SpinWheel()
    {
        float intrigueOffset = GetIntrigue();

        /// it is our our displayed card  
        int currentCard = 0;
        float slowDown = 0;
        /// cards movement speed 
        const float maxsSpeed = 144;
        float linearSpeed = 0;
        float cardAngle = 0;

        float easeAngle = 0;

        // another rate(1/seconds) to the point where cards finaly arrived and chose properly
        float goToPrizeTime = 0.5f;
        float reachPrizeTime = 0;
        bool goToPrize = false;

        // since we don't stop at current card we need to calculate the position that suit us 
        Quaternion cardQuaternion = default(Quaternion);
        Quaternion cardPrize = default(Quaternion);

        while (wheelSpinig)
        {

            // 180 syncs the prize card with the displayed card, half a card because the displayed card covers more than half of it
            currentCard = (int)((transform.eulerAngles.y - 180 + Angle / 2 + 360) % 360 / Angle);

            if (!stopCarousel)
            {
                // we are speeding up 
                if (linearSpeed < maxsSpeed)
                {
                    // Speed goes up by 5 each frame until it reaches 144 degrees per second,
                    // shaped by the curve.
                    linearSpeed += 5;
                    easeAngle = linearSpeed / (float)maxsSpeed;
                    cardAngle = curveEditor.customCurve.Evaluate(easeAngle) * maxsSpeed;
                }
                else
                {
                    cardAngle = maxsSpeed;
                }

                // rotation the angle on the center 
                transform.Rotate(Vector3.up, -cardAngle * Time.deltaTime, Space.Self);

                // on fast speed the top card allways shows the card we need 
                // but we actually what chosing the card we need to move to 
                // its position 
                cloneIndex = ((currentCard) + carouselObjects.Count - 10) % carouselObjects.Count;

                /// we are declared our beggining place
                cardQuaternion = transform.rotation;

                /// we are declareed athe end center 
                cardPrize = Quaternion.Euler(new Vector3(0, (cloneIndex) * Angle + 180 + intrigueOffset, 0));
            }
            else
            {
                if (!goToPrize)
                {
                    /// we are checking where we will be slowed down 
                    /// easeEffects will map the intensivity of the moving 

                    slowDown += Time.deltaTime / 7;

                    /// configurs the speed that cards need to play
                    float lerpStep = EaseEffects.ExpOutEffect(slowDown);
                    // slowDown is clamped only after ExpOutEffect has used it, so the last call
                    // may get a value a little above 1.
                    if (slowDown > 1)
                    {
                        slowDown = 1;
                    }

                    /// strongly slow downs the cards until it reaches the win prize
                    transform.rotation = Quaternion.Lerp(cardQuaternion, cardPrize, lerpStep);

                    // After the clamp this exact comparison with 1 holds, so the second stage
                    // always starts.
                    if (slowDown == 1)
                    {
                        slowDown = 0;
                        goToPrize = true;
                        cardQuaternion = transform.rotation;
                        // Second stage: the target has no intrigue offset, so the last short move
                        // lands exactly on the chosen card.
                        cardPrize = Quaternion.Euler(new Vector3(0, (cloneIndex) * Angle + 180, 0));

                    }
                }
                else
                {
                    // since it easein and out(making smooth at the end of moving) stopping will be smooth too          
                    reachPrizeTime += Time.deltaTime / goToPrizeTime;

                    transform.rotation = Quaternion.Lerp(cardQuaternion, cardPrize, reachPrizeTime);

                    // the prize is reached, the wheel stops
                    if (reachPrizeTime > 1)
                    { break; }
                }
            }

            // we actually sorte all the cards to view before every update
            for (int i = 0; i < carouselObjects.Count; i++)
            {
                carouselObjects[i].GetComponent<CarouselCard>().SortCarouselCards();
            }

            // we are updating the position of the frame at every update
            // remember for somereason we need to move it a litle to placed correctly 
            var currentCardPosition = carouselObjects[currentCard].transform.position;
            goldenFrame.transform.position = new Vector3(
                currentCardPosition.x - 0.03f, /// object width may change this line will be wrong again 
                currentCardPosition.y,
                currentCardPosition.z);
            goldenFrame.transform.rotation = carouselObjects[currentCard].transform.rotation;

            yield return null;
        }

        // Reached only after the break when the prize is reached. It gives the reward and hides
        // the dialog a second later.
        StopCarousel();
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawRay(transform.position, -carouselCamera.transform.forward);
    }

    private float GetIntrigue(){
        // A random offset of a quarter to half a card, on either side, for each spin.
        return UnityEngine.Random.Range(0,2) == 1 ? -UnityEngine.Random.Range(Angle/4,Angle/2) : UnityEngine.Random.Range(Angle/4,Angle/2);
    }
}
