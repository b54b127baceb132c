/*
 * Chest item that is either full or empty; emptying it marks the cage data's chest as empty, runs
 * the chest action and syncs the cage, except in scout view, where it only shows a toast.
 */
using item;
using util;

public class ChestItem : ItemController {

	public static readonly int FULL = 1;
	public static readonly int EMPTY = 2;

	private int curFullness = EMPTY;

	public bool isEmpty{ get; set; }

	public override void initItemSettings(){
		base.initItemSettings ();

		// curFullness is derived from isEmpty here, so isEmpty must be set before initItemSettings
		// runs.
		if (isEmpty)
			curFullness = EMPTY;
		else
			curFullness = FULL;
	}

	public override void Interact() {
		SetFullness(EMPTY);
	}

	public override void ChangeState(){
		// The flag is set before SetFullness, so it is set even when SetFullness returns early.
		DataManager.GetInstanse().userData.cageData.isChestEmpty = true;
		SetFullness (EMPTY);
	}

	void OnLongTouch(){
	}

	public void SetFullness(int value){
		if (Global.currentViewMode == Global.ViewMode.viewModeScout)
		{
			Util.ShowToastMassage(StringsConstants.scoutMode, UnityEngine.Color.white, UtilConstants.TOAST_TIME);
			return;
		}
		
		// Returning early on an unchanged value keeps a repeated empty from running the action and
		// the sync again.
		if (curFullness == value)
			return;
		
		DataManager.GetInstanse().userData.cageData.isChestEmpty = true;
		curFullness = value;


        ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_CHEST, gameObject, true);
		
		scene.callSyncCage ();
	}
}
