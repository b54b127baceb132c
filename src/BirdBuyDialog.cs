/*
 * Drives the shop's bird purchase sub-dialog. InitBirdBuy fills the labels from a ShopBirdData and
 * wires the buy button against the player's token count at that moment. The arrow buttons cycle,
 * with wraparound, through parrot names, sex strings and behaviours. The static currentGender is
 * shared by every instance and survives between openings; it decides which random-name pool is
 * used and which gender is sent. BirdBuy checks the nest, hides the dialog, shows the loading
 * screen and posts the purchase, and its success callback adds the returned bird to the scene.
 */
using data;
using manager;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using util;

public class BirdBuyDialog : Dialog
{

    public UILabel birdName;
    public UILabel birdPrice;
    public UILabel sellExp;
    public UILabel sellPrice;
    public UILabel inputValue;
    public UILabel sexValue;
    public UILabel behaviorValue;
    public UILabel paternValue;
    public UISprite priceImage;
    public UITexture birdImage;
    public UIButton cancelBtn;
    public UIButton buyBtn;
    public UIButton refreshBtn;
    public UIButton switchNameLeft;
    public UIButton switchNameRight;
    public UIButton switchSexLeft;
    public UIButton switchSexRight;
    public UIButton switchBehaviorLeft;
    public UIButton switchBehaviorRight;
    public UIButton switchPaternLeft;
    public UIButton switchPaternRight;
    public UIButton maleBtn;
    public UIButton femaleBtn;
    public UISprite maleToggleSprite;
    public UISprite femaleToggleSprite;
    /// <summary>
    /// Set by InitBirdBuy and kept as the base type; the buy flow works on the ShopBirdData cast
    /// instead.
    /// </summary>
    private FlingerItemData flingerItemData; 
    public new UIPanel mainPanel;
    /// <summary>
    /// When false, InitBirdBuy flips the stored gender before showing the dialog.
    /// </summary>
    public bool isFirstTime = true;
    public UILabel tail;
    public UILabel tall;
    public UILabel longTxt;
    public UILabel mouth;
    public UILabel ears;
    public UILabel eyes;
    public UILabel nose;
    public UILabel curvytail;
    public UILabel hairy;

    public UILabel pattern;
    private string tempName;
    private int arrIndex;
    /// <summary>
    /// Behaviour key sent by BirdBuy. Show resets it to 1, but BehaviorArrIndex is not reset, so
    /// the arrows continue from the last position.
    /// </summary>
    public int behaviorValueNum = 1;
    public UISprite genderBg;

    string sexTempName;
    int sexArrIndex;
    string BehaviorTempName;
    int BehaviorArrIndex;
    private static readonly int FEMALE = 0;
    private static readonly int MALE = FEMALE + 1;
    /// <summary>
    /// Static, so the gender picked in one opening carries into the next, and any instance reads
    /// the same value.
    /// </summary>
    private static int currentGender = MALE;

    private static readonly string COIN_IMG = "coin";

    private static readonly string FEATHER_IMG = "feather";


    public override void Show()
    {
        base.Show();
        behaviorValueNum = 1;

        // These handlers are added on every Show and never removed here; EventDelegate.Add skips
        // one already listed, so opening the dialog again adds no copies.
        EventDelegate.Add(this.cancelBtn.onClick, new EventDelegate.Callback(Hide));
        EventDelegate.Add(this.refreshBtn.onClick, new EventDelegate.Callback(OnRefresh));
        EventDelegate.Add(this.switchNameLeft.onClick, NameLeftSwitch);
        EventDelegate.Add(this.switchNameRight.onClick, NameRightSwitch);
        EventDelegate.Add(this.switchSexLeft.onClick, NameSexSwitchLeft);
        EventDelegate.Add(this.switchSexRight.onClick, NameSexSwitchRight);
        EventDelegate.Add(this.switchBehaviorLeft.onClick, BehaviorLeftSwitch);
        EventDelegate.Add(this.switchBehaviorRight.onClick, BehaviorRightSwitch);
    }

