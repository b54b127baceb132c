/*
 * Marks the bedding's sleep spots and hands a free, reachable one to a dog that asks; Start
 * collects the spots from child objects after the base setup.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class BeddingItem : item.ItemController {
    List<DecorInteractionPoint> interactionPoints = new List<DecorInteractionPoint>();


    public BeddingItem() {
    }

	public override void Start () 
	{
		base.Start ();
        GetInteractionPoints();
	}

    /// <summary>
    /// Gets a free sleep point when queried by a dog that wants to sleep here.
    /// </summary>
    /// <returns>The free sleep point.</returns>
    /// <param name="dogAI">Querying dog.</param>
    public DecorInteractionPoint GetFreeSleepPoint(DogAI dogAI)
    {
        List<DecorInteractionPoint> freePoints = new List<DecorInteractionPoint>();
        DecorInteractionPoint point;
        for (int i = 0; i < interactionPoints.Count; i++)
        {
            point = interactionPoints[i];
            if(point != null) {
                // A spot qualifies when IsPointBusy is false for this dog and the path check,
                // using the agent's area mask and twice the dog's radius, succeeds; with none,
                // null is returned.
                if(!interactionPoints[i].IsPointBusy(dogAI))
                    if(util.Util.CanReachPosition(dogAI.transform.position, dogAI.agent.areaMask, point.GetInteractionPosition(), dogAI.radius * 2))
                    {
                        freePoints.Add(point);
                    }
            }
        }
        if(freePoints.Count == 0) return null;
        // Random.Range with int arguments excludes the upper bound, so any index from 0 to Count
        // minus 1 can be picked.
        return freePoints [Random.Range (0, freePoints.Count)];
    }

    protected void GetInteractionPoints()
    {
        Transform child;
        for (int i = 0; i < transform.childCount; i++)
        {
            child = transform.GetChild(i);
            // Only direct children are scanned, and lowercasing makes the match ignore case, so
            // "Sleep1" counts; each spot stores the child's local position.
            if (child.name.ToLower().Contains("sleep"))
            {
                interactionPoints.Add(new DecorInteractionPoint(child.localPosition, this));
            }
        }
    }
}
