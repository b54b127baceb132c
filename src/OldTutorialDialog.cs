/*
 * Shows a six-page tutorial as a horizontal strip that is moved one page width at a time. Start
 * spaces the pages one width apart, with the width taken from the screen size. Show fills the page
 * labels and records whether this is the first showing. Hide then finishes the goal button once
 * for that first showing.
 */
using UnityEngine;

public class OldTutorialDialog : Dialog {

	public GameObject tutorialObjects;
	public GameObject[] tutorialItems;

	/// <summary>
	/// Start reads tutorialItems[0] through [5], so the array needs at least six entries.
	/// </summary>
	private static readonly int itemsCount = 6;

	public UILabel item1Text;
	public UILabel item2Text;
	public UILabel item3Text;
	public UILabel item4Text;
	public UILabel item5Text;
	public UILabel item6Text;

	private float itemWidth;

	private bool isFirstTime;

	// Use this for initialization
	public void Start () {
		// The page width is the world-space distance covered by a third of the screen. For
		// example, on a 1080-wide screen this is the world distance between x 0 and x 360 on the
		// plane.
		Vector2 screenPos = new Vector2 (Screen.width / 3, Screen.height / 3);
		Vector2 worldPos = util.Util.GetWorldPositionOnPlane (screenPos, 0f) - util.Util.GetWorldPositionOnPlane (Vector3.zero, 0f);
		itemWidth = worldPos.x;
		
		for (int i = 1; i < itemsCount; i++) {
			// Each page is placed one width to the right of the page before it, at the same
			// height. Page 0 keeps its own position.
			tutorialItems[i].transform.position = new Vector2(tutorialItems[i - 1].transform.position.x + itemWidth, tutorialItems[i - 1].transform.position.y);
		}
	}

	public void Show(bool isFirstTime = false){
		base.Show();
		gameObject.transform.localScale = new Vector3 (1f, 1f, 1f);
		this.isFirstTime = isFirstTime;
		item1Text.text = StringsConstants.TUTORIAL_ITEM_1;
		item2Text.text = StringsConstants.TUTORIAL_ITEM_2;
		item3Text.text = StringsConstants.TUTORIAL_ITEM_3;
		item4Text.text = StringsConstants.TUTORIAL_ITEM_4;
		item5Text.text = StringsConstants.TUTORIAL_ITEM_5;
		item6Text.text = StringsConstants.TUTORIAL_ITEM_6;
	}

	public void MoveRight(){
		// Shifts the container left by one page width over 0.4 s, which brings the next page on
		// the right into view.
		iTween.MoveAdd (tutorialObjects, iTween.Hash("x", -itemWidth, "time", 0.4f));
	}

	public void MoveLeft(){
		iTween.MoveAdd (tutorialObjects, iTween.Hash("x", itemWidth, "time", 0.4f));
	}

	public void CloseDialog(){
		Hide ();
	}

	public override void Hide() {
		base.Hide ();
		if (isFirstTime) {
			GameScene.instance.goalButton.GetComponent<GoalBtnScript> ().Finish ();
			// Cleared so that later hides do not call Finish again.
			isFirstTime = false;
		}
	}

	public override void TweenDialog(){

	}
	
}
