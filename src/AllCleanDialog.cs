/*
 * Shows a room-cleaned reward dialog. Start fills the labels from StringsConstants and makes OK
 * call Hide. CreateRewardsList creates one RewardItem in a UITable for each non-chest entry of
 * rewardDataList. Each created item is kept in AllCleanRewardItemList, and ClearrewardView empties
 * that list and destroys the grid's children.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using manager;

public class AllCleanDialog : Dialog {
	public UILabel title;
	public UILabel description;
	public UILabel okLabel;
	public UILabel goodJob;
	public UILabel rewardsLabel;
	public UIButton okBtn;

	public GameObject gridView;
	public GameObject giftItemPrefab;

	private UITable uiGrid;


	private GiftItem giftItem;

	private IList<RewardItem> AllCleanRewardItemList = new List <RewardItem>();
	IList<RewardData> rewardDataList = new List <RewardData>();

	public override void InitDialogMode () {
		// The dialog is only ever queued at the back.
		this.dialogModes.Add(Dialog.MODE_TYPE_QUEUE_LAST);
	}
	void Start () {
		title.text = StringsConstants.ROOM_CLEANED.ToUpper ();
		description.text = StringsConstants.cleanCageDesc;
		goodJob.text = StringsConstants.goodJobText.ToUpper ();
		okLabel.text = StringsConstants.TAP_TO_SEE_REWARD;
		rewardsLabel.text = StringsConstants.REWARDS_TEXT.ToUpper ();
		EventDelegate.Add (okBtn.onClick, Hide);
	}

	public override void InitRewardView(List<RewardData> listData){
	}
	
	public void CreateRewardsList () {
		for(int i = 0; i < rewardDataList.Count; i++){
			// Chests are skipped but the original index is still passed on; e.g. with a chest at
			// 1, items get indexes 0 and 2 and both tilt the same way.
			if(!rewardDataList[i].type.Equals(RewardManager.TYPE_CHEST)){
				CreateRewardItem (rewardDataList[i],i);
			}
		}
		this.uiGrid = gridView.GetComponent <UITable>();
		this.uiGrid.Reposition ();
	}

	public void CreateRewardItem (RewardData data, int index) {
		try {
			RewardItem rewardItem = NGUITools.AddChildOriginalScale (gridView, giftItemPrefab).GetComponent <RewardItem>();
			rewardItem.Init (data);
			rewardItem.transform.localScale = new Vector3(.85f,.85f,.85f);
			// Tilt alternates by index: even indexes rotate +3.2 degrees around z, odd ones -1.2.
			if(index%2 == 0){
				rewardItem.transform.Rotate(new Vector3(0, 0, 3.2f));
			}else{
				rewardItem.transform.Rotate(new Vector3(0, 0, -1.2f));
			}
			AllCleanRewardItemList.Add (rewardItem);
		} catch(Exception ex) {
			Debug.Log(ex.Message);

			Debug.Log(ex.StackTrace);
			throw ex;
		}
		// The table is repositioned after every single item as well as once more in
		// CreateRewardsList.
		this.uiGrid = gridView.GetComponent <UITable>();
		this.uiGrid.Reposition ();
	}

	public void ClearrewardView(){
		AllCleanRewardItemList.Clear ();
		// The loop ends only once each destroyed child no longer counts under gridView.
		while (gridView.transform.childCount > 0) {
			NGUITools.Destroy (gridView.transform.GetChild (0).gameObject);
		}
	}

	void Update () {

	}
}
