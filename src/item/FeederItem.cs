/*
 * A feeder that dogs eat from, with six eat points on a ring around it and at most two dogs eating
 * at once. A dog finds a point through CanEat or GetFreePoint, registers with SetCandidate and
 * calls PositionReached on arrival, which claims the point, raises curDogsCount and sends
 * competing candidates elsewhere through their EatCustomAction. ReleasePoint undoes a claim or a
 * candidacy. TryingToEat takes food from itemData.currentFullness and flags Update to redraw the
 * fill level, either by scaling a child mesh named "feed" or by scrubbing the "full_to_empty"
 * animation. Interact refills the feeder when the player has enough coins and food.
 */
using data;
using manager;
using System.Collections.Generic;
using UnityEngine;
using util;

namespace item {

    public class FeederItem : ItemController {
        /// <summary>
        /// One slot on the ring: position is a local offset before the feeder's scale and rotation,
        /// candidates are dogs heading to this slot, and curDog is the dog eating there.
        /// </summary>
        public class EatPoint {

            public List<DogAI> candidates = new List<DogAI>();
            public DogAI curDog = null;
            public FeederItem feeder;
            public Vector3 position;

            public EatPoint(Vector3 eatPos, FeederItem item) {
                position = eatPos;
                feeder = item;
            }

            public Vector3 GetWorldPosition() {
                Vector3 center = feeder.transform.position;

                // r is the horizontal length of the offset times the x scale; for example, offset
                // (0.13, 0, 0) at scale 2 gives r = 0.26.
                Vector3 point = position * feeder.transform.localScale.x + feeder.transform.position;

                float r = Mathf.Sqrt((point.x - center.x) * (point.x - center.x) + (point.z - center.z) * (point.z - center.z));
                // The feeder's Y rotation is subtracted because Unity's positive Y rotation turns
                // +x toward -z, while Atan2(z, x) grows from +x toward +z.
                float angle = Mathf.Atan2(position.z, position.x) * 180 / Mathf.PI;
                angle -= feeder.transform.rotation.eulerAngles.y;

                // The returned point lies at the feeder's own height.
                Vector3 retPoint = center + new Vector3(Mathf.Cos(angle / 180.0f * Mathf.PI) * r, 0.0f, Mathf.Sin(angle / 180.0f * Mathf.PI) * r);
                return retPoint;
            }

            public void SetCandidate(DogAI dog) {
                if (!candidates.Contains(dog))
                    candidates.Add(dog);
            }

            public void PositionReached(DogAI dog) {
                curDog = dog;
                feeder.AddDog();
                candidates.Remove(dog);

                // If this arrival fills the feeder, the candidates of every point are sent
                // elsewhere; otherwise only this point's candidates, plus those on other free
                // points that now fail CanReach.
                if (feeder.curDogsCount == maxDogCount)
                    feeder.ReleaseAllCandidates();
                else
                    ClearCandidates();
            }

            public void ClearCandidates() {
                ClearOwnCandidates();
                ClearOtherCandidates();
            }

            public void ClearOwnCandidates() {
                for (int i = 0; i < candidates.Count; i++) {
                    // Only an eat action on the dog's body layer is told to pick another point;
                    // all candidates are cleared either way.
                    EatCustomAction action = candidates[i].GetCurActionByType<EatCustomAction>(candidates[i].locomotion.body_layer) as EatCustomAction;
                    if (action != null)
                        action.ChooseAnotherPoint();
                }
                candidates.Clear();
            }

            public void ClearOtherCandidates() {
                // Points that are occupied, and this point itself, are skipped.
                for (int i = 0; i < feeder.eatPositions.Count; i++) {
                    if (feeder.eatPositions[i] == this || feeder.eatPositions[i].curDog != null)
                        continue;
                    IList<DogAI> candidates = feeder.eatPositions[i].candidates;
                    // j advances only when a candidate is kept, because RemoveAt shifts the next
                    // candidate into slot j.
                    for (int j = 0; j != candidates.Count; ) {
                        if (!feeder.eatPositions[i].CanReach(candidates[j].transform.position, candidates[j].agent.areaMask, candidates[j].radius)) {
                            EatCustomAction action = candidates[j].GetCurActionByType<EatCustomAction>(-1) as EatCustomAction;
                            if (action != null)
                                action.ChooseAnotherPoint();
                            candidates.RemoveAt(j);
                        }
                        else {
                            j++;
                        }
                    }
                }
            }

