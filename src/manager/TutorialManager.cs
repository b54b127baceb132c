/*
 * Runs a server-defined, step-by-step tutorial and places a bouncing arrow over the objects the
 * player must touch. Awake, on the first instance only, requests the tutorial data, builds the
 * arrow and hides the bubble. The response reaches Init on the main thread, which creates one
 * hidden TutorialStep child per entry, sorts them and resumes at the saved step index. A step ends
 * through STEP_END_EVENT, which advances and saves the index; ActivateCurrentStep skips steps
 * whose requirement is already recorded. PointOnGameObject shows the arrow on request, and Update
 * keeps it on moving targets and also runs a separate pointer for steps with id 80 and 85.
 * CompleteTutorial unsubscribes, re-enables touches and records the tutorial as passed.
 */
using System.Collections.Generic;
using data;
using UnityEngine;

namespace manager
{
    public class TutorialManager : MonoBehaviour
    {
        public static readonly string ANYWHERE_TOUCH_EVENT = "touch_anywhere";
        public static readonly string DOG_EATING_EVENT = "dog_eating";
        public static readonly string DOG_HAPPY_EVENT = "happy_dog";
        public static readonly string DOG_GROW_LEVEL = "grow_level";
        public static readonly string NO_DATA = "-1";
        public static readonly string STEP_END_EVENT = "step_end";
        public static readonly string SUB_STEP_END_EVENT = "sub_step_end";
        public static readonly string POINT_ON_GAME_OBJECT_EVENT = "point_on_game_object";
        public static readonly string EXIT_NEW_DOG_CLOSE_UP_VIEW_EVENT = "exit_new_dog_close_up_view";
        public static readonly string DOGS_ABLE_TO_BREED_ACTION_EVENT = "dogs_able_to_breed_action";
        public static readonly string DOGS_ABLE_TO_BREED_EVENT = "dogs_able_to_breed";
        public static readonly string DOGS_ABLE_TO_QUEST_EVENT = "dogs_able_to_quest";
        public static readonly string DOGS_ABLE_TO_QUEST_ACTION_EVENT = "dogs_able_to_quest_action";
        public static readonly string TUTORIAL_REWARD_DIALOG_OPEN = "tutorial_reward_dialog_open";
        public static readonly string FINISH_FOOD = "finish_food";
        public static readonly string CARD_OBTAINED = "card_obtained";
        public static readonly string QUEST_COMPLETE = "quest_complete";
        public static readonly string ONE_DOG_UPGRADED_TO_ADULT = "grow_level_grow";
        public static readonly string THIRD_QUEST_ABLE_DOGS = "third_quest_able_dogs";
        public static readonly string DOG_RETURN_EVENT = "dog_return";
        public static readonly string BREED_TAB_OPENED = "breed_tab_opened";
        public static readonly string CARD_NEEDED = "card_needed";
        public static readonly string BREED_STARTED = "breed_started";
        public static readonly string USER_LEVEL_FOR_OVEN = "user_level_oven";
        public static readonly string QUEST_FAIL = "quest_fail";
        public static readonly string FOOD_ORDERED = "food_ordered";
        public static readonly string DOG_SENT_TO_QUEST = "dog_sent_to_quest";
        public static readonly string DOG_SENT_TO_QUEST_1_5 = "dog_sent_to_quest_1_5";
        public static readonly string DOG_SENT_TO_QUEST_2 = "dog_sent_to_quest_2";
        public static readonly string DOGS_BREED = "dogs_breed";
        public static readonly string OVEN_UPGRADED = "oven_upgraded";
        public static readonly string CARD_GIVEN = "card_given";
        public static readonly string CARD_SPEEDUP = "card_speedup";
        public static readonly string CARD_SPEEDUP_ACTION = "card_speedup_action";
        public static readonly string OVEN_CLAIMED = "oven_claimed";

        public static TutorialManager instance;

        public GameObject tutorialArrow;
        public GameObject tutorialObject;
        public GameObject lastTutorialObject;
        /// <summary>
        /// Read from preferences in Awake, including on duplicate instances.
        /// </summary>
        public static bool showQuestButton;

        /// <summary>
        /// Sprite bounds divided by 400; TweenArrow offsets the arrow by half of its y value.
        /// </summary>
        private Vector2 arrowSize;

        /// <summary>
        /// Index into the sorted tutorialSteps list; it is saved to preferences whenever StepEnded
        /// advances it.
        /// </summary>
        public int currentStepIndex;
        private TutorialSubStep currentTutorialStep;
        private GameScene gameScene;
        private GameObject gameObjectToPoint;

