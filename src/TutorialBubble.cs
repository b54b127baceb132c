/*
 * Shows one tutorial sub-step as a character sprite and a speech bubble that slide up from below
 * the screen, and slide down again on Close. Init places each object at its target first to record
 * the open world y, then moves it below the screen to record the closed y, where the tween starts.
 * The character stays where it is when the previous sub-step had the same character x. Close drops
 * it only when the next sub-step moves it or there is none.
 */
using UnityEngine;
using manager;
using data;
using util;

public class TutorialBubble : Dialog
{

	public UILabel emptyLabel;
	public GameObject character;
	public GameObject bubble;
	public UIButton moreButton;

	TutorialSubStep.TutorialSubStepData subStepData;

	Vector2 characterSize;
	Vector2 bubbleSize;

	float tweenCharacterY;
	float tweenBubbleY;

	float closingTweenCharacterY;
	float closingTweenBubbleY;

	public bool isShowing = false;

	void Awake()
	{
		// Sizes are measured once and used to set how far below the screen the sprites start.
		characterSize = character.GetComponent<UISprite>().CalculateBounds().size;
		bubbleSize = bubble.GetComponent<UISprite>().CalculateBounds().size;
		bubble.AddComponent<TutorialBubbleTweening>();
	}

	// Update is called once per frame
	void Update ()
	{

	}

	TutorialSubStep.TutorialSubStepData newSubStepData;
	public bool isTweening = false;
	
	void InitWhenReady()
	{
		Init (newSubStepData);
	}
	public void Init(TutorialSubStep.TutorialSubStepData subStepData)
	{
		if(isTweening)
		{
			newSubStepData = subStepData;
			// While a tween runs, only the latest data is kept and Init is retried every 0.1
			// seconds.
			Invoke("InitWhenReady", 0.1f);
			return;
		}
		iTween.Stop (character);
		iTween.Stop (bubble);

		this.subStepData = subStepData;

		character.GetComponent<UISprite>().spriteName = TutorialGuideManager.infoMode + subStepData.characterId;

		// Turns literal backslash-n sequences in the text into real line breaks.
		emptyLabel.text = subStepData.text.Replace("\\n","\n");
		
		if(subStepData.prevSubStep == null || subStepData.charPosition.x != subStepData.prevSubStep.subStepData.charPosition.x)
		{
			character.transform.localPosition = subStepData.charPosition;
			// Records the world y of the open position before the object is moved off screen.
			tweenCharacterY = character.transform.position.y;
		}

		bubble.transform.localPosition = subStepData.bubblePosition;
		tweenBubbleY = bubble.transform.position.y;

		character.transform.localScale = Vector2.one;
		bubble.GetComponent<UISprite>().flip = UISprite.Flip.Nothing;

		// Flipping starts from the unflipped state set just above, so a flip from an earlier step
		// does not carry over.
		CheckToFlip();

		if(subStepData.prevSubStep == null || subStepData.charPosition.x != subStepData.prevSubStep.subStepData.charPosition.x)
		{
			// The character's top edge starts at local y -390. For a height of 200 that gives
			// -490.
			character.transform.localPosition = new Vector2 (subStepData.charPosition.x, -390 - characterSize.y / 2);
			closingTweenCharacterY = character.transform.position.y;
		}
		
		bubble.transform.localPosition = new Vector2 (subStepData.bubblePosition.x, -500 - bubbleSize.y / 2);
		closingTweenBubbleY = bubble.transform.position.y;

		// The more button is shown only for steps that finish on a touch anywhere.
		if(subStepData.completeEventName.Equals(TutorialManager.ANYWHERE_TOUCH_EVENT))
		{
			moreButton.gameObject.SetActive(true);
		}
		else
		{
			moreButton.gameObject.SetActive(false);
		}
		
		Show();
	}
	
	void CheckToFlip()
	{
		if(subStepData.fingerId < 0)
		{
			character.transform.localScale = new Vector2 (-1, character.transform.localScale.y);
			bubble.GetComponent<UISprite>().flip = UISprite.Flip.Horizontally;
		}
	}
	
	public override void TweenDialog()
	{
		// Uses the same test as Init, so the character only rises when Init lowered it.
		if(subStepData.prevSubStep == null || subStepData.charPosition.x != subStepData.prevSubStep.subStepData.charPosition.x)
		{
			iTween.MoveTo(character, iTween.Hash("y", tweenCharacterY, "time", 0.5f, "transition", "linear"));
		}
		
		iTween.MoveTo(bubble, iTween.Hash("y", tweenBubbleY, "time", 0.5f, "oncomplete", "OnTweenComplete", "transition", "linear"));
	}

	const float tweenDownTime = 0.2f;
	public void Close()
	{
		if(subStepData.nextSubStep == null || subStepData.nextSubStep.subStepData.charPosition.x != subStepData.charPosition.x)
		{
			iTween.MoveTo(character, iTween.Hash("y", closingTweenCharacterY, "time", tweenDownTime, "oncomplete", "HideDialog", "transition", "linear"));
		}
		
		iTween.MoveTo(bubble, iTween.Hash("y", closingTweenBubbleY, "time", tweenDownTime, "transition", "linear", "oncomplete", "CloseTweenComplete"));
	}

	public override void Hide()
	{	
		base.Hide();
		moreButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// Replaces the base Show. It sets the flags, activates the object and starts the slide-in
	/// tweens.
	/// </summary>
	public override void Show()
	{
		isShowing = true;
		ClickSound();
		IsReady = false;
		IsOpen = true;
		gameObject.SetActive(IsOpen);
		TweenDialog();
		EnableBgTween();
	}
	
	/// <summary>
	/// An empty override, so no scaling is done for this bubble.
	/// </summary>
	protected override void ScaleDialog()
	{
	}
}
