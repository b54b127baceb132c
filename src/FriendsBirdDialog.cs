/*
 * Shows a small info card for a bird. It gives the bird's name, a gender icon, happiness and
 * hunger bars, and a background tint. The card is placed in UI space over the bird passed to
 * `Show`. All card data comes from the `birdController` field, while only the position comes from
 * the `birdAI` argument.
 */
using UnityEngine;
using util;
using data;

public class FriendsBirdDialog : Dialog
{
    public UILabel birdName;
    public UISprite birdSexSprite;
    public UISprite background;
    public UISprite leftArrow;
    public UISprite rightArrow;
    public UISlider happyProgressBar;
    public UISlider hungerProgressBar;
    public DogAI birdController;
    public Camera uiCamera;

    public static readonly string MALE_SPRITE = "boy";
    public static readonly string FEMALE_SPRITE = "girl";

    /// <summary>
    /// Background tints: the teen colour is used for any teenage bird; adult birds get the male or
    /// female colour by gender.
    /// </summary>
    private Color maleColor = new Color32(107, 218, 255, 255);
    private Color femaleColor = new Color32(255, 69, 173, 255);
    private Color teenColor = new Color32(240, 189, 125, 255);
    public UISprite bgOverSprite;

    private Vector3 screenPosition;

    public void Show(DogAI birdAI)
    {
        base.Show();
        gameScene = GameScene.instance;
        leftArrow.enabled = true;
        rightArrow.enabled = true;
        setSex(birdController);
        // Each bar gets the current value divided by its maximum, so a full stat fills the slider.
        setHappyness(birdController.dogData.happy / birdController.dogData.maxValueHappy);
        setHunger(birdController.dogData.hunger / birdController.dogData.maxValue);
        setBackground(birdController.dogData);
        birdName.text = birdController.dogData.name;
        
        Vector2 pos = new Vector2(birdAI.transform.position.x ,birdAI.transform.position.y);
        pos = new Vector2(pos.x, pos.y);
        // Moves the point down when the card's height would push it past `Screen.height`. Example:
        // height 1080, background 300, y 900 gives 1200 > 1080, so y becomes 780.
        if(pos.y + background.height > Screen.height)
        {
            pos = new Vector2(pos.x,Screen.height-background.height);
        }
        // Converts through viewport coordinates: the main camera maps the world point to the
        // viewport, and the UI camera maps that back into UI world space for the dialog's
        // transform.
        Vector2 viewportPos = Camera.main.WorldToViewportPoint(pos);
        Vector2 screenPos = InputController.GetInstance().uiCamera.ViewportToWorldPoint(viewportPos);
        gameScene.friendsBirdDialogScript.transform.position = screenPos;
    }

    void Start()
    {

    }

    private void setSex(DogAI birdController)
    {
        // Anything other than `BirdData.male` gets the female icon.
        if(birdController.dogData.gender == BirdData.male)
        {
            birdSexSprite.spriteName = MALE_SPRITE;
        }
        else
        {
            birdSexSprite.spriteName = FEMALE_SPRITE;
        }
    }

    private void setHappyness(float persent)
    {
        happyProgressBar.value = persent;
    }

    private void setHunger(float persent)
    {
        hungerProgressBar.value = persent;
    }

    private void setBackground(BirdData birdData)
    {
        // Age is checked before gender, so a teenage bird always gets the teen tint.
        if (birdData.age == BirdData.teenage)
        {
            bgOverSprite.color = teenColor;
        }
        else
        {
            if (birdData.gender == BirdData.male)
            {
                bgOverSprite.color = maleColor;
            }
            else
            {
                bgOverSprite.color = femaleColor;
            }   
        }
        
    }
}
