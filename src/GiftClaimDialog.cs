/*
 * Displays a claimed gift item with title, description and sell-price labels. Show wires the
 * cancel button to Hide, and Hide clears the item texture and destroys any objects under it, so
 * the next use starts empty.
 */
using UnityEngine;
using util;
using data;
using loader;
using manager;

public class GiftClaimDialog : Dialog {
    public UILabel title;
    public UILabel desc;
    public UILabel sell;
    public UITexture itemImage;
    public UIButton cancelBtn;
    public UIButton buyBtn;

    private FlingerItemData flingerItemData;

    void Start() {
        gameScene = GameScene.instance;

    }

	void Update()
	{

	}

    public void setTitle(string text)
    {
        title.text = text;
    }

    public void setDescription(string text)
    {
		desc.text = text;
	}

	public void setSellPrice(string price)
	{
		// Example: a price of "100" displays as "Sell 100".
		sell.text = "Sell " + price;
	}

    public void SetImage(OptimalData birdData)
    {

    }

    public override void Show() {
        EventDelegate.Add(cancelBtn.onClick, Hide);
        base.Show();
    }

	public void Reset() {
		itemImage.mainTexture = null;
		while (itemImage.transform.childCount > 0) {
			NGUITools.Destroy(itemImage.transform.GetChild(0).gameObject);
		}
	}

    public override void Hide(){
        base.Hide();
        Reset();
    }




}
