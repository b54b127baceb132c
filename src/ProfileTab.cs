/*
 * The profile panel. Start wires the rename, avatar and invite buttons, sets the localized labels,
 * and shows a login hint while the user is not logged in to Facebook and the Google Plus connect
 * dialog has not been viewed. UpdateProfile fills in the name, level and avatar. The avatar comes
 * from the Facebook picture when one is available; otherwise it is downloaded and drawn through a
 * masked material. The Google sign-in and sign-out methods swap the two buttons and update the
 * hint.
 */
using UnityEngine;
using util;
using data;
using loader;
using manager;

public class ProfileTab : MonoBehaviour {

	GameScene gameScene;
	
	//Components
	public UITexture picture;
	public UILabel userName;
	public UILabel level;
	public Camera uiCamera;
	
	public GameObject gplusSignInBtn;
	public GameObject gplusSignOutBtn;
	
	public UIButton renameBtn;
	public UIButton inviteBtn;
	
	public UILabel loginTxt;
	
	public UILabel facebookBtnLabel;
	public UILabel googleBtnLabel;
	public UILabel googleSignOutBtnLabel;
	public UILabel inviteLabel;
	
	public Color redColor;
	public Color greenColor;
	
	public UILabel editLabel;
	
	public UISlider expProgressBar;
	public UILabel expSliderLabel;
	
	void Start () {
		gameScene = GameScene.instance;
		
		EventDelegate.Add(renameBtn.onClick ,gameScene.renameUserScript.Show);
		EventDelegate.Add(picture.GetComponent<UIButton>().onClick , ShowAvatarsDialog);
		EventDelegate.Add(inviteBtn.onClick, Invite);
		
		// Hides Google sign-in when the build's config version equals AMAZON_CONFIG_VERSION.
		if (UtilConstants.CONFIG_VERSION.Equals(UtilConstants.AMAZON_CONFIG_VERSION)) {
			gplusSignInBtn.SetActive(false);
		}
		
		if (!Facebook.Unity.FB.IsLoggedIn && !PreferenceManager.getInstance().IsGooglePlusConnectDialogViewed()) {
			loginTxt.gameObject.SetActive(true);
			loginTxt.text = StringsConstants.LOGIN_PROGRESS;
		} else {
			loginTxt.gameObject.SetActive(false);
		}
		
		facebookBtnLabel.text = StringsConstants.FACEBOOK_SIGN_IN;
		googleBtnLabel.text = StringsConstants.GOOGLE_SIGN_IN;
		googleSignOutBtnLabel.text = StringsConstants.GOOGLE_SIGN_OUT;
		inviteLabel.text = StringsConstants.INVITE_FRIENDS;
		editLabel.text = StringsConstants.EDIT;
		
	}
	
	void ShowAvatarsDialog()
	{
		DialogManager.GetInstance().ShowSelectAvatarDialog();
	}
	
	public void UpdateProfile () {
		// First and last name joined by one space; an empty last name leaves a trailing space.
		userName.text = DataManager.GetInstanse().userData.firstName + " " + DataManager.GetInstanse().userData.lastName;
		level.text = DataManager.GetInstanse().userData.level.ToString();
		gameScene = GameScene.instance;
		
		EnableTouches();
		
		UpdateAndSetUserAvatar();
		
	}
	
	public void FBLogIn ()
	{
		FacebookManager.GetInstance().FacebookLogin();
	}
	
	public void Invite()
	{
		FacebookManager.GetInstance().FacebookInvaite();
	}
	
	public void GPlusSignIn()
	{
		gameScene.GoogleAuthenticate();
	}
	
	public void GPlusSignOut()
	{
		gameScene.GooglePlusSignOut();
	}
	
	public void UpdateAndSetUserAvatar ()
	{
		string avatarImage = DataManager.GetInstanse().userData.avatar;
		
		// An avatar of "fb" uses the Facebook picture only when its URL is not empty. Otherwise
		// "fb" is loaded like any other avatar name through AssetManager.
		if (avatarImage.Equals("fb") && !(FacebookManager.GetInstance().userPicUrl.Equals(string.Empty)))
		{
			FacebookManager.GetInstance().SetFbAvatar(picture);
		}
		else 
		{
			AssetManager.GetInstance().LoadImage(Util.getLoadUrlByType("avatar", avatarImage), Util.getLoadPathByType("avatar"), ImgDownloadComplete);
		}
	}
	
	public void ImgDownloadComplete (string path) {
		// The callback can come after the panel is gone, so a missing picture ends it early.
		if (picture == null) {
			return;
		}
		
		// Each call creates a new material that pairs the downloaded texture with the avatarMask
		// resource, so the picture is drawn clipped by the mask.
		Material mySharedMaterial = new Material(Shader.Find("Unlit/Transparent Masked"));
		mySharedMaterial.SetTexture("_MainTex", DataLoader.getInstance().textures[path]);
		mySharedMaterial.SetTexture("_Mask", Resources.Load("avatarMask") as Texture);
		picture.material = mySharedMaterial;
		
	}
	
	/// <summary>
	/// Shows the sign-in button. If Facebook is not logged in, the hint turns red and asks the user
	/// to log in.
	/// </summary>
	public void ChangeToSignInBtn()
	{
		gplusSignOutBtn.SetActive(false);
		gplusSignInBtn.SetActive(true);
		if (!Facebook.Unity.FB.IsLoggedIn) {
			loginTxt.gameObject.SetActive(true);
			loginTxt.text = StringsConstants.LOGIN_PROGRESS;
			loginTxt.color = redColor;
		}
		
	}
	
	/// <summary>
	/// Shows the sign-out button. If Facebook is not logged in, the hint turns green and reports
	/// that the game is saved.
	/// </summary>
	public void ChangeToSignOutBtn()
	{
		gplusSignInBtn.SetActive(false);
		gplusSignOutBtn.SetActive(true);
		if (!Facebook.Unity.FB.IsLoggedIn) {
			loginTxt.gameObject.SetActive(true);
			loginTxt.text = StringsConstants.GAME_SAVED;
			loginTxt.color = greenColor;
		}
	}
	
	public void f()
	{
		DialogManager.GetInstance().HideAlertDialog();
	}
	
	public void EnableTouches ()
	{
	}
}
