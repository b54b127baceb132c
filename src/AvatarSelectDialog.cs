/*
 * Lists selectable avatars in a UIGrid as a sub-dialog. InitAvatarSelectDialog clears earlier
 * items, creates one AvatarSelectItem per id in the given order, then turns on the toggle of the
 * item matching the user's current avatar. Show repositions the grid and sets its texts from
 * StringsConstants on every show.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using manager;

public class AvatarSelectDialog : Dialog {
	public UIGrid grid;
	public GameObject avatarSelectPrefab;
	public UIButton selectBtn;
	public int index;
	public UILabel choosePicLabel;
	public UILabel descLabel;
	public UILabel avatarSelecttext;
	public UILabel avatarSelectButtonText;

	private IList <AvatarSelectItem> avatarSelectItemList = new List <AvatarSelectItem>();

	void Start () {
		this.gameScene = GameScene.instance;
	}

	public override void InitDialogMode () {
		this.dialogModes.Add(Dialog.MODE_TYPE_SUB_DIALOG);
	}

	public override void Show (){
		base.Show ();
		RepositionGrid ();
		avatarSelecttext.text = StringsConstants.AVATAR_SELECT;
		avatarSelectButtonText.text = StringsConstants.SELECT;
		choosePicLabel.text = StringsConstants.CHOOSE_A_PROFILE_PICTURE;
		descLabel.text = StringsConstants.SELECT_A_PICTURE;
	}

	public void InitAvatarSelectDialog (List<string> avatars) {
		ClearView ();
		CreateAvatars (avatars);
		// Must follow CreateAvatars, as it only scans items already listed; if no id matches, no
		// toggle is set.
		CheckSelected ();
	}

	private void CreateAvatars(List<string> avatars){
		for (int i = 0 ; i < avatars.Count; i++ ) {
			CreateAvatarItem(avatars[i]);
		}
		this.grid.Reposition();
	}

	private void CheckSelected(){
		for (int i = 0 ; i < avatarSelectItemList.Count ; i++) {
			if(avatarSelectItemList[i].curAvatar.Equals (DataManager.GetInstanse().userData.avatar)){
				avatarSelectItemList[i].selectItemBtn.GetComponent <UIToggle> ().value = true;
			}
		}
	}

	public void RepositionGrid () {
		// Repositioning is skipped while the grid is unassigned.
		if (this.grid != null) {
			this.grid.Reposition ();
		}
	}

	public void CreateAvatarItem (string avatarId) {
		try {
			// The copy is parented under the grid first and listed only if Init does not throw.
			AvatarSelectItem item = NGUITools.AddChild (this.grid.gameObject, this.avatarSelectPrefab).GetComponent <AvatarSelectItem>();
			item.Init (avatarId);
			avatarSelectItemList.Add (item);
		} catch(Exception ex) {
			Debug.Log(ex.Message);
			
			Debug.Log(ex.StackTrace);
			throw ex;
		}
	}

	public void ClearView () {
		// Clears the list before destroying children, so stale items are never matched in
		// CheckSelected.
		avatarSelectItemList.Clear ();
		while (grid.transform.childCount > 0) {
			NGUITools.Destroy (grid.transform.GetChild (0).gameObject);
		}
	}

	public override void Hide (){
		base.Hide ();
	}
}
