/*
 * A scene item that the player switches on and off through Interact. At Start it collects child
 * transforms: one look target, plus seating points for dogs. The base TurnWatchableItemOn and
 * TurnWatchableItemOff do nothing and leave on unchanged, so subclasses supply the actual
 * switching. GetFreeWatchPoint chooses at random among the points a given dog may use.
 */
using System.Collections.Generic;
using UnityEngine;

public class WatchableItem : item.ItemController {
	[HideInInspector]
	public Transform watchTarget;
	
	[HideInInspector]
	public List<DecorInteractionPoint> watchPoints = new List<DecorInteractionPoint> ();

	protected bool on = false;

	public override void Start () {
		base.Start ();
		GetItemChildrenPoints ();
	}

	public override void Interact () {
		base.Interact ();
		if (!on) {
			TurnWatchableItemOn ();
		} else {
			TurnWatchableItemOff ();
		}
	}

    public virtual void TurnWatchableItemOn () {
	}

    public virtual void TurnWatchableItemOff () {
	}

    protected virtual void SetWatchPointsToDefaults () {
		for (int i = 0; i < watchPoints.Count; i++) {
			watchPoints [i].SetInteractionPointsToDefaults ();
		}
	}

    protected void GetItemChildrenPoints () {
		Transform item;
		for (int i = 0; i < transform.childCount; i++) {
			item = transform.GetChild (i);
			// The name must match "lookpoint" exactly. If several children match, the last one
			// wins.
			if (item.name.Equals ("lookpoint")) {
				watchTarget = item;
			}
			// The match ignores case and accepts substrings, so "SitPoint_2" counts. Each point
			// stores the child's local position.
			if (item.name.ToLower().Contains ("sitpoint")) {
				watchPoints.Add (new DecorInteractionPoint (item.localPosition, this));
			}
		}
	}

    public DecorInteractionPoint GetFreeWatchPoint (DogAI dogAI, bool isForce = false) {
		List<DecorInteractionPoint> freeWatchPoints = new List<DecorInteractionPoint> ();
		for (int i = 0; i < watchPoints.Count; i++) {
			// With isForce set, a point that is busy for this dog still qualifies, as long as it
			// is not force-busy.
			if (!watchPoints [i].IsPointBusy (dogAI) || (isForce && !watchPoints[i].IsForceBusy())) {
				freeWatchPoints.Add (watchPoints [i]);
			}
		}

		if (freeWatchPoints.Count == 0) {
			return null;
		}
		// The int overload of Random.Range excludes its maximum, so any index from 0 to Count - 1
		// can be picked.
		return freeWatchPoints [UnityEngine.Random.Range (0, freeWatchPoints.Count)];
	}

    public Vector3 GetWatchTarget () {
		return watchTarget.position;
	}

    public virtual bool IsWatchableItemOn () {
		return on;
	}
}
