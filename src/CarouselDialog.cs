/*
 * Runs the spin dialog by switching the scene's carousel object and its dedicated camera on and
 * off. Init sets the result label from QuestsBreedManager and hides the camera-rotate and
 * full-screen buttons. Show turns the carousel on, clears the main-view flag and hides the speech
 * bubbles of birds that have them, and Hide reverses each of these. The prompts go from "tap to
 * spin" to "tap to stop" to none.
 */
using UnityEngine;
using data;
using manager;

public class CarouselDialog : Dialog
{
    public UISprite cursorImage;
    public UILabel tireLabel;
    public UILabel tapToSpinLabel;
    public UILabel tapToClaimLabel;
    public GameObject carouselItemsContainer;
    public GameObject carouselItem;

    public Camera carouselCamera;


    public override string openDialogSoundName { get { return SoundManager.REWARD_DIALOG_SOUND; } set { } }

    // Use this for initialization
    void Start()
    {
        tapToSpinLabel.text = StringsConstants.TAP_TO_SPIN;
        // The claim label is given the "tap to stop" text.
        tapToClaimLabel.text = StringsConstants.TAP_TO_STOP;

    }

    public override void InitDialogMode()
    {
        dialogModes.Add(Dialog.MODE_TYPE_QUEUE_FIRST);
    }

    public void Init()
    {
        (GameScene.instance.carouselDialog as CarouselDialog).SetTireLabel(manager.QuestsBreedManager.GetInstance().SetChildGeneAndRouletteTile());
        tapToSpinLabel.gameObject.SetActive(true);

        // The scene is fetched lazily in case it was not assigned before Init.
        if (gameScene == null)
        {
            gameScene = GameScene.instance;
        }
        (gameScene as GameScene).cameraRotateButtonsContainer.SetActive(false);
        (gameScene as GameScene).fullScreenBtn.gameObject.SetActive(false);

    }

    public override void Show()
    {
        base.Show();
        dontCloseInBack = true;

        GameScene.instance.carousel.gameObject.SetActive(true);
        carouselCamera.gameObject.SetActive(true);
        GameScene.instance.showMainViewFlag = false;




        // Only objects with a DogAI and a bubble script are touched. Hide turns the same bubbles
        // back on.
        foreach (GameObject go in DataManager.GetInstanse().birdObjects)
        {
            if (go.GetComponent<DogAI>() != null && go.GetComponent<DogAI>().bubbleScript != null)
            {
                go.GetComponent<DogAI>().bubbleScript.gameObject.SetActive(false);
            }
        }
    }

    public override void Hide()
    {
        base.Hide();
        carouselCamera.gameObject.SetActive(false);
        GameScene.instance.showMainViewFlag = true;
        GameScene.instance.carousel.gameObject.SetActive(false);
        foreach (GameObject go in DataManager.GetInstanse().birdObjects)
        {
            if (go.GetComponent<DogAI>() != null && go.GetComponent<DogAI>().bubbleScript != null)
            {
                go.GetComponent<DogAI>().bubbleScript.gameObject.SetActive(true);
            }
        }
    }


    public void ShowTapToStop()
    {
        tapToSpinLabel.gameObject.SetActive(false);
        tapToClaimLabel.gameObject.SetActive(true);
    }

    public void HideTapToLabels()
    {

        tapToSpinLabel.gameObject.SetActive(false);
        tapToClaimLabel.gameObject.SetActive(false);
    }
    public void SetTireLabel(string text)
    {
        tireLabel.text = text;
    }


    // Update is called once per frame
    void Update()
    {

    }
}
