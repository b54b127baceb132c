/*
 * Tween callbacks for the TutorialBubble on the parent object, which is cached in Start. Ending
 * the close tween clears its showing and tweening flags and fires the tutorial sub-step end event.
 * Ending the open tween resets its scale to 1 and marks it ready.
 */
using UnityEngine;

public class TutorialBubbleTweening : MonoBehaviour
{
	TutorialBubble tutorialBubbleDialog;

	void Start ()
	{
		tutorialBubbleDialog = transform.parent.gameObject.GetComponent<TutorialBubble> ();
	}
	
	void Update ()
	{

	}

	public void CloseTweenComplete ()
	{
		tutorialBubbleDialog.isShowing = false;
		tutorialBubbleDialog.isTweening = false;
		EventManager.TriggerEvent (manager.TutorialManager.SUB_STEP_END_EVENT);
	}

	public virtual void OnTweenComplete ()
	{
		tutorialBubbleDialog.gameObject.transform.localScale = new Vector3 (1, 1, 1);

        tutorialBubbleDialog.IsReady = true;
	}

	void HideDialog ()
	{
        Debug.Log("hide dialog");
		tutorialBubbleDialog.Hide ();
	}
}
