/*
 * One avatar choice in the avatar dialog. Init loads its picture: the Facebook photo for id "fb"
 * when a picture URL exists, otherwise an image fetched through AssetManager that
 * ImgDownloadComplete applies with a mask. A click sends the avatar to the server and hides the
 * dialog at once; on success the user data and profile tab update and the loading screen hides.
 */
using System;
using UnityEngine;
using System.Collections;
using manager;

public class AvatarSelectItem : MonoBehaviour {

	public UIButton selectItemBtn;
	public UISprite backgroung;
	public UITexture picture;

	private GameScene gameScene;

	private bool isSelected;

	public string curAvatar;
	private bool inited;
	private int index;

	private AvatarSelectDialog avatarSelectDialog;

	void Start () {
		gameScene = GameScene.instance;
		selectItemBtn.onClick.Clear ();
		// Clearing first keeps ChangeAvatar attached exactly once.
		EventDelegate.Add (selectItemBtn.onClick, ChangeAvatar);
	}

	void Update () {
	}

	public void Init (string avatarID) {
		curAvatar = avatarID;
		// "fb" falls back to the normal avatar download when the Facebook picture URL is empty.
		if(avatarID.Equals("fb") && !FacebookManager.GetInstance().userPicUrl.Equals(string.Empty)){
			FacebookManager.GetInstance ().SetFbAvatar (picture);
		}else{
			AssetManager.GetInstance().LoadImage (util.Util.getLoadUrlByType ("avatar", avatarID), util.Util.getLoadPathByType ("avatar"), ImgDownloadComplete);
		}
	}

	IEnumerator LoadImage (string url) {
		WWW www = new WWW (url);
		yield return www;
		picture.mainTexture = www.texture;
	}

	public void ImgDownloadComplete(string path) {
		// Returns quietly if the texture widget is gone by the time the download completes.
		if(this.picture == null){
			return;
		}
		// The material takes the downloaded texture from DataLoader by path as _MainTex and the
		// avatarMask resource as _Mask.
		Material mat = new Material(Shader.Find("Unlit/Transparent Masked"));
		mat.SetTexture("_MainTex",loader.DataLoader.getInstance().textures[path] as Texture);
		mat.SetTexture("_Mask",Resources.Load("avatarMask") as Texture);
		this.picture.material = mat;
	}

	private void ChangeAvatar () {
		DialogManager.GetInstance ().ShowLoadingScreen ();
		HttpClientManager.RequestObject reqData = new HttpClientManager.RequestObject ();
		reqData.onSuccess += (object jsonObject) => {
			// The updates run through RunOnMainThread.
			this.gameScene.RunOnMainThread(() => {
				DataManager.GetInstanse().userData.avatar = this.curAvatar;
				this.gameScene.friendsDialogScript.profileTabScript.UpdateAndSetUserAvatar ();
				DialogManager.GetInstance ().HideLoadingScreen ();
			});
		};
		HttpClientManager.getInstance ().SetUserAvatar (curAvatar, reqData);
		// Hides without waiting for the reply; the loading screen stays up until onSuccess hides
		// it.
		gameScene.avatarSelectDialog.Hide ();
	}
}
