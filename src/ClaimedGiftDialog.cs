/*
 * Shows the gift the player has claimed. InitClaimedGiftDialog clears the picture, then uses the
 * gift's type to pick a description and a coin-animation type, and sets a coin or feather texture.
 * SetTexture and ImgDownloadComplete show the picture texture and hide the elixir sprites;
 * SetElixirImage does the reverse. Hide closes the dialog and animates Good_id as a money amount,
 * using the type picked in InitClaimedGiftDialog, so that init has to run before Hide.
 */
using UnityEngine;
using loader;
using manager;
using util;
using data;

public class ClaimedGiftDialog : Dialog {
	public UITexture picTex;
	public Texture coinTex;
	public Texture feathTex;
	public UILabel inventoryDescription;
	public UILabel description;
	public GameObject coinPrefab;
	public GameObject toastPrefab;
    public int addedElixirCnt { get; set; }
	private GiftData giftData;
	private bool isCoin;
    /// <summary>
    /// Set in InitClaimedGiftDialog and passed to the money animation in Hide. For a gift type
    /// other than bird, coin or feather, it keeps whatever value it held before.
    /// </summary>
    private CoinPrefab.Type type;
	private float speed = 0.85f;
	private float toastTime = 0.5f;
    public UISprite elixirBg;
    public UISprite elixirMiddleBg;		
    public UISprite elixirFg;

    private static readonly string coin = "coin";
    private static readonly string feather = "feather";
    private static readonly string elixir = "elixir_gift";
	
	void Start () {

	}

	/// <summary>
	/// Image-load callback. If picTex is unset, it falls back to a UITexture on this object, then
	/// shows the picture and hides the elixir background.
	/// </summary>
	public void ImgDownloadComplete(string path) {
		if (this.picTex == null) {
			this.picTex = this.GetComponent<UITexture>();
			if (this.picTex == null) {
				return;
			}
		}
		this.picTex.mainTexture = DataLoader.getInstance().textures[path];

		this.picTex.gameObject.SetActive(true);
		this.elixirBg.gameObject.SetActive(false);
	}
	
	public override void InitDialogMode() {
		dialogModes.Add(MODE_TYPE_SUB_DIALOG);
	}

	/// <summary>
	/// A null texture falls back to a resource at Graphic/Mainview/ plus the name; for example,
	/// "coin" loads Graphic/Mainview/coin. If that also gives null, picTex ends up with no texture.
	/// </summary>
	public void SetTexture(Texture texture,string name)
    {
        if (texture == null)
        {
            texture = Resources.Load("Graphic/Mainview/" + name) as Texture;
        }
		this.picTex.mainTexture = texture;

		this.picTex.gameObject.SetActive(true);
		this.elixirBg.gameObject.SetActive(false);
	}

	public void InitClaimedGiftDialog(GiftData giftData, BirdData giftBirdData) {
		this.giftData = giftData;
		DialogManager.GetInstance().HideLoadingScreen();
		// Drops the previous image, then destroys child 0 of the picture again and again until it
		// has no children.
		this.picTex.mainTexture = null;
		while (this.picTex.transform.childCount > 0) {
			NGUITools.Destroy(this.picTex.transform.GetChild(0).gameObject);
			
		}

		gameScene = GameScene.instance;
		// With no game scene, the dialog hides, but the method keeps running and still fills in
		// the description.
		if (gameScene == null) {
			Hide();
		}
		string subDescription= string.Empty;
        ShopItemData shopItem = null;
        ShopBirdData shopBird = null;
		bool isSecondAccessory = false;		
		// The bird type is compared without regard to case; coin and feather are compared exactly.
		if (string.Compare(giftData.Type, "bird", System.StringComparison.OrdinalIgnoreCase) == 0) {		
			// Walks the shop birds until one's id matches, taking each title on the way. If none
			// matches, the description is the last bird's title, or empty when the list is empty.
			// This branch sets no texture.
			for (int i=0; i < ShopDataManager.GetInstance().birds.Count; i++) {
				shopBird =(ShopBirdData) ShopDataManager.GetInstance().birds[i];				
				subDescription = shopBird.Title;						
				if (string.Compare(giftBirdData.birdId, shopBird.BirdId) == 0) {
					break;
				}
			}
			this.type = CoinPrefab.Type.Coin;
		} else if (string.Compare(giftData.Type, "coin") == 0) {
			// Here Good_id holds the amount; for example, 50 gives "50 coins".
			subDescription = giftData.Good_id + " coins";
			SetTexture(coinTex,coin);
            this.type = CoinPrefab.Type.Coin;
		} else if (string.Compare(giftData.Type, "feather") == 0) {
			subDescription = giftData.Good_id + " seastars";
            SetTexture(feathTex, feather);
			this.type = CoinPrefab.Type.Diamond;
		}
		description.text = string.Format(StringsConstants.claimGift, subDescription);
		inventoryDescription.gameObject.SetActive(false);
		

	}

    /// <summary>
    /// Shows the elixir sprites in place of the picture. Each sprite name is a constant prefix plus
    /// the elixir's group id, and the middle layer is tinted by the elixir id.
    /// </summary>
    public void SetElixirImage(GiftData giftData)
    {
        this.elixirBg.gameObject.SetActive(true);
        this.picTex.gameObject.SetActive(false);
        ElixirData data = Util.GetElixirDataById(giftData.Good_id);
        this.elixirBg.spriteName = StringsConstants.elixir_bg_name + data.groupId;
        this.elixirMiddleBg.spriteName = StringsConstants.elixir_color_name + data.groupId;
        this.elixirFg.spriteName = StringsConstants.elixir_fg_name + data.groupId;
        this.elixirMiddleBg.color = Util.GetElixirColor(data.id);
    }
    
    


	public override void Hide() {
		base.Hide();
		// Good_id is animated as the amount, for bird gifts too.
		int coin = giftData.Good_id;
		Util.AnimateMoney(coin, false, null, true, -15,false, this.type);
		
	}

	
}