    public override void InitDialogMode()
    {
        dialogModes.Add(Dialog.MODE_TYPE_SUB_DIALOG);
    }

    /// <summary>
    /// Behaviours are indexed by key from 1 to Count. Stepping left from 1, or from the starting 0,
    /// wraps to Count; with Count 4, the sequence from 2 is 1, 4, 3.
    /// </summary>
    public void BehaviorLeftSwitch()
    {
        if (BehaviorArrIndex > 1)
        {
            BehaviorArrIndex--;
            BehaviorTempName = ShopDataManager.GetInstance().behaviours[BehaviorArrIndex];
            behaviorValue.text = BehaviorTempName;
            behaviorValueNum = BehaviorArrIndex;
        }
        else
        {
            BehaviorArrIndex = ShopDataManager.GetInstance().behaviours.Count;
            BehaviorTempName = ShopDataManager.GetInstance().behaviours[BehaviorArrIndex];
            behaviorValue.text = BehaviorTempName;
            behaviorValueNum = BehaviorArrIndex;
        }
    }

    /// <summary>
    /// Mirror of the left switch: from Count it wraps back to 1, and the starting 0 steps to 1.
    /// </summary>
    public void BehaviorRightSwitch()
    {
        if (BehaviorArrIndex < ShopDataManager.GetInstance().behaviours.Count)
        {
            BehaviorArrIndex++;
            BehaviorTempName = ShopDataManager.GetInstance().behaviours[BehaviorArrIndex];
            behaviorValue.text = BehaviorTempName;
            behaviorValueNum = BehaviorArrIndex;
        }
        else if (BehaviorArrIndex >= ShopDataManager.GetInstance().behaviours.Count)
        {
            BehaviorArrIndex = 1;
            BehaviorTempName = ShopDataManager.GetInstance().behaviours[BehaviorArrIndex];
            behaviorValue.text = BehaviorTempName;
            behaviorValueNum = BehaviorArrIndex;
        }
    }

    /// <summary>
    /// Wraps from index 0 to the last name. With 5 names, left from 0 gives 4.
    /// </summary>
    public void NameLeftSwitch()
    {
        if (arrIndex > 0)
        {
            arrIndex--;
            tempName = UtilConstants.PARROT_NAMES[arrIndex];
            inputValue.text = tempName;
        }
        else if (arrIndex <= 0)
        {
            arrIndex = UtilConstants.PARROT_NAMES.Length - 1;
            tempName = UtilConstants.PARROT_NAMES[arrIndex];
            inputValue.text = tempName;
        }
    }

    /// <summary>
    /// With 5 names, right from 4 returns to 0; the else branch is the only way back to the start.
    /// </summary>
    public void NameRightSwitch()
    {
        if (arrIndex < UtilConstants.PARROT_NAMES.Length - 1)
        {
            arrIndex++;
            tempName = UtilConstants.PARROT_NAMES[arrIndex];
            inputValue.text = tempName;
        }
        else if (arrIndex >= UtilConstants.PARROT_NAMES.Length - 1)
        {
            arrIndex = 0;
            tempName = UtilConstants.PARROT_NAMES[arrIndex];
            inputValue.text = tempName;
        }
    }

    /// <summary>
    /// Each sex step also updates currentGender through ChangeGenderBg, so the next random name and
    /// the bought bird's gender follow the label.
    /// </summary>
    public void NameSexSwitchLeft()
    {
        if (sexArrIndex > 0)
        {
            sexArrIndex--;
            sexTempName = UtilConstants.SEX[sexArrIndex];
            sexValue.text = sexTempName;
            ChangeGenderBg(sexTempName);
        }
        else if (sexArrIndex <= 0)
        {
            sexArrIndex = UtilConstants.SEX.Length - 1;
            sexTempName = UtilConstants.SEX[sexArrIndex];
            sexValue.text = sexTempName;
            ChangeGenderBg(sexTempName);
        }
    }