            /// <summary>
            /// The eating dog frees the slot and lowers the feeder's count; any other dog is only
            /// dropped from the candidates.
            /// </summary>
            public void ReleasePoint(DogAI dog) {
                if (curDog == dog) {
                    curDog = null;
                    feeder.RemoveDog();
                }
                else {
                    candidates.Remove(dog);
                }
            }

            /// <summary>
            /// The point must be free, and the navmesh must have a spot within 2 units of the dog's
            /// eat point. That spot must lie within half the angular spacing (360 / 6 / 2 = 30°) of
            /// the eat point, and its distance to the feeder must differ from the eat point's by
            /// less than dogRadius / 5. Finally, the spot must not be too close to a dog eating at
            /// another point.
            /// </summary>
            public bool CanReach(Vector3 dogPosition, int areaMask, float dogRadius) {
                if (curDog != null)
                    return false;

                Vector3 dogEatPos = CalculateDogEatPoint(dogRadius);
                NavMeshHit navHit;
                if (NavMesh.SamplePosition(dogEatPos, out navHit, 2, areaMask)) {
                    Vector3 curPosition = navHit.position;

                    float angleDif = GetAngleDif(dogEatPos, curPosition);
                    if (Mathf.Abs(angleDif) < 360.0f / pointsCount / 2 && Mathf.Abs(Vector3.Distance(curPosition, feeder.transform.position) - Vector3.Distance(dogEatPos, feeder.transform.position)) < dogRadius / 5) {
                        for (int i = 0; i < feeder.eatPositions.Count; i++) {
                            if (feeder.eatPositions[i] == this || feeder.eatPositions[i].curDog == null)
                                continue;

                            // Two dogs of radius 0.2 block each other when closer than (0.2 + 0.2)
                            // × 0.8 = 0.32.
                            if (Vector3.Distance(curPosition, feeder.eatPositions[i].curDog.transform.position) < (dogRadius + feeder.eatPositions[i].curDog.radius) * 0.8f) {
                                return false;
                            }
                        }
                        return true;
                    }
                }
                return false;
            }

            public float GetAngleDif(Vector3 first, Vector3 second) {
                first -= feeder.transform.position;
                second -= feeder.transform.position;
                // The difference is wrapped into [-180, 180]: headings 170° and -170° give -340,
                // which becomes 20.
                float angle = Mathf.Atan2(second.x, second.z) * 180.0f / Mathf.PI - Mathf.Atan2(first.x, first.z) * 180.0f / Mathf.PI;
                while (angle < -180.0f)
                    angle += 360.0f;
                while (angle > 180.0f)
                    angle -= 360.0f;
                return angle;
            }

            public Vector3 CalculateDogEatPoint(float dogRadius) {
                Vector3 feederPos = feeder.transform.position;
                Vector3 eatPos = GetWorldPosition();
                float r = Vector3.Distance(eatPos, feederPos);
                // The result is the eat point pushed outward along the radius by dogRadius, with y
                // = 0; for example, an eat point 0.13 from the center with radius 0.2 ends up 0.33
                // from the center.
                float curWick = dogRadius / r;

                return eatPos - feederPos + new Vector3((1.0f - curWick) * feederPos.x + curWick * eatPos.x, 0.0f, (1.0f - curWick) * feederPos.z + curWick * eatPos.z);
            }
        }

        public static readonly string ANIM_NAME = "full_to_empty";
        public static readonly string FOOD_OBJ_NAME = "feed";
        
        public static readonly float FEEDER_CHANGE_VALUE = 1;
        
        /// <summary>
        /// Two dogs at once and six ring slots; pointsCount also sets CanReach's 30° tolerance.
        /// </summary>
        public static readonly int maxDogCount = 2;
        public static readonly int pointsCount = 6;

        public static readonly float eatPointRadius = 0.13f;

