using UnityEngine;
using util;

public class AnimatePawPrefab : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Each paw that finishes shows its own upgrade toast.
	/// </summary>
	public void OnPawAnimateComplete () {
		NGUITools.Destroy (this.gameObject);
		Util.ShowToastMassage (StringsConstants.ROOM_UPGRADE_TOAST, Color.white, UtilConstants.TOAST_TIME);
	}
}
