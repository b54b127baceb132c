/*
 * A floating HUD label that tweens from a world object into UI space and destroys itself when its
 * action or toast ends.
 */
using UnityEngine;
using util;
using manager;
using data;

public class ToastLabel : MonoBehaviour
{
	public UILabel label;
	private GameScene gameScene;

	public UILabel longLabel;

	// Use this for initialization
	void Start () 
	{
		// gameScene is set in Start, so OnActionCompleted needs Start to have run first.
		gameScene = GameScene.instance;
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	public void InitPosition(GameObject currontObject, float delay)
	{
		Vector2 objPosition = new Vector2 (currontObject.transform.position.x, currontObject.transform.position.y);
		// The world point goes to main camera viewport space and then into UI camera world space.
		// Depth is dropped because only x and y are tweened.
		Vector2 position = Camera.main.WorldToViewportPoint(objPosition);
		Vector2 UIPosition = InputController.GetInstance().uiCamera.ViewportToWorldPoint(position);
		
		iTween.MoveTo(gameObject, iTween.Hash("x", UIPosition.x,"y", UIPosition.y, "delay" , delay, "oncomplete" ,"TweenComplete","time" , 0.5f));
	}

	public void OnActionCompleted()
	{
		UserData playerData = DataManager.GetInstanse ().userData;
		int level = playerData.level;
		// Thresholds are indexed by level and level minus 1, so level must be at least 1 and below
		// the leveling table's length.
		int nextLevelXp = playerData.configData.leveling[playerData.level];
		int previousLevelXp = playerData.configData.leveling[(playerData.level-1)];
		
		
		gameScene.SetCoins (DataManager.GetInstanse().userData.coin);
		
		
		gameScene.setExp (playerData.experience, nextLevelXp, previousLevelXp, level);

		gameScene.SetFeathers (DataManager.GetInstanse().userData.feather);
		
		gameScene.SetFood(DataManager.GetInstanse().userData.food);

		gameScene.SetBone(DataManager.GetInstanse().userData.bone);
		
		Destroy (gameObject);
	}

	public void OnToastComleted()
	{

		Destroy (gameObject);
	}

}