        public List<TutorialStep> tutorialSteps = new List<TutorialStep>();

        private GameObject terier;
        private GameObject labrador;

        /// <summary>
        /// False until Init has built the steps; PermanentArrowPointer indexes tutorialSteps only
        /// after this is set.
        /// </summary>
        private bool tutorailInited;
        /// <summary>
        /// True while the arrow is shown by PermanentArrowPointer, so it can be hidden once that
        /// pointer's condition ends.
        /// </summary>
        private bool arrowDisable;
        public List<string> requirements = new List<string>();

        /// <summary>
        /// Set when the CARD_NEEDED requirement is satisfied; it stops the dog 31 pointer for step
        /// 85.
        /// </summary>
        private bool flag;

        public TutorialManager()
        {
        }

        private void Awake()
        {
            // Only the first instance sets itself up; any later copy destroys its own GameObject.
            if (instance == null)
            {
                instance = this;

                RequestTutorial();

                tutorialArrow = Resources.Load<GameObject>("Prefabs/TutorialArrow");
                // The loaded prefab is replaced by its clone, and the clone is parented under the
                // "Anchor" object. SetArrowPosition's UI branch later sums positions up to that
                // parent.
                tutorialArrow = Instantiate(tutorialArrow);
                tutorialArrow.transform.SetAsFirstSibling();
                tutorialArrow.transform.parent = GameObject.Find("Anchor").transform;
                // Depth 100000 draws the arrow above other widgets; PointOnTutorialObject lowers
                // it to -3.
                tutorialArrow.GetComponent<UISprite>().depth = 100000;
                tutorialArrow.GetComponent<UIPanel>().depth = 100000;
                tutorialArrow.SetActive(false);

                arrowSize = tutorialArrow.GetComponent<UISprite>().CalculateBounds().size / 400f;
                EventManager.StartListening(POINT_ON_GAME_OBJECT_EVENT, PointOnGameObject);


                GameObject tutorialBubble = GameScene.instance.tutorialBubble;
                tutorialBubble.SetActive(true);
                tutorialBubble.transform.parent = GameObject.Find("Dialog Container").transform;
                // The bubble is moved under "Dialog Container", centred and hidden, and its
                // TutorialBubble script is stored on the scene for the steps to use.
                GameScene.instance.tutorialBubbleScript =
                    tutorialBubble.transform.FindChild("Small").GetComponent<TutorialBubble>();
                tutorialBubble.transform.localPosition = Vector3.zero;
                GameScene.instance.tutorialBubbleScript.Hide();
            }
            else if (instance != this)
            {
                Destroy(gameObject);
            }
            showQuestButton = PreferenceManager.getInstance().GetShowQuestButton();
        }

        private void Start()
        {
            gameScene = GameScene.instance;
        }

        public static void ClearInstance()
        {
            instance = null;
        }

        private void DogRetrunedFromQuestEvent()
        {
            EventManager.TriggerEvent(DOG_RETURN_EVENT);
        }

        private void PointOnGameObject()
        {
            tutorialArrow.SetActive(true);
            // Uses the angle of the current step's current sub-step. SetArrowPosition takes it in
            // degrees, and TweenArrow in radians.
            float angle = tutorialSteps[currentStepIndex].stepData.tutorialSubSteps[
                tutorialSteps[currentStepIndex].currentSubStepIndex].subStepData.angle;

            SetArrowPosition(angle, tutorialObject);
            TweenArrow(angle * Mathf.Deg2Rad);

            // DisableAllTouches turns colliders off, so turning the target's own colliders back on
            // leaves it as the touchable object.
            BoxCollider[] boxColliders = tutorialObject.GetComponentsInChildren<BoxCollider>();
            foreach (BoxCollider boxCollider in boxColliders)
                boxCollider.enabled = true;

            BoxCollider2D[] boxColliders2D = tutorialObject.GetComponentsInChildren<BoxCollider2D>();
            foreach (BoxCollider2D boxCollider in boxColliders2D)
                boxCollider.enabled = true;
        }

