using UnityEngine;
using util;
public class AnimateDiamondPrefab : MonoBehaviour {
	private GameScene gameScene;

	// Use this for initialization
	void Start () {
		this.gameScene = GameScene.instance;
	}

	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// Every diamond destroys itself. Only the one at index ANIMATED_DIAMOND_COUNT - 1 animates the
	/// currency icon, once per burst.
	/// </summary>
	public void OnCoinAnimateComplete (int index) {
		if(index == UtilConstants.ANIMATED_DIAMOND_COUNT - 1){
			gameScene.AnimateCurrencyDiamondImage ();
		}
		NGUITools.Destroy (this.gameObject);
	}
}
