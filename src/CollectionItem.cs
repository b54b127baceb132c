/*
 * Fills one collection card from ShopBirdData: rarity colours and text, pet name, gene label and
 * icon, and a downloaded image. Init must be called first. It caches the scene, applies each view,
 * starts an asynchronous image load that reports to ImgDownloadComplete, and wires the card's
 * button to open the scene's info dialog for the same data. The download can finish after the card
 * is gone, so the callback checks for that before touching the texture.
 */
using data;
using manager;
using UnityEngine;
using util;

public class CollectionItem : MonoBehaviour
{
    /// <summary>
    /// Inspector colours chosen by rarity id in SetCardDynamicBgColorByRarityId.
    /// </summary>
    public Color commonColor;
    public Color uncommonColor;
    public Color epicColor;
    public Color legendaryColor;
    public Color rareColor;
    
    public Color CommonTextColor;

    public UISprite BgDynamic;
    public UISprite RaritySmall;
    
    public UILabel rarity;
    public Color femaleNameColor;
    public Color maleNameColor;
    public UILabel dogGeneLabel;
    public UILabel birdName;

    public UISprite geneImage;
    public UITexture birdTexture;
    private GameScene gameScene;
    private ShopBirdData shopBirdData;

    void Start()
    {

    }

    void Update()
    {

    }

    public void Init(ShopBirdData shopBirdData)
    {
        this.gameScene = GameScene.instance;
        this.shopBirdData = shopBirdData;
        SetCardDynamicBgColorByRarityId(shopBirdData);
        InitDogNameView(shopBirdData);
        InitGeneView(shopBirdData);
        AssetManager.GetInstance().LoadImage(Util.getLoadUrlByType("dog", shopBirdData.BirdId),
            Util.getLoadPathByType("dog"), new AssetManager.DownloadCompleted(ImgDownloadComplete));

        // The closure captures this card's data, so a click always shows the pet this card was
        // built for.
        EventDelegate.Add(GetComponent<UIButton>().onClick, delegate
        {
            ShowPetInfoView(shopBirdData);
        });
    }

    public void ShowPetInfoView(ShopBirdData shopBirdData)
    {
        // Nothing opens if Init has not cached the scene.
        if(this.gameScene != null)
        {
            this.gameScene.birdInfoDialog.Show();
            this.gameScene.birdInfoDialog.InitBirdInfoView(shopBirdData);
        }
    }

    public void InitGeneView(ShopBirdData shopBirdData)
    {
        this.dogGeneLabel.text = shopBirdData.geneName;
        // Sprite name is built from the id, so gene id 3 selects "gene_3".
        this.geneImage.spriteName = "gene_" + shopBirdData.geneId;
    }

    public void InitDogNameView(ShopBirdData shopBirdData)
    {
        this.birdName.text = shopBirdData.Title;
    }

    public void SetCardDynamicBgColorByRarityId(ShopBirdData shopBirdData)
    {
        // Ids 1 to 5 map from common to legendary. Common keeps the small badge white and uses
        // CommonTextColor for its text, while the others tint the badge and use white text. Any
        // other id leaves the colours and text as they were.
        if (shopBirdData.RarityId == 1)
        {
            BgDynamic.color = commonColor;
            this.RaritySmall.color = Color.white;
            this.rarity.text = StringsConstants.RARITY_COMMON;
            this.rarity.color = CommonTextColor;
        }
        else if (shopBirdData.RarityId == 2)
        {
            BgDynamic.color = uncommonColor ;
            this.RaritySmall.color = uncommonColor;
            this.rarity.text = StringsConstants.RARITY_UNCOMMON;
            this.rarity.color = Color.white;
        }
        if (shopBirdData.RarityId == 3)
        {
            BgDynamic.color = rareColor;
            this.RaritySmall.color = rareColor;
            this.rarity.text = StringsConstants.RARITY_RARE;
            this.rarity.color = Color.white;
        }
        if (shopBirdData.RarityId == 4)
        {
            BgDynamic.color = epicColor;
            this.RaritySmall.color = epicColor;
            this.rarity.text = StringsConstants.RARITY_EPIC;
            this.rarity.color = Color.white;
        }
        if (shopBirdData.RarityId == 5)
        {
            BgDynamic.color = legendaryColor ;
            this.RaritySmall.color = legendaryColor;
            this.rarity.text = StringsConstants.RARITY_LEGENDARY;
            this.rarity.color = Color.white;
        }
    }

    public void ImgDownloadComplete(string path)
    {
        // Unity's overloaded equality makes a destroyed component compare equal to null, so this
        // stops a callback that arrives after the card was destroyed.
        if (this == null)
        {
            return;
        }
        if (this.birdTexture == null)
        {
            return;
        }
        // Looks up the texture in the loader's cache by the path the callback reports.
        this.birdTexture.mainTexture = loader.DataLoader.getInstance().textures[path];
    }
}