        public int interactionExp;
        public int interactionMoney;
        public Animator anim;
        public GameObject foodObj;
        public Vector3 foodScale;
        public int curDogsCount = 0;
        public bool updateFullness = false;
        public List<EatPoint> eatPositions = new List<EatPoint>();

        public FeederItem() {
            GenerateEatPoints();
        }

        public void GenerateEatPoints() {
            float angle = 360.0f / pointsCount;
            for (int i = 0; i < pointsCount; i++) {
                // Points sit every 60° at radius 0.13; for example, i = 1 gives (0.065, 0,
                // 0.1126).
                eatPositions.Add(new EatPoint(new Vector3(Mathf.Cos(angle * i / 180.0f * Mathf.PI) * eatPointRadius, 0.0f, Mathf.Sin(angle * i / 180.0f * Mathf.PI) * eatPointRadius), this));
            }
        }

        public override void initItemSettings() {
            base.initItemSettings();
        }
        public void AnimationCompleteEvent() {
        }
        /// <summary>
        /// Returns the amount actually taken, capped at what remains: fullness 3 with a request of
        /// 5 returns 3 and leaves 0. The redraw is deferred to Update through updateFullness.
        /// </summary>
        public float TryingToEat(float eatValue) {
            float ret = eatValue;
            if (itemData.currentFullness < eatValue)
                ret = itemData.currentFullness;

            itemData.currentFullness -= ret;
            if (itemData.currentFullness <= 0)
                itemData.currentFullness = 0;
            updateFullness = true;
            return ret;
        }
        public override void Start() {
            base.Start();
            this.GetComponent<NavMeshObstacle>().size = new Vector3(0.0001f, 0.1f, 0.0001f);
            anim = GetComponent<Animator>();

            MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();

            // When a child mesh named "feed" exists, its y scale shows the fill and the Animator
            // is destroyed; SetFullness and Update check foodObj first.
            for (int i = 0; i < renderers.Length; i++) {
                if (renderers[i].name.Equals(FOOD_OBJ_NAME)) {
                    foodObj = renderers[i].gameObject;
                    foodScale = Vector3.one;
                    Destroy(anim);
                    break;
                }
            }

            if (anim != null) {
                // A frozen animator makes Play with a normalized time act as a scrub: fullness 30
                // of 100 plays the pose at 0.7.
                anim.speed = 0;
            }
            SetFullness(itemData.currentFullness);
        }

        public override void Update() {
            base.Update();
            if (updateFullness) {
                updateFullness = false;
                if (foodObj != null) {
                    // Fullness 25 of 100 sets the y scale to 0.25.
                    foodScale.y = itemData.currentFullness / itemData.maxFullness;
                    foodObj.transform.localScale = foodScale;
                }
                else if (anim != null) {
                    anim.Play(ANIM_NAME, 0, (itemData.maxFullness - itemData.currentFullness) / itemData.maxFullness);
                }
            }
        }

