/*
 * Presents a "new dog collected" card for a card ID. Init looks up the shop entry for that card,
 * tints three background sprites, the title background and the name label by rarity, sets the
 * rarity text and the dog's name, starts an image load and rewires the unlock button. That button
 * closes this dialog, opens the shop on its bird view, sets the dog's bird ID as the goal item and
 * jumps to it.
 */
using UnityEngine;
using DG.Tweening;
using loader;
using data;
using util;
using manager;

public class DogNewDialog : Dialog
{
    public UILabel titleTop;
    public UILabel titleBottom;
    public UILabel rarity;
    public UILabel dogName;
    public UILabel unlockBtnText;
    public UISprite dynamicBg1;
    public UISprite dynamicBg2;
    public UISprite dynamicBg3;
    public UISprite titleBg;
    public UIButton unlockBtn;
    public UITexture DogTexture;
    /// <summary>
    /// Background tints per rarity; the Title colours below are used for the name label.
    /// </summary>
    public Color commonColor;
    public Color uncommonColor;
    public Color epicColor;
    public Color legendaryColor;
    public Color rareColor;
    public Color TitleCommonColor;
    public Color TitleUncommonColor;
    public Color TitleEpicColor;
    public Color TitleLegendaryColor;
    public Color TitleRareColor;

    void Start()
    {

    }

    public override void InitDialogMode()
    {
        dialogModes.Add(Dialog.MODE_TYPE_QUEUE_LAST);
    }

    /// <summary>
    /// IDs 1 to 5 each set all four tints, the name colour, the rarity text and the name, e.g.
    /// RarityId 4 gives epicColor, TitleEpicColor and RARITY_EPIC. Any other ID changes nothing,
    /// including the name, so earlier values stay.
    /// </summary>
    public void SetCardDynamicBgColorByRarityId(ShopBirdData shopBirdData)
    {
        if (shopBirdData.RarityId == 1)
        {
            dynamicBg1.color = commonColor;
            dynamicBg2.color = commonColor;
            dynamicBg3.color = commonColor;
            titleBg.color = commonColor;
            dogName.color = TitleCommonColor;
            rarity.text = StringsConstants.RARITY_COMMON;
            dogName.text = shopBirdData.Title;
        }
        else if (shopBirdData.RarityId == 2)
        {
            dynamicBg1.color = uncommonColor;
            dynamicBg2.color = uncommonColor;
            dynamicBg3.color = uncommonColor;
            titleBg.color = uncommonColor;
            dogName.color = TitleUncommonColor;
            dogName.text = shopBirdData.Title;
            rarity.text = StringsConstants.RARITY_UNCOMMON;
        }
        if (shopBirdData.RarityId == 3)
        {
            dynamicBg1.color = rareColor;
            dynamicBg2.color = rareColor;
            dynamicBg3.color = rareColor;
            titleBg.color = rareColor;
            dogName.color = TitleRareColor;
            dogName.text = shopBirdData.Title;
            rarity.text = StringsConstants.RARITY_RARE;
        }
        if (shopBirdData.RarityId == 4)
        {
            dynamicBg1.color = epicColor;
            dynamicBg2.color = epicColor;
            dynamicBg3.color = epicColor;
            titleBg.color = epicColor;
            dogName.color = TitleEpicColor;
            dogName.text = shopBirdData.Title;
            rarity.text = StringsConstants.RARITY_EPIC;
        }
        if (shopBirdData.RarityId == 5)
        {
            dynamicBg1.color = legendaryColor;
            dynamicBg2.color = legendaryColor;
            dynamicBg3.color = legendaryColor;
            titleBg.color = legendaryColor;
            dogName.color = TitleLegendaryColor;
            dogName.text = shopBirdData.Title;
            rarity.text = StringsConstants.RARITY_LEGENDARY;
        }
    }

    /// <summary>
    /// Applies whichever image completes, with no URL check; returns when this object is destroyed,
    /// and falls back to a UITexture on this GameObject when the field is unset.
    /// </summary>
    public void ImgDownloadComplete(string path)
    {
        if (this == null)
        {
            return;
        }
        if (DogTexture == null)
        {
            DogTexture = this.GetComponent<UITexture>();
            if (DogTexture == null)
            {
                return;
            }
        }

        DogTexture.mainTexture = DataLoader.getInstance().textures[path];
    }

    public override void Show()
    {
        base.Show();
    }

    public void Init(int cardId)
    {
        titleTop.text = StringsConstants.NEW_DOG;
        titleBottom.text = StringsConstants.COLLECTED;
        unlockBtnText.text = StringsConstants.COLLECTION;
        // The entry is captured by the click lambda below, so the button always acts on the dog
        // from the latest Init call.
        ShopBirdData shopBirdData = ShopDataManager.GetInstance().GetDogByCardId(cardId);
        SetCardDynamicBgColorByRarityId(shopBirdData);
        AssetManager.GetInstance().LoadImage(Util.getLoadUrlByType("dog", cardId.ToString()), Util.getLoadPathByType("dog"), ImgDownloadComplete);
        // Clearing first ensures repeated Init calls leave only the newest click handler.
        unlockBtn.GetComponent<UIButton>().onClick.Clear();
        EventDelegate.Add(unlockBtn.GetComponent<UIButton>().onClick, () =>
        {
            Hide();
            DialogManager.GetInstance().ShowShopDialog();
            // The shop dialog is shown first; the goal item ID is set before GoToFlingerItem,
            // which runs last.
            gameScene.ShopDialogScript.ShowShopBirdView();
            gameScene.ShopDialogScript.currentGoalItemId = shopBirdData.BirdId;
            gameScene.ShopDialogScript.DisableStaticWidgets();
            gameScene.ShopDialogScript.GoToFlingerItem();
        });
    }

    void Update()
    {

    }
}
