/*
 * Runs a chapter prologue as a click-through slide show. Show loads the current chapter's prologue
 * prefab into prefabsContainer. Init then collects each slide's picture, speech bubble, text label
 * and source string by object name, shrinks all pictures and bubbles to zero, and animates slide
 * 0. Each click on the container reveals the next slide with a scale tween and a typewriter
 * effect, and a click after the last slide hides the dialog. Hide marks the prologue as passed,
 * empties the container and the four parallel lists, and opens the quest story dialog.
 */
using System;
using System.Collections.Generic;
using manager;
using util;

public class PrologueDialog : Dialog
{

	public UnityEngine.GameObject prefabsContainer;

	/// <summary>
	/// Name prefixes; Init appends a 1-based slide number, so slide index 0 is found as "Slide
	/// Texture 1", "Slide String 1" and so on.
	/// </summary>
	private static readonly string SLIDE_STRING= "Slide String ";
	private static readonly string SLIDE_BUBBLE_TEXT= "Slide Bubble Text ";
	private static readonly string SLIDE_TEXTURE= "Slide Texture ";
	private static readonly string SLIDE_BUBBLE_BG= "Slide Bubble Bg ";

	private UnityEngine.Vector3 startScale = new UnityEngine.Vector3 (0f,0f,0f);
	private UnityEngine.Vector3 endScale = new UnityEngine.Vector3 (1f, 1f, 1f);
	/// <summary>
	/// Tween duration in seconds; the bubble's delay in AnimScaleTextures uses the same 0.2, so the
	/// bubble starts growing as the picture finishes.
	/// </summary>
	private float time =0.2f;

	private List<UnityEngine.GameObject> prologueItems = new List<UnityEngine.GameObject> ();
	private List<UnityEngine.GameObject> prologueBubbleItems = new List<UnityEngine.GameObject> ();
	private List<UnityEngine.GameObject> prologueItemsTexts = new List<UnityEngine.GameObject> ();
	private List<string> prologueItemsStrings = new List<string> ();

	/// <summary>
	/// Next slide to reveal; it starts at 1 because Init already animates slide 0, and Hide puts it
	/// back to 1.
	/// </summary>
	private int curIndex = 1;

	void Start()
	{
		EventDelegate.Add(prefabsContainer.GetComponent<UIButton>().onClick, new EventDelegate.Callback(MainClick));
	}

	public void MainClick()
	{
		// With 3 slides, the first two clicks show slides 1 and 2, and the third click hides the
		// dialog.
		if (curIndex < prologueItems.Count) {

			AnimScaleTextures (prologueItems [curIndex], prologueBubbleItems[curIndex],prologueItemsTexts[curIndex], curIndex);
			curIndex ++;
		} else {
			Hide ();
		}

	}

	public override void InitDialogMode ()
	{
		dialogModes.Add(MODE_TYPE_FORCE_SHOW);
	}

	public override void Show ()
	{
		base.Show ();
		Init();
	}

	public void ScaleDownTextureObjects () {
		for (int x=0;x<prologueItems.Count;x++) {
			prologueItems [x].transform.localScale = startScale;
		}
	}

	public void ScaleDownBubbleObjects () {
		for (int x=0;x<prologueItems.Count;x++) {
			prologueBubbleItems [x].transform.localScale = startScale;
		}

	}

	public void AnimScaleTextures(UnityEngine.GameObject textureGO, UnityEngine.GameObject bubbleGO, UnityEngine.GameObject textGO, int curIndex)
	{
		iTween.ScaleTo(textureGO, iTween.Hash("scale", endScale, "time", time,"easetype","linear"));
		iTween.ScaleTo(bubbleGO, iTween.Hash("scale", endScale,"delay",0.2f, "time", time, "easetype", "linear"));
		PlayTypewriteEffect (textGO, prologueItemsStrings[curIndex]);
	}

	public void Init () {
		LoadProloguePrefab ();
		if (prefabsContainer.transform.childCount == 0) {
			return;
		}

		// The slide count is the child count of the instantiated prologue prefab, which is the
		// container's first child; GameObject.Find searches the whole scene by name.
		for (int x=0;x< prefabsContainer.transform.GetChild(0).gameObject.transform.childCount;x++) {
			prologueItems.Add(UnityEngine.GameObject.Find(SLIDE_TEXTURE + (x+1)).gameObject);
		}
		for (int x=0;x< prefabsContainer.transform.GetChild(0).gameObject.transform.childCount;x++) {
			prologueBubbleItems.Add(UnityEngine.GameObject.Find(SLIDE_BUBBLE_BG + (x+1)).gameObject);
		}
		for (int x=0;x< prefabsContainer.transform.GetChild(0).gameObject.transform.childCount;x++) {
			prologueItemsTexts.Add(UnityEngine.GameObject.Find(SLIDE_BUBBLE_TEXT + (x+1)).gameObject);
		}
		for (int x=0;x< prefabsContainer.transform.GetChild(0).gameObject.transform.childCount;x++) {
			prologueItemsStrings.Add(UnityEngine.GameObject.Find(SLIDE_STRING + (x+1)).gameObject.GetComponent<UILabel>().text);
		}
		ScaleDownTextureObjects ();
		ScaleDownBubbleObjects ();
		AnimScaleTextures (prologueItems [0], prologueBubbleItems [0], prologueItemsTexts[0],0);
	
	}

	public void PlayTypewriteEffect(UnityEngine.GameObject gameObject, string text) {
		// Removes the typewriter from every slide text before adding a fresh one here, so only the
		// current slide keeps typing.
		ResetView();
		gameObject.GetComponent<UILabel>().text = text;
		gameObject.AddComponent<TypewriterEffect>();
		gameObject.GetComponent<TypewriterEffect>().charsPerSecond = 50;
		gameObject.GetComponent<TypewriterEffect>().ResetToBeginning();
	}

	public void ResetTypeWriterEffectSettings (UnityEngine.GameObject gameObject) {
		if (gameObject.GetComponent<TypewriterEffect>()!=null) {
			UnityEngine.Object.Destroy(gameObject.GetComponent<TypewriterEffect>());
		}

	}

	public void ResetView() {
		for (int x=0;x<prologueItemsTexts.Count;x++) {
			ResetTypeWriterEffectSettings (prologueItemsTexts[x]);
		}
	}

	public void LoadProloguePrefab () {
		
		NGUITools.DestroyChildren(prefabsContainer.gameObject.transform);
		UnityEngine.GameObject prefab = AssetBundleManager.GetInstance().getCurrentChapterPrologue();

		if (prefab !=null) {
			NGUITools.AddChild (prefabsContainer.gameObject, prefab);
		}
		else
		{
			// With no prologue for the current chapter, the dialog closes at once.
			Hide();
		}
	}

	public override void Hide ()
	{
		base.Hide ();
		PreferenceManager.getInstance().SetPrologDialogPassed(true);
		NGUITools.DestroyChildren(prefabsContainer.gameObject.transform);
		curIndex = 1;
		prologueItems.Clear();
		prologueBubbleItems.Clear();
		prologueItemsTexts.Clear();
		prologueItemsStrings.Clear();

		//Show quest story dialog
		manager.DialogManager.GetInstance().ShowQuestsStoryDialog(true);
		GameScene.instance.questStoryDialog.CheckQuestTab();
		data.QuestData questData = manager.QuestsManager.GetInstance().GetStoryQuestData();
		GameScene.instance.questStoryDialog.ShowQuestTabBubble(questData);

	}

	void Update () {

	}
}