        public override void Interact() {
            UserData userData = DataManager.GetInstanse().userData;
            if (itemData.currentFullness < itemData.maxFullness) {
                if (Global.currentViewMode == Global.ViewMode.viewModeHome) {
                    // Cost = ceil(rate × missing fullness), with separate rates for the home and
                    // friend views.
                    interactionMoney = Mathf.CeilToInt(userData.configData.feederMoney * (itemData.maxFullness - itemData.currentFullness));
                }
                else {
                    interactionMoney = Mathf.CeilToInt(userData.configData.feederMoneyFriend * (itemData.maxFullness - itemData.currentFullness));
                }
                if (interactionMoney <= userData.coin) {
                    // The value is negative: current 35 and max 100 give (int)-65 / 10 = -6,
                    // because integer division truncates toward zero. Its magnitude is checked
                    // against the user's food, and the negative value is passed to
                    // ACTION_ADD_FOOD.
                    int interactionFood = (int)(itemData.currentFullness - itemData.maxFullness) / 10;
                    interactionFood = Mathf.CeilToInt(interactionFood);
                    if (Mathf.Abs(interactionFood) <= DataManager.GetInstanse().userData.food) {
                        SoundManager.getInstance().playSound(SoundManager.getInstance().GetRandomSoundNameByKey(SoundManager.FILL_FOOD), scene.clickSoundSource, false);
                        float curFullness = itemData.currentFullness;
                        // Experience scales with the missing fraction: fullness 35 of 100 earns
                        // 0.65 × the configured amount, truncated.
                        float curValue = 1 - curFullness / itemData.maxFullness;
                        if (Global.currentViewMode == Global.ViewMode.viewModeHome) {
                            interactionExp = (int)(curValue * DataManager.GetInstanse().userData.configData.feederExp);
                        }
                        else {
                            interactionExp = (int)(curValue * DataManager.GetInstanse().userData.configData.feederExpFriend);
                        }
                        ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_ADD_FOOD, interactionFood, false);
                        SetFullness(itemData.maxFullness);
                        ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_FEED, gameObject, true);
                        // In tutorial mode, every dog object with a DogAI is forced to eat right
                        // away.
                        if (InputController.instance.isTutorialMode) {
                            foreach (GameObject dog in DataManager.GetInstanse().birdObjects) {
                                DogAI dogAI = dog.GetComponent<DogAI>();
                                if (dogAI != null)
                                    dogAI.ForceDoAction<EatCustomAction>();
                            }
                        }
                    }
                    else {
                        Util.ShowToastMassage(string.Format(StringsConstants.HAVE_NOT_FOOD, Mathf.Abs(interactionFood).ToString()), Color.white, UtilConstants.TOAST_TIME);
                    }
                }
                else {
                    Util.ShowToastMassage(StringsConstants.HAVE_NOT_MONEY_FEEDER, Color.white, UtilConstants.TOAST_TIME);
                }
            }
        }

        public override void ChangeState() {
        }

        public void SetFullness(float value) {
            // Clamps the value to [0, maxFullness] and redraws immediately, unlike TryingToEat.
            if (value > itemData.maxFullness) {
                itemData.currentFullness = itemData.maxFullness;
            }
            else if (value < 0) {
                itemData.currentFullness = 0;
            }
            else {
                itemData.currentFullness = value;
            }

            if (foodObj != null) {
                foodScale.y = itemData.currentFullness / itemData.maxFullness;
                foodObj.transform.localScale = foodScale;
            }
            else if (anim != null) {
                anim.Play(ANIM_NAME, 0, (itemData.maxFullness - itemData.currentFullness) / itemData.maxFullness);
            }
        }

        public bool CanEat(Vector3 dogPosition, int areaMask, float dogRadius, float eatValue) {
            // Fails when two dogs are already eating or the remaining food is below eatValue.
            if (curDogsCount == maxDogCount || itemData.currentFullness < eatValue)
                return false;

            for (int i = 0; i < eatPositions.Count; i++) {
                if (eatPositions[i].CanReach(dogPosition, areaMask, dogRadius))
                    return true;
            }
            return false;
        }

        public EatPoint GetFreePoint(Vector3 dogPosition, int areaMask, float dogRadius, float eatValue) {
            if (curDogsCount == maxDogCount || itemData.currentFullness < eatValue)
                return null;

            List<EatPoint> freePositions = new List<EatPoint>();

            for (int i = 0; i < eatPositions.Count; i++) {
                if (eatPositions[i].CanReach(dogPosition, areaMask, dogRadius))
                    freePositions.Add(eatPositions[i]);
            }

            if (freePositions.Count == 0)
                return null;

            // Picks uniformly among the reachable points, so dogs spread around the ring.
            int index = Random.Range(0, freePositions.Count);

            return freePositions[index];
        }

        public void RemoveDog() {
            curDogsCount--;
            // The count is clamped at 0 and the error logged, and AddDog does the same at
            // maxDogCount.
            if (curDogsCount < 0) {
                Debug.LogError("Current dogs count cannot be less than 0");
                curDogsCount = 0;
            }
        }

        public void AddDog() {
            curDogsCount++;
            if (curDogsCount > maxDogCount) {
                Debug.LogError("Current dogs count cannot be greather than " + maxDogCount);
                curDogsCount = maxDogCount;
            }
        }

        public void ReleaseAllCandidates() {
            for (int i = 0; i < eatPositions.Count; i++) {
                eatPositions[i].ClearCandidates();
            }
        }
    }

}
