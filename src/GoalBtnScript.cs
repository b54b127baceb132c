/*
 * Darkens the screen with a black sprite overlay, and once a tween finishes it re-enables the
 * UIButton on the same object and removes this component.
 */
using UnityEngine;

public class GoalBtnScript : MonoBehaviour {
	public Texture2D blackPixel;
	public GameObject blackPixelObj;

	void OnFirstTweenComplete(){

	}

	public void Finish(){
	}

	void OnSecondTweenComplete(){
		GetComponent<UIButton>().enabled = true;

		// Destroys only this component; the GameObject and its button stay.
		Destroy (this);
	}

	public void ShowBlackPixel(){
		blackPixel = Resources.Load("Graphic/Mainview/blackPixel") as Texture2D;
		
		blackPixelObj = new GameObject ("BlackPixel");
		var pixelRenderer = blackPixelObj.AddComponent<SpriteRenderer>();
		pixelRenderer.sprite = Sprite.Create (blackPixel, new Rect (0, 0, blackPixel.width, blackPixel.height), new Vector2 (0.5f, 0.5f));
		// Scales the sprite by twice the screen size over the texture size, e.g. a 1080-pixel-wide
		// screen and a 4-pixel texture give an x scale of 540.
		blackPixelObj.transform.localScale = new Vector3 (Screen.width * 2f / blackPixel.width, Screen.height * 2f / blackPixel.height, 1f);
		
		pixelRenderer.color = Color.black;
		pixelRenderer.color = new Color(pixelRenderer.color.r, pixelRenderer.color.g, pixelRenderer.color.b, 0.8f);
		pixelRenderer.sortingOrder = 10;
		blackPixelObj.layer = LayerMask.NameToLayer("UI");
		// A zero-time fade to alpha 0 hides the overlay at once; its completion calls
		// BlackPixelTweenComplete on this object.
		iTween.FadeTo (blackPixelObj, iTween.Hash ("alpha", 0, "time", 0, "oncompletetarget", gameObject, "onComplete", "BlackPixelTweenComplete"));
	}

	public void BlackPixelTweenComplete(){
		// Fades to full alpha over 0.2 seconds, beyond the 0.8 set in ShowBlackPixel.
		iTween.FadeTo(blackPixelObj, 1f , 0.2f);
	}

}
