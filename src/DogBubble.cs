/*
 * Speech bubble, built as a dialog, that follows a dog on screen. Show(DogAI) opens it through the
 * base Show, stores the dog and places the bubble, and Update then repositions it every frame.
 */
using System;
using data;
using manager;
using UnityEngine;

public class DogBubble : Dialog {

	public UISprite background;
	private Vector3 birdPosition;
	private DogAI dogAI;
	public UILabel text;
	public UISprite icon;

    public DogBubble()
    {
    }

    public void Show(DogAI dogAI)
    {
		base.Show();
		this.dogAI = dogAI;
		gameScene = GameScene.instance;
		SetBubblePosition();
        EventDelegate.Add(background.GetComponent<UIButton>().onClick, InitBubbleClick);
	}
	
	public void InitBubbleClick()
	{		
	}
	
	public void SetBubblePosition()
	{		
		if(dogAI != null)
        { 
            // Anchors 0.5 world units above the dog and maps that point from main-camera space
            // into UI-camera space. The bubble keeps its own z.
            birdPosition = new Vector3(dogAI.transform.position.x, dogAI.transform.position.y + 0.5f , dogAI.transform.position.z);
			Vector2 screenPoint = Camera.main.WorldToScreenPoint(birdPosition);	
			Vector2 worldPoint = InputController.GetInstance().uiCamera.ScreenToWorldPoint(screenPoint);
			// The bubble shrinks with depth, capped at 1. A z of -4 gives 0.25, a z of -0.5 gives
			// 2, which is clamped to 1, and a z of 0 gives infinity, also clamped to 1.
			float dogScale = 1 / Math.Abs(dogAI.transform.position.z);
			if (dogScale > 1) {
				dogScale = 1;
			}
			transform.position = new Vector3(worldPoint.x, worldPoint.y, transform.position.z);
			transform.localScale = new Vector3(dogScale, dogScale, 1);
        }
    }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		SetBubblePosition();
	}
}