    public void NameSexSwitchRight()
    {
        if (sexArrIndex < UtilConstants.SEX.Length - 1)
        {
            sexArrIndex++;
            sexTempName = UtilConstants.SEX[sexArrIndex];
            sexValue.text = sexTempName;
            ChangeGenderBg(sexTempName);
        }
        else if (sexArrIndex >= UtilConstants.SEX.Length - 1)
        {
            sexArrIndex = 0;
            sexTempName = UtilConstants.SEX[sexArrIndex];
            sexValue.text = sexTempName;
            ChangeGenderBg(sexTempName);
        }
    }

    /// <summary>
    /// The Contains match is case-sensitive, so "Female" does not match "Male" and takes the female
    /// branch.
    /// </summary>
    public void ChangeGenderBg(string gender)
    {

        if (gender.Contains("Male"))
        {
            genderBg.spriteName = "male_bg";
            currentGender = MALE;
        }
        else
        {
            genderBg.spriteName = "female_bg";
            currentGender = FEMALE;
        }

    }

    /// <summary>
    /// gameScene is assigned here, and Hide and BirdBuy depend on it.
    /// </summary>
    public void InitBirdBuy(data.FlingerItemData flingerItemData,Texture image)
    {
        this.flingerItemData = flingerItemData;
        gameScene = GameScene.instance;
        ShopBirdData itmDataBird = (ShopBirdData)flingerItemData;
        // birdName briefly gets a random name; SetBirdName below replaces it with the shop title.
        string rndName = GetRandomName();
        birdName.text = rndName;
        sellExp.text = itmDataBird.SellExp.ToString();
        sellPrice.text = itmDataBird.SellPriceCoins.ToString();
        birdImage.mainTexture = image;
        // The token count is read once here and captured by the buy handler. If the player holds 3
        // tokens and the cost is 5, pressing buy shows the out-of-tokens toast until the dialog is
        // initialised again.
        int userToken = 0;
        if (DataManager.GetInstanse().userData.GetUserTokenById(itmDataBird.TokenId) != null)
        {
            userToken = DataManager.GetInstanse().userData.GetUserTokenById(itmDataBird.TokenId).count;
        }
        // Cleared first because each call adds a new closure over a different bird.
        buyBtn.onClick.Clear();
        EventDelegate.Add(buyBtn.onClick, () =>
        {

            if (userToken >= itmDataBird.BoneCount)
            {
                BirdBuy(itmDataBird);
            }
            else {
                Util.ShowToastMassage(StringsConstants.OUT_OF_TOKENS, Color.white, UtilConstants.TOAST_TIME);
            }

        });

        SetMoney(itmDataBird);
        SetBirdName(itmDataBird.Title);
        // The background and sex label are set from the flipped gender, and the random name below
        // uses the new value.
        if (isFirstTime == false) {
            if (currentGender != FEMALE)
            {
                currentGender = FEMALE;
                genderBg.spriteName = "female_bg";
            }
            else
            {
                currentGender = MALE;
                genderBg.spriteName = "male_bg";
            }
            SetCurrentGender();
        }
        SetNameRandom();
    }

