/*
 * Builds a horizontal strip of tutorial cards from a NewsData entry, one card per tutorialCards,
 * each given its text, a local path and a download URL. The first call also loads the card prefab
 * and works out the card width in world units. MoveLeft and MoveRight tween the strip by one card
 * width. The first card has no left button, and the last has a finish button in place of its right
 * and skip buttons.
 */
using UnityEngine;
using System.Collections;
using manager;
using data;
using System.Collections.Generic;
using util;
using loader;

public class TutorialDialogDynamic : Dialog
{

	public GameObject tutorialObjects;
	GameObject tutorialPrefab;
	float itemWidth;
	NewsData newsData;

	IList<DynamicTutorialItem> dynamicTutorialItemList = new List<DynamicTutorialItem>();
	IList<GameObject> tutorialObjectList = new List<GameObject>();

	bool firstTime = true;

	public void CreateTutorialItem (NewsData newsData, int index)
	{

		try {
			DynamicTutorialItem item = NGUITools.AddChild (tutorialObjects, tutorialPrefab).GetComponent<DynamicTutorialItem> ();

			tutorialObjectList.Add(item.gameObject);

			// Image files are numbered from 1 while indexes start at 0. For index 0 and id 7, the
			// URL ends with "7/1.png".
			item.InitTutorialItem (newsData.texts [index], UtilConstants.NEWS_PATH + '/' + newsData.id, UtilConstants.NEWS_URL + newsData.id + '/' + (index + 1) + ".png", index);
			dynamicTutorialItemList.Add (item);
		} catch (System.Exception exp) {
			Debug.Log (exp.Message);
			Debug.Log (exp.StackTrace);
			// The error is logged and then rethrown, so one failing card stops the rest of the
			// list from being built.
			throw exp;
		}
	}

	public void InitDynamicTutorialDialog (NewsData newsData)
	{
		// With zero cards, the cards already shown are left as they are.
		if (newsData.tutorialCards == 0) {
			return;
		}

		if (firstTime) {
			firstTime = false;
			gameScene = GameScene.instance;

			// The card width is the world-space x distance across one third of the screen width.
			Vector2 dimension = (Util.GetWorldPositionOnPlane (new Vector2 (Screen.width / 3, Screen.height / 3), 0) - Util.GetWorldPositionOnPlane (Vector2.zero, 0));

			itemWidth = dimension.x;
			tutorialPrefab = Resources.Load ("Prefabs/Dynamic Tutorial Item") as GameObject;
		}


		this.newsData = newsData;

		ClearDialog ();

		CreateDynamicTutorialList (newsData);

		// Each card is placed one card width to the right of the previous one. With a width of 2
		// the cards sit at x0, x0 + 2 and x0 + 4.
		for (int i=1; i<newsData.tutorialCards; i++) {
		tutorialObjectList[i].transform.position = new Vector2(tutorialObjectList[i-1].transform.position.x + itemWidth, tutorialObjectList[i-1].transform.position.y);
		}
		
		// Puts the strip back at x = 0 so the first card is in view.
		tutorialObjects.transform.localPosition = new Vector3(0, tutorialObjects.transform.localPosition.y,tutorialObjects.transform.localPosition.z);

	}

	public void CreateDynamicTutorialList (NewsData newsData)
	{
		for (int i=0; i<newsData.tutorialCards; i++) {
			CreateTutorialItem (newsData, i);
		}

		if (dynamicTutorialItemList.Count == 0) {
			return;
		}
		// With a single card, that card loses its left button and shows finish.
		dynamicTutorialItemList [0].leftBtn.gameObject.SetActive (false);
		int lastIndex = dynamicTutorialItemList.Count - 1;
		dynamicTutorialItemList [lastIndex].rightBtn.gameObject.SetActive (false);
		dynamicTutorialItemList [lastIndex].skipBtn.gameObject.SetActive (false);
		dynamicTutorialItemList [lastIndex].finishBtn.gameObject.SetActive (true);
	}

	public void ClearDialog ()
	{
		dynamicTutorialItemList.Clear ();
		tutorialObjectList.Clear();

		// Works like the offer table clearing: NGUITools.Destroy detaches each child, so the loop
		// ends.
		while (tutorialObjects.transform.childCount > 0) {
			NGUITools.Destroy (tutorialObjects.transform.GetChild (0).gameObject);
		}
	}

	public void Show (bool isFirstTime = false)
	{
		base.Show ();
		gameObject.transform.localScale = new Vector3 (1, 1, 1);

	}


	public void MoveRight ()
	{
		// There is no bounds check here; the buttons hidden at each end keep the strip from
		// sliding past the cards.
		iTween.MoveAdd (tutorialObjects, iTween.Hash ("x", -itemWidth, "time", 0.4f));

	}

	public void MoveLeft ()
	{
		iTween.MoveAdd (tutorialObjects, iTween.Hash ("x", itemWidth, "time", 0.4f));
	}

	public void CloseDialog ()
	{

		Hide ();
	}
	
	
	public override void Hide ()
	{
		base.Hide ();
		if (!DataManager.GetInstanse ().userData.hasGiftBox) {
		}
	}

	public override void TweenDialog ()
	{

	}
}
