using UnityEngine;
using util;
public class AnimateCoinPrefab : MonoBehaviour {
	private GameScene gameScene;

	// Use this for initialization
	void Start () {
		this.gameScene = GameScene.instance;
	}

	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// Every coin destroys itself. Only the coin at index ANIMATED_COIN_COUNT - 1 animates the
	/// currency icon, so the icon animates once per burst.
	/// </summary>
	public void OnCoinAnimateComplete (int index) {
		if(index == UtilConstants.ANIMATED_COIN_COUNT - 1){
			gameScene.AnimateCurrencyCoinImage ();
		}
		NGUITools.Destroy (this.gameObject);
	}


}
