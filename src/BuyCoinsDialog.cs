/*
 * Shows a four-row coin shop dialog filled from the config data in DataManager. Show wires the
 * close button and the four buy buttons, switches touches over from the shop dialog to the UI,
 * fills the rows through InitCoinBuy and SetCoinStrikedText, and then hands off to the base Show.
 * Hide turns the shop's touches back on before the base Hide runs.
 */
using UnityEngine;

public class BuyCoinsDialog : Dialog
{
	public UILabel row1CoinLabel;
	public UILabel row2CoinLabel;
	public UILabel row3CoinLabel;
	public UILabel row4CoinLabel;

	public UILabel row1DollarSighLabel;
	public UILabel row2DollarSighLabel;
	public UILabel row3DollarSighLabel;
	public UILabel row4DollarSighLabel;

	public UILabel row1DiscountSighLabel;
	public UILabel row2DiscountSighLabel;
	public UILabel row3DiscountSighLabel;
	public UILabel row4DiscountSighLabel;

	public UISprite strikedSprite1;
	public UISprite strikedSprite2;
	public UISprite strikedSprite3;
	public UISprite strikedSprite4;

	public UISprite badge; 

	public UIButton row1BuyBtn;
	public UIButton row2BuyBtn;
	public UIButton row3BuyBtn;
	public UIButton row4BuyBtn;

	public UILabel buyCoinsTitle;

	public UIButton closeBtn;

	/// <summary>
	/// SetDiscountBadge chooses from these sprite names for badge values 20, 30, 40 and 50.
	/// </summary>
	private string discount20 = "discount_20";
	private string discount30 = "discount_30";
	private string discount40 = "discount_40";
	private string discount50 = "discount_50";


	public override void Show ()
	{
		EventDelegate.Add ( closeBtn.onClick, delegate()
		{
			Hide();
		});

		// The touch calls below and Hide both go through this reference, so it is set before them.
		gameScene = GameScene.instance;

		InitCoinBuy ();

		// The buy buttons get the same handler as the close button: each one only calls Hide.
		EventDelegate.Add ( row1BuyBtn.onClick, delegate()
		{
			Hide();
		});

		EventDelegate.Add ( row2BuyBtn.onClick, delegate()
		{
			Hide();
		});

		EventDelegate.Add ( row3BuyBtn.onClick, delegate()
		{
			Hide();
		});

		EventDelegate.Add ( row4BuyBtn.onClick, delegate()
		{
			Hide();
		});

		// UI touches go on and the shop dialog's touches go off while this dialog is open; Hide
		// turns the shop's touches back on.
		gameScene.GetComponent <InputController> ().EnableUITouches ();
		gameScene.ShopDialogScript.DisableShopTouches ();

		//----TEXTS----
		buyCoinsTitle.text = StringsConstants.BUY_COINS;

		base.Show ();
	}

	public void InitCoinBuy ()
	{

		// In each package row i, [i][0] holds the coin amount, [i][1] the price and [i][2] the
		// value for the discount label; the config must hold at least four such rows.
		row1CoinLabel.text = DataManager.GetInstanse ().userData.configData.paymentPackagesCoins [0] [0].ToString ();
		row2CoinLabel.text = DataManager.GetInstanse ().userData.configData.paymentPackagesCoins [1] [0].ToString ();
		row3CoinLabel.text = DataManager.GetInstanse ().userData.configData.paymentPackagesCoins [2] [0].ToString ();
		row4CoinLabel.text = DataManager.GetInstanse ().userData.configData.paymentPackagesCoins [3] [0].ToString ();

		// The price gets a literal dollar sign in front, so for a row [500, 4.99] the label reads
		// "$4.99".
		row1DollarSighLabel.text = "$" + DataManager.GetInstanse ().userData.configData.paymentPackagesCoins [0] [1].ToString ();
		row2DollarSighLabel.text = "$" + DataManager.GetInstanse ().userData.configData.paymentPackagesCoins [1] [1].ToString ();
		row3DollarSighLabel.text = "$" + DataManager.GetInstanse ().userData.configData.paymentPackagesCoins [2] [1].ToString ();
		row4DollarSighLabel.text = "$" + DataManager.GetInstanse ().userData.configData.paymentPackagesCoins [3] [1].ToString ();

		// Both flags come from the config, so the strike sprites, discount labels and badge are
		// set again on every Show.
		SetCoinStrikedText ( DataManager.GetInstanse ().userData.configData.showDiscountOnCoinPackages, DataManager.GetInstanse ().userData.configData.showDiscountBadge );
	}

	public void SetCoinStrikedText ( bool isDiscountOnCoinPackages, bool showDiscoutBadge )
	{
		if ( isDiscountOnCoinPackages )
		{
			// With discounts on, all strike sprites and discount labels become visible, and each
			// discount label is filled from index 2 of its row.
			strikedSprite1.gameObject.SetActive ( true );
			strikedSprite2.gameObject.SetActive ( true );
			strikedSprite3.gameObject.SetActive ( true );
			strikedSprite4.gameObject.SetActive ( true );

			row1DiscountSighLabel.gameObject.SetActive ( true );
			row2DiscountSighLabel.gameObject.SetActive ( true );
			row3DiscountSighLabel.gameObject.SetActive ( true );
			row4DiscountSighLabel.gameObject.SetActive ( true );

			row1DiscountSighLabel.text = "$" + DataManager.GetInstanse ().userData.configData.paymentPackagesCoins [0] [2].ToString ();
			row2DiscountSighLabel.text = "$" + DataManager.GetInstanse ().userData.configData.paymentPackagesCoins [1] [2].ToString ();
			row3DiscountSighLabel.text = "$" + DataManager.GetInstanse ().userData.configData.paymentPackagesCoins [2] [2].ToString ();
			row4DiscountSighLabel.text = "$" + DataManager.GetInstanse ().userData.configData.paymentPackagesCoins [3] [2].ToString ();

			// With the badge flag off, the badge keeps the visibility it already had.
			if ( showDiscoutBadge )
			{
				SetDiscountBadge ( DataManager.GetInstanse ().userData.configData.discountBadgeValue );
			}
		}
		else
		{
			// With discounts off, the strike sprites and the badge are hidden.
			strikedSprite1.gameObject.SetActive ( false );
			strikedSprite2.gameObject.SetActive ( false );
			strikedSprite3.gameObject.SetActive ( false );
			strikedSprite4.gameObject.SetActive ( false );

			badge.gameObject.SetActive ( false );
		}
	}

	public void SetDiscountBadge ( int badgeValue )
	{
		// Only 20, 30, 40 and 50 have sprites: 30 selects "discount_30", while 25 hides the badge
		// instead.
		if ( badgeValue == 20 ) { badge.spriteName = discount20; }
		else if ( badgeValue == 30 ) { badge.spriteName = discount30; }
		else if ( badgeValue == 40 ) { badge.spriteName = discount40; }
		else if ( badgeValue == 50 ) { badge.spriteName = discount50; }
		else { badge.gameObject.SetActive ( false ); }

		// This reads the config value rather than the argument, so a configured 0 hides the badge
		// whatever badgeValue was passed.
		if ( DataManager.GetInstanse ().userData.configData.discountBadgeValue == 0 )
		{
			badge.gameObject.SetActive ( false );	
		}
	}
		

	public override void Hide ()
	{
		// Reverses the touch switch made in Show, using the gameScene reference that Show
		// assigned.
		gameScene.ShopDialogScript.EnableShopTouches ();

		base.Hide ();
	}
}