        private void SetArrowPosition(float angle, GameObject objectToPoint)
        {
            // The rotation is reset before rotating so angles do not add up over repeated calls,
            // such as the per-frame calls from Update.
            tutorialArrow.transform.rotation = Quaternion.identity;
            tutorialArrow.transform.Rotate(new Vector3(0, 0, angle));

            Vector3 position;

            if (objectToPoint.layer == LayerMask.NameToLayer("UI"))
            {
                position = new Vector3(0, 0, 0);
                // Adds the localPositions of each ancestor up to the arrow's parent, which gives
                // the target's position in the arrow's parent space. Ancestor scale and rotation
                // are not applied. The target must sit below the arrow's parent, or the walk
                // reaches a null parent and throws.
                for (Transform parent = objectToPoint.transform.parent;
                    !parent.Equals(tutorialArrow.transform.parent);
                    parent = parent.parent)
                {
                    position += parent.localPosition;
                }
                position += objectToPoint.transform.localPosition;

                BoxCollider collider = objectToPoint.GetComponent<BoxCollider>();
                if (collider != null)
                {
                    // Moves back from the centre by half the collider along the angle. At 0
                    // degrees x drops by size.x/2; at -90 degrees, as PointOnTutorialObject
                    // passes, cos is 0 and sin is -1, so y rises by size.y/2 to the top edge.
                    position.x -= Mathf.Cos(angle*Mathf.Deg2Rad)*collider.size.x/2;
                    position.y -= Mathf.Sin(angle*Mathf.Deg2Rad)*collider.size.y/2;
                }
                position.z = 0f;
                tutorialArrow.transform.localPosition = position;
            }
            else
            {
                position = objectToPoint.transform.position;
                var boxCollider = objectToPoint.GetComponent<BoxCollider>();
                if (boxCollider != null)
                {
                    // For world objects the point is raised to the top of the collider.
                    position.y += boxCollider.size.y/2;
                }

                // Projects the world point to the screen through the main camera, then back into
                // the UI camera's world space so the arrow overlays the object.
                position = InputController.GetInstance().uiCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(position));
                position.z = 0f;
                tutorialArrow.transform.position = position;
            }
        }

        private void TweenArrow(float angle)
        {
            float originX = tutorialArrow.transform.position.x;
            float originY = tutorialArrow.transform.position.y;
            float originZ = tutorialArrow.transform.position.z;

            // Shifts the arrow back along the angle by half its height, then iTween moves it a
            // further 0.06 units back and forth every 0.3 s. At angle 0 that is x minus
            // arrowSize.y/2, then a ping-pong to 0.06 less.
            tutorialArrow.transform.position = new Vector3(originX - Mathf.Cos(angle)*arrowSize.y/2,
                originY - Mathf.Sin(angle)*arrowSize.y/2, originZ);

            iTween.MoveTo(tutorialArrow,
                iTween.Hash("x",
                    (tutorialArrow.transform.position.x - 0.06f*Mathf.Cos(angle))
                    , "y",
                    (tutorialArrow.transform.position.y - 0.06f*Mathf.Sin(angle)), "z", originZ, "time", 0.3f,
                    "looptype", "pingPong", "easetype", iTween.EaseType.easeOutSine));
        }

        public void DisableAllTouches()
        {
            // FindObjectsOfType returns only active objects, so the inactive DogInfoNewDialog
            // children are handled separately below with includeInactive.
            BoxCollider[] boxColliders = FindObjectsOfType<BoxCollider>();
            foreach (BoxCollider boxCollider in boxColliders)
            {
                // Colliders whose names contain "Wall Button" or "tutorialbounds" stay enabled.
                if (boxCollider.name.Contains("Wall Button") || boxCollider.name.Contains("tutorialbounds"))
                {
                    continue;
                }
                boxCollider.enabled = false;
            }

            BoxCollider2D[] boxColliders2D = FindObjectsOfType<BoxCollider2D>();
            foreach (BoxCollider2D boxCollider2D in boxColliders2D)
            {
                boxCollider2D.enabled = false;
            }

            boxColliders = GameObject.Find("DogInfoNewDialog").GetComponentsInChildren<BoxCollider>(true);
            foreach (BoxCollider boxCollider in boxColliders)
                boxCollider.enabled = false;
        }

        public void EnableAllTouches()
        {
            BoxCollider[] boxColliders = FindObjectsOfType<BoxCollider>();
            // Colliders named with "tutorialbounds" are left as they are here.
            foreach (BoxCollider boxCollider in boxColliders)
                if (!boxCollider.name.Contains("tutorialbounds"))
                    boxCollider.enabled = true;

            BoxCollider2D[] boxColliders2D = FindObjectsOfType<BoxCollider2D>();
            foreach (BoxCollider2D boxCollider2D in boxColliders2D)
                boxCollider2D.enabled = true;

            // Includes inactive children under "UI Root (2D)", which FindObjectsOfType above
            // skips.
            boxColliders = GameObject.Find("UI Root (2D)").GetComponentsInChildren<BoxCollider>(true);
            foreach (BoxCollider boxCollider in boxColliders)
                boxCollider.enabled = true;
        }