    public void BirdBuy(ShopBirdData shopBirdData) {
        // The purchase only goes ahead while the nest bucket check passes; otherwise the nursery
        // toast is shown.
        if (QuestsBreedManager.GetInstance().nest.CheckBucketFullness())
        { 
            // Gender and name sent to the server are the ones picked in the dialog.
            int gender = currentGender;
            string Name = inputValue.text;
            // The dialog hides before the request, so the values it needs are copied into locals
            // first.
            Hide();
            DialogManager.GetInstance().ShowLoadingScreen();
            HttpClientManager.RequestObject callback = new HttpClientManager.RequestObject();
            callback.onSuccess += (object response) =>
            {
                // Response handling goes through RunOnMainThread, since Unity objects may only be
                // touched from the main thread. The response must hold a "parrot" dictionary.
                gameScene.RunOnMainThread(new GlobalScene.Runnable(() =>
                {
                    IDictionary dict = (IDictionary)response;
                    BirdData birdData = new BirdData((IDictionary)dict["parrot"]);
                    gameScene.AddBirdByDataWithResourceDownload(birdData, QuestsBreedManager.GetInstance().nest.BirdFromShopDownloadSuccess, false);
                }));
            };

            // Collects behaviour keys; with no behaviours loaded the default of 1 is kept,
            // otherwise the behaviour picked in the dialog is sent.
            var e = ShopDataManager.GetInstance().behaviours.GetEnumerator();
            var b = new List<int>();
            while (e.MoveNext()) {
                b.Add(e.Current.Key);
            }

            int behavior = 1;
            if (b.Count > 0) {
                behavior = behaviorValueNum;
            }

            // The first cage of the user is always used, and the bird is requested as an egg.
            HttpClientManager.getInstance().BuyBirdAsync(DataManager.GetInstanse().userData.id,
            shopBirdData.BirdId, Name, gender, BirdData.egg, behavior, Global.sizeString, Global.animQualityString, 0, 0, DataManager.GetInstanse().userData.cages[0].userCageId, callback);
        }else
        {
            Util.ShowToastMassage(StringsConstants.NURSERY_IS_OCCUPIED, Color.white, UtilConstants.TOAST_TIME );
        }

    }

    /// <summary>
    /// Closes the loading screen, this dialog and the shop dialog together once the bird's
    /// resources are ready.
    /// </summary>
    public void BirdDownloadSuccess(BirdData birdData)
    {
        DialogManager.GetInstance().HideLoadingScreen();
        Hide();
        gameScene.ShopDialogScript.Hide();
    }


    void Start()
    {

    }

    public void SetNameRandom()
    {
        inputValue.text = GetRandomName();
    }

    /// <summary>
    /// Shows owned against required tokens. A user with no token entry counts as 0, giving for
    /// example "0/5".
    /// </summary>
    public void SetMoney(ShopBirdData shopBirdData)
    {

        int userToken = 0;
        if (DataManager.GetInstanse().userData.GetUserTokenById(shopBirdData.TokenId) != null)
        {
            userToken = DataManager.GetInstanse().userData.GetUserTokenById(shopBirdData.TokenId).count;
        }
        birdPrice.text =  "" + userToken + "/" + shopBirdData.BoneCount;

    }

    public void SetBirdName(string name) {
        birdName.text = name;
    }

    /// <summary>
    /// currentGender only ever holds FEMALE or MALE in this class, so one branch always runs and
    /// the result is not null.
    /// </summary>
    public string GetRandomName()
    {
        string rndName = null;
        if (currentGender == MALE)
        {
            rndName = Util.GetRandomMaleName();
        }
        else if (currentGender == FEMALE)
        {
            rndName = Util.GetRandomFemaleName();
        }
        return rndName;
    }

    /// <summary>
    /// Sets the gender before drawing a name, so the name comes from the male pool.
    /// </summary>
    public void onMaleChange()
    {
        currentGender = MALE;
        SetNameRandom();
        CheckMaleButton();
    }

    public void onFemaleChange()
    {
        currentGender = FEMALE;
        SetNameRandom();
        CheckFeMaleButton();
    }


    public void OnRefresh() {
        SetNameRandom();
    }

    public int GetCurrentGender()
    {
        return currentGender;
    }

    /// <summary>
    /// Only the sex label is updated here; the background is set by the caller.
    /// </summary>
    public void SetCurrentGender() {
        if (currentGender == MALE)
        {
            CheckMaleButton();
        }
        if (currentGender == FEMALE)
        {
            CheckFeMaleButton();
        }
    }


    public void CheckMaleButton()
    {
        sexValue.text = "Male";
    }

    public void CheckFeMaleButton()
    {
        sexValue.text = "Female";
    }
    /// <summary>
    /// Re-enables touches on the shop underneath before the base hide, which needs gameScene to
    /// have been set.
    /// </summary>
    public override void Hide()
    {
        gameScene.ShopDialogScript.EnableShopTouches();
        base.Hide();
    }
}
