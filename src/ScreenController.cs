/*
 * Handles screen touches through the GameScene instance cached in Start, so Start must run before
 * any touch arrives. A plain touch down closes the exp popup and the tutorial guide if they are
 * open. The UI variant hides the current non-stationary SemiDialog when the touch lands outside
 * it. Long touches are passed on to descendants.
 */
using UnityEngine;

/// <summary>
/// 기본 리듬게임씬과 RhythmWorldSceneManager에서 사용한다.
/// </summary>
public class ScreenController : MonoBehaviour
{
	AudioSource cleanSound;

	GameScene gameScene;
	readonly float topY = 1.73f;

	void Start ()
	{
		gameScene = GameScene.instance;
		
		cleanSound = gameScene.cleanSoundSource;
	}

	public void ScreenTouchDown (Vector2 touchPosition)
	{
        if(gameScene.isExpPopupOpened)
        {
            gameScene.CloseExpPopup();
        }

		if (gameScene.isTutorialGuideOpen)
		{
			gameScene.GetComponent<TutorialGuideManager>().CloseGuideTutorial();
		}
    }

	/// <summary>
	/// for UI element. (SemiDialog)
	/// </summary>
	/// <param name="touchPosition"></param>
	public void ScreenTouchDownWithUI (Vector2 touchPosition)
	{
		SemiDialog opennedDialog = SemiDialog.GetCurDialog ();

		if (opennedDialog != null && opennedDialog.IsOpen && !opennedDialog.stationaryDialog) 
		{
			// BoxCollider를 가진 Dialog인 경우 BoxCollider를 검사하니 기타 콜라이더가 필요없다.
			if (opennedDialog.GetComponent<BoxCollider> () != null && !opennedDialog.GetComponent<BoxCollider> ().enabled)
			{
				return;
			}

			bool isClickedOnDialog = false;

			// A ray through the UI camera counts as inside when it hits the dialog or any of its
			// children, since IsChildOf is also true for the transform itself.
			Ray ray = InputController.GetInstance().uiCamera.ScreenPointToRay(touchPosition);
			RaycastHit[] hits = Physics.RaycastAll (ray);

			for (int i = 0; i < hits.Length; i++) 
			{
				if (hits[i].collider.transform.IsChildOf (opennedDialog.transform)) 
				{
					isClickedOnDialog = true;
					break;
				}
			}

			if (!isClickedOnDialog) 
			{
				ray = Camera.main.ScreenPointToRay(touchPosition);
				RaycastHit[] hits2 = Physics.RaycastAll (ray);

				// The dialog is hidden only when its own CheckTouch, given both the main-camera
				// hits and the UI hits, returns false.
				if (!opennedDialog.CheckTouch(touchPosition, hits2, hits)) {
					opennedDialog.Hide ();
				}
			}
		}
	}

	public void ScreenTouch (Vector2 touchPosition)
	{
	}

	public void ScreenTouchUp (Vector2 touchPosition)
	{	
	}

	void OnLongTouch (InputController.InputData inputData)
	{
		inputData.ForwardToDescedants = true;
	}
}