        private void Update()
        {
            if (tutorialObject != null)
            {
                // Only dogs, nests and feeders are re-aimed each frame, so the arrow follows
                // objects that can move.
                if (tutorialObject.GetComponent<DogAI>() || tutorialObject.GetComponent<Nest>() ||
                    tutorialObject.GetComponent<item.FeederItem>())
                {
                    SetArrowPosition(
                        tutorialSteps[currentStepIndex].stepData.tutorialSubSteps[
                            tutorialSteps[currentStepIndex].currentSubStepIndex].subStepData.angle, tutorialObject);
                }
            }

            // Runs every frame, also before Init; until then it only looks for the two dogs.
            PermanentArrowPointer();
        }

        private void RequestTutorial()
        {
            var requestObject = new HttpClientManager.RequestObject();
            requestObject.onSuccess += TutorialAPIOnSuccess;
            HttpClientManager.getInstance().GetTutorial(requestObject);
        }

        private void TutorialAPIOnSuccess(object response)
        {
            // Init is queued through GameScene.RunOnMainThread rather than called directly,
            // because it creates GameObjects.
            GameScene.instance.RunOnMainThread(delegate { Init(response); });
        }

        private void Init(object tutorialJson)
        {
            tutorailInited = true;
            InputController.instance.isTutorialMode = true;
            // The saved index is read before sorting, so it refers to the sorted order built
            // below.
            currentStepIndex = PreferenceManager.getInstance().GetTutorialStepIndex();

            List<object> tutorialSteps = tutorialJson as List<object>;

            foreach (object tutorialData in tutorialSteps)
            {
                TutorialStep tutorialStep = GetTutorialStep(tutorialData);
                this.tutorialSteps.Add(tutorialStep);
                tutorialStep.gameObject.SetActive(false);
            }

            // List.Sort uses TutorialStep's own comparison, so the step order comes from that
            // comparison and not from the order the server sent.
            this.tutorialSteps.Sort();
            // Registered before the first step is activated, so a step that ends at once is still
            // handled.
            EventManager.StartListening(STEP_END_EVENT, StepEnded);

            ActivateCurrentStep(currentStepIndex);
        }

        private void ActivateCurrentStep(int stepIndex)
        {
            // A step runs when it has no requirement ("-1") or its requirement is not yet
            // recorded. Otherwise it is skipped: for example, with currentStepIndex 3 of 10 and
            // step 3 satisfied, currentStepIndex becomes 4, the id of step 3 is checked, and step
            // 4 is tried. The skipped index is not saved.
            if (tutorialSteps[stepIndex].stepData.requirement.Equals(NO_DATA)
                || !PreferenceManager.getInstance().IsTutorialRequirement(tutorialSteps[stepIndex].stepData.requirement))
                tutorialSteps[stepIndex].gameObject.SetActive(true);
            else
            {
                // At the last index stepIndex moves past the end, so the tutorial completes;
                // otherwise stepIndex - 1 points to the previous step.
                if (currentStepIndex < tutorialSteps.Count - 1)
                    stepIndex = currentStepIndex += 1;
                else
                    stepIndex = tutorialSteps.Count;
                if (stepIndex < tutorialSteps.Count)
                {
                    // Leaving a step with id 85 or 80 hides the permanent arrow and restores the
                    // depth PointOnTutorialObject lowered.
                    if (tutorialSteps[stepIndex - 1].stepData.id == 85 || tutorialSteps[stepIndex - 1].stepData.id == 80)
                    {
                        tutorialArrow.SetActive(false);
                        tutorialArrow.GetComponent<UISprite>().depth = 100000;
                        tutorialArrow.GetComponent<UIPanel>().depth = 100000;
                    }
                    ActivateCurrentStep(stepIndex);
                }
                else
                    CompleteTutorial();
            }
        }

        private void PermanentArrowPointer()
        {
            // Searches the bird list each frame until both dogs are found.
            if (terier == null || labrador == null)
            {
                GetDogs();
            }

            if (tutorailInited)
            {
                // During step 80 the arrow stays on dog 14 until its level reaches 3. During step
                // 85 it stays on dog 31 until level 5 or until CARD_NEEDED is satisfied. The level
                // is stored as a string and parsed each frame.
                if (tutorialSteps[currentStepIndex].stepData.id == 80
                    && int.Parse(terier.GetComponent<DogAI>().dogData.level) < 3)
                {
                    PointOnTutorialObject(14);
                    arrowDisable = true;
                }
                else if (tutorialSteps[currentStepIndex].stepData.id == 85
                    && int.Parse(labrador.GetComponent<DogAI>().dogData.level) < 5 && !flag)
                {
                    PointOnTutorialObject(31);
                    arrowDisable = true;
                }
                else if (arrowDisable)
                {
                    tutorialArrow.SetActive(false);
                    arrowDisable = false;
                }
            }
        }

