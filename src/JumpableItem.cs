/*
 * Keeps a list of spots on this item that a dog can jump onto and picks a free, reachable one at
 * random. The spots are collected from child transforms once on Start. Callers mark spots busy or
 * free through AddBusyPoint and RemoveBusyPoint, and GetFreeMatchTarget compares that busy count
 * with limit.
 */
using System.Collections.Generic;
using item;
using UnityEngine;
using util;
using Random = UnityEngine.Random;

public class JumpableItem : ItemController
{
   /// <summary>
   /// Largest number of busy points; when busyPoints holds exactly this many, GetFreeMatchTarget
   /// returns null at once.
   /// </summary>
   protected int limit;
   protected List<DecorInteractionPoint> interactionPoints = new List<DecorInteractionPoint>();
   protected List<DecorInteractionPoint> busyPoints = new List<DecorInteractionPoint>();

   public override void Start()
   {
      base.Start();
      GetInteractionPoints();
   }

   public virtual DecorInteractionPoint GetFreeMatchTarget(DogAI dog)
   {
      List<DecorInteractionPoint> freePoints = new List<DecorInteractionPoint>();
      if (busyPoints.Count == limit)
         return null;

      // A point counts as a candidate only if it is free for this dog and its jump position is
      // reachable on the dog's NavMesh area mask within 0.3 units. The pick is uniform among
      // candidates, or null when there are none.
      for (int i = 0; i < interactionPoints.Count; i++)
      {
         DecorInteractionPoint point = interactionPoints[i];
         if (!point.IsPointBusy(dog) && Util.CanReachPosition(dog.transform.position, dog.agent.areaMask, point.GetJumpPosition(dog), 0.3f))
         {
            freePoints.Add(point);
         }   
      }
      if (freePoints.Count == 0)
         return null;

      return freePoints[Random.Range(0, freePoints.Count)];
   }

   protected void GetInteractionPoints()
   {
      for (int i = 0; i < transform.childCount; i++)
      {
         Transform point = transform.GetChild(i);
         // Only children whose lower-cased name contains "match" and that have at least one child
         // become points.
         if (point.name.ToLower().Contains("match") && point.childCount != 0)
         {
            // The jump position is the point's first child's position, expressed relative to this
            // item.
            interactionPoints.Add(new DecorInteractionPoint(point.localPosition, this, point.localRotation, transform.InverseTransformPoint(point.GetChild(0).position)));
         }
      }
   }
   
   public void AddBusyPoint(DecorInteractionPoint decorInteractionPoint)
   {
      busyPoints.Add(decorInteractionPoint);
   }
   
   public void RemoveBusyPoint(DecorInteractionPoint decorInteractionPoint)
   {
      busyPoints.Remove(decorInteractionPoint);
   }
}
