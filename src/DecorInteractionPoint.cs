    /*
     * Models one spot on a decor item where a single dog can interact. Positions and rotation are
     * kept in the item's local space and converted to world space on each query, so they follow
     * the item. Dogs register as candidates; when one claims the point, the others get
     * InteractablePointIsBusy and the candidate list is emptied. Forcing the point free or
     * resetting it ends the owning dog's current action through ActionComplete(false, true).
     */
    using System.Collections.Generic;
    using UnityEngine;
    using DG.Tweening;
    using item;

    public class DecorInteractionPoint
    {
        private ItemController interactionItem;
        private Vector3 interactionLocalPos;
        private Vector3 jumpLocalPosition;
        private Quaternion interactionLocalRotation;
        private DogAI dog;
        private bool isForceBusy = false;
        
        
        /// <summary>
        /// Dogs waiting for this point; the list is cleared whenever an owner claims it.
        /// </summary>
        private List<DogAI> candidates = new List<DogAI>();
        
        public DecorInteractionPoint(Vector3 position, ItemController itemController, Quaternion rotation = default(Quaternion), Vector3 jumpPosition = default(Vector3))
        {
            interactionItem = itemController;
            interactionLocalPos = position;
            interactionLocalRotation = rotation;
            jumpLocalPosition = jumpPosition;
        }

        public Vector3 GetInteractionPosition()
        {
            return interactionItem.transform.TransformPoint(interactionLocalPos);
        }

        public Quaternion GetInteractionRotation()
        {
            // Rotating forward and up by the local rotation, then moving both into world space,
            // rebuilds the item's rotation combined with the local one.
            Vector3 localrotationConvertedForward = interactionItem.transform.TransformDirection(interactionLocalRotation * Vector3.forward);
            Vector3 localrotationConvertedUp = interactionItem.transform.TransformDirection(interactionLocalRotation * Vector3.up);
            Quaternion localrotationConvertedRotation = Quaternion.LookRotation(localrotationConvertedForward, localrotationConvertedUp);
            return localrotationConvertedRotation;
        }

        public Vector3 GetJumpPosition(DogAI localDog, float radiusCoef = 2f)
        {
            Vector3 jumpPoint = interactionItem.transform.TransformPoint(jumpLocalPosition);
            return CalculateDogJumpPoint(localDog, GetInteractionPosition(), jumpPoint, radiusCoef);;
        }
        
        public void SetPointBusy(DogAI currentPet, bool isForce = false)
        {
            isForceBusy = isForce;
            this.dog = currentPet;
            candidates.Remove(this.dog);
            RemoveCandidates();
        }

        /// <summary>
        /// The owner sees the point as free, so only other dogs are blocked.
        /// </summary>
        public bool IsPointBusy(DogAI dogAI)
        {
            return dog != dogAI && dog != null;
        }
        
        public void SetPointFree(DogAI currDog)
        {
            if (currDog == null) return;
            if (currDog == dog)
            {
                dog = null;
                isForceBusy = false;
            }
            else
            {
                // A dog that is not the owner is only dropped from the candidates, and the owner
                // keeps the point.
                candidates.Remove(currDog);
            }
        }
        
        public void ForcePointFree()
        {
            if (dog != null)
            {
                dog.GetCurGlobalAction().ActionComplete(false, true);
                dog = null;
            }
            // Candidates are cleared here without being notified, unlike in
            // SetInteractionPointsToDefaults.
            candidates.Clear();
        }

        public bool IsForceBusy()
        {
            return isForceBusy;
        }

        public void SetInteractionPointsToDefaults()
        {
            if (dog != null)
            {
                dog.GetCurGlobalAction().ActionComplete(false, true);
                dog = null;
            }

            foreach (DogAI candidate in candidates)
            {
                candidate.GetCurGlobalAction().ActionComplete(false, true);
            }
            
            candidates.Clear();
        }
        
        public void SetCandidates(DogAI candidate)
        {
            candidates.Add(candidate);
        }
        
        public void RemoveCandidates()
        {
            GlobalAction action = null;
            foreach (DogAI candidate in candidates)
            {
                if (!candidate.Equals(dog))
                {
                    action = candidate.GetCurGlobalAction();
                }

                if (action != null)
                {
                    action.InteractablePointIsBusy();
                }
            }
            candidates.Clear();
        }

        public Vector3 CalculateDogJumpPoint(DogAI dog, Vector3 matchTarget, Vector3 jumpWorldPoint, float radiusCoef)
        {
            Vector3 jumpCenter = new Vector3(matchTarget.x, jumpWorldPoint.y, matchTarget.z);
            
            float radiusToJumpPoint = Vector3.Distance(jumpWorldPoint, jumpCenter);
            // The fraction of the horizontal distance that the scaled agent radius covers.
            float percentInside = (dog.agent.radius * radiusCoef) / radiusToJumpPoint;
            
            Vector3 center = Vector3.zero;
            
            center.x = (1 - percentInside) * matchTarget.x + percentInside * jumpWorldPoint.x;
            center.z = (1 - percentInside) * jumpCenter.z + percentInside * jumpWorldPoint.z;

            // The result's x and z are the jump point pushed away from the target by radiusCoef
            // times the agent radius: target at x 0, jump at x 2, radius 0.5 and coef 2 give
            // fraction 0.5, center x 1 and result x 3.
            return jumpWorldPoint - jumpCenter + center;
        }
    }