        private void GetDogs()
        {
            // Starts with an empty BirdData, so the id checks have an object when the first bird
            // has no DogAI.
            BirdData birdData = new BirdData();
            IList<GameObject> birds = DataManager.GetInstanse().birdObjects;

            for (int birdIndex = 0; birdIndex < birds.Count; birdIndex++)
            {
                if (birds[birdIndex].GetComponent<DogAI>() != null)
                {
                    birdData = birds[birdIndex].GetComponent<DogAI>().dogData;
                }
                // Ids are compared as strings, so dog 14 matches birdId "14".
                if (birdData.birdId == 14.ToString())
                {
                    terier = birds[birdIndex];
                }
                if (birdData.birdId == 31.ToString())
                {
                    labrador = birds[birdIndex];
                }
            }
        }

        private void PointOnTutorialObject(int dogID)
        {
            // Depth -3 is set only when the arrow is first shown here; an arrow that is already
            // visible keeps its depth.
            if (!tutorialArrow.activeInHierarchy)
            {
                tutorialArrow.SetActive(true);
                tutorialArrow.GetComponent<UISprite>().depth = -3;
                tutorialArrow.GetComponent<UIPanel>().depth = -3;
            }

            // When the info dialog is open for this dog, the arrow points at its grow button on
            // the "UIRoot" sorting layer. Otherwise it points at the dog itself on "Valnotro".
            if (gameScene.dogInfoNewDialog.IsOpen && gameScene.dogInfoNewDialog.petData.birdId == dogID.ToString())
            {
                gameObjectToPoint = gameScene.dogInfoNewDialog.growBtn.gameObject;
                tutorialArrow.GetComponent<UIPanel>().sortingLayerName = "UIRoot";
            }
            else
            {
                BirdData birdData;
                IList<GameObject> birds = DataManager.GetInstanse().birdObjects;

                // When several birds match, the last one in the list is used.
                for (int birdIndex = 0; birdIndex < birds.Count; birdIndex++)
                {
                    birdData = birds[birdIndex].GetComponent<DogAI>().dogData;

                    if (birds[birdIndex].GetComponent<DogAI>().dogData != null && birdData.birdId == dogID.ToString())
                    {
                        gameObjectToPoint = birds[birdIndex];
                        tutorialArrow.GetComponent<UIPanel>().sortingLayerName = "Valnotro";
                    }
                }
            }
            // An angle of -90 places the arrow on the top edge of the target.
            SetArrowPosition(-90, gameObjectToPoint);
        }

        private TutorialStep GetTutorialStep(object data)
        {
            // Each step is a new GameObject named after its data and parented under this manager.
            TutorialStep tutorialStep = new GameObject(string.Empty, typeof (TutorialStep)).GetComponent<TutorialStep>();
            tutorialStep.Init(data);
            tutorialStep.name = tutorialStep.stepData.name;
            tutorialStep.transform.parent = transform;

            return tutorialStep;
        }

        private void StepEnded()
        {
            // The finished step is hidden before the next one is shown.
            tutorialSteps[currentStepIndex].gameObject.SetActive(false);

            if (currentStepIndex < tutorialSteps.Count - 1)
            {
                currentStepIndex++;
                // The saved index is the step to resume on after a restart.
                PreferenceManager.getInstance().SetTutorialStepIndex(currentStepIndex);
                tutorialSteps[currentStepIndex].gameObject.SetActive(true);
            }
            else
                CompleteTutorial();
        }

        public void CompleteTutorial()
        {
            // Stops both tutorial listeners and gives back input. It also saves the passed flag
            // and asks GoalManager for the current goals before clearing every EventManager event.
            EventManager.StopListening(STEP_END_EVENT, StepEnded);
            EventManager.StopListening(POINT_ON_GAME_OBJECT_EVENT, PointOnGameObject);
            EnableAllTouches();
            InputController.instance.isTutorialMode = false;
            PreferenceManager.getInstance().SetTutorialPassed(true);
            GoalManager.getInstance().GetCurrentGoals(true);
            EventManager.ClearAllEvents();
        }

        public void RequirementSatisfied(string requirement)
        {
            // CARD_NEEDED also sets flag, which ends the step 85 arrow on dog 31.
            if (requirement == CARD_NEEDED)
                flag = true;
            // Recorded requirements make ActivateCurrentStep skip any later step that needs them.
            PreferenceManager.getInstance().SetTutorialRequirement(requirement);
        }
    }
}
