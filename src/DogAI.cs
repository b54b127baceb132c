/*
 * Drives one dog character in a Unity scene. It builds per-layer action trees from the dog's data,
 * picks weighted random actions from those trees, runs the chosen actions and interruptions, moves
 * the dog on a NavMesh, and turns taps and drags into close-up view and happiness changes. InitDog
 * must run first: it wires components, builds the trees, starts a once-per-second priority
 * refresh, and deactivates the object until WaitForSceneNavmeshComplete turns it back on. Start or
 * OnEnable then places the dog through StartAI, and Update waits two frames before StartAnim
 * launches pending or newly chosen actions. Until that moment PlayAction only records requests per
 * layer; afterwards it chains running actions into curAction.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using data;
using util;
using manager;

/// <summary>
/// DogAI Class
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class DogAI : Egg {
    public static readonly string BASE_ANIM_LABRADOR = "labrador";
    public static readonly string BASE_ANIM_DACHSHUND = "dachshund";
    /// <summary>
    /// Percent threshold used in SetStates: the coin bubble appears once walletBudget is at least
    /// this share of maxClaimCoin.
    /// </summary>
    private static readonly int COIN_TO_CLAIM_COUNT_PROCENT = 30;
    /// <summary>
    /// Window in seconds, counted in Update, in which a second tap must follow the first one to
    /// toggle the close-up view.
    /// </summary>
    private readonly float MAX_TOUCH_TIME = 0.3f;
    public static readonly float aiStartDelay = 0.15f;

    /// <summary>
    /// Every array below is indexed by layer and sized to locomotion.layerCount in GetActions.
    /// blockedActions holds the actions and categories excluded during the current pick in
    /// CalculateNewAction.
    /// </summary>
    public IList<IAnimAction>[] blockedActions;
    /// <summary>
    /// Candidates for the category level being scored; cleared and refilled on each call of
    /// CalculateNewAction.
    /// </summary>
    public IList<IAnimAction>[] actionsToChoose;
    /// <summary>
    /// Flat list of every leaf action that CreateAction built for a layer; used for lookup by name
    /// or type and for the per-second value refresh.
    /// </summary>
    public IList<AnimAction>[] allActions;
    /// <summary>
    /// GetInterruptions fills only the body layer's entry.
    /// </summary>
    public IList<Interruption>[] allInterruptions;
    /// <summary>
    /// Chain of running actions per layer: index 0 is the top-level action, and each later entry
    /// was linked as subAction of an earlier live entry by PlayAction.
    /// </summary>
    public IList<GlobalAction>[] curAction;
    /// <summary>
    /// When set, StartNewAction blocks this action and starts its search in the action's parent
    /// category; when null, the search starts at the root.
    /// </summary>
    public AnimAction[] curAnimAction;
    /// <summary>
    /// Root ActionCategory per layer, named "Root", built by GetActionsTree from the data
    /// dictionaries.
    /// </summary>
    public IAnimAction[] rootAction;
    public bool[] isFirstAction;

    /// <summary>
    /// Raw action descriptions taken from dogData.actionsList and curActionsList under the keys
    /// "body" and "head"; both dictionaries are passed into every action constructor.
    /// </summary>
    public IDictionary[] dogActions;
    public IDictionary[] dogCurActions;

    public NavMeshObstacle agentObstacle { get; set; }
    public NavMeshAgent agent { get; set; }
    public BoxCollider agentcollider { get; set; }
    public Locomotion locomotion { get; set; }
    public DogSound dogSound { get; set; }

    public GameScene gameScene { get; set; }

    private GameObject shadowProjector;
    private GameObject shadowReceiver;

    public DogBubbleScript bubbleScript;

    public Vector3 dogVelocity { get; set; }

    /// <summary>
    /// Height of a bone above the dog's origin, measured in StartAI while the animation is paused.
    /// </summary>
    public float footOffset;

    private bool pathCompleted = false;
    private bool isDisabled = false;
    private bool isStarted = false;
    /// <summary>
    /// While set, SetStaticObject does not swap the agent for the carving obstacle; BanCarving sets
    /// it and UnBanCarving clears it.
    /// </summary>
    private bool ban = false;

    //input variable
    private bool touchIsOnDog;
    /// <summary>
    /// Gesture state: set up in MouseDown, updated in MouseDrag, and reset in MouseUp on every
    /// release.
    /// </summary>
    private bool dragDetected = false;
    private bool longTouchDetected = false;
    private float dragDist;
    private float dragTime;
    private Vector2 prevMousePosition;
    /// <summary>
    /// Start pose requested by the PlayActionInPose methods before animation starts; StartAI uses
    /// it at most once and then clears both flags.
    /// </summary>
    private bool hasStartPosition = false;
    private Vector3 targetStartPosition;
    private bool hasStartRotation = false;
    private Quaternion targetStartRotation;


    private int m_updateCount = 0;
    private Transform m_target;
    private Vector3 m_lastTargetPosition;
    private Quaternion m_lastTargetRotation;

    /// <summary>
    /// Start slots per layer, filled before animation starts. startInAction true means SetAction
    /// installed the action and it only needs its resume hooks; false means PlayAction queued it
    /// with startActionParams to be played in StartAnim.
    /// </summary>
    private bool[] startInAction;
    private bool animStarted;
    private GlobalAction[] startAction;
    private ActionParameters[] startActionParams;

    //animation 
    public UnityEngine.Object[] ownAnimations;
    public Dictionary<string, Material> ownMaterials;

    //head input
    private float touchDuration = 0;
    /// <summary>
    /// Tap counting for double taps: MouseUp adds a clean tap to touchCount and sets isTouch, and
    /// Update times the window and resets the count.
    /// </summary>
    private int touchCount = 0;
    private bool isTouch;
    public SkinnedMeshRenderer meshR;//dog body mesh
    public Mesh updateMesh;//mesh for collider

    /// <summary>
    /// StartAI sets waitForStart and frameCount to 2, so StartAnim runs on the second Update after
    /// it.
    /// </summary>
    private bool waitForStart;
    private int frameCount;

    //Dog Animatator.
    private Animator dogAnimator;

    public BaseParticleSystem happyParticles;

    /// <summary>
    /// NavMesh radius in world units, scaled by the x scale only; for example, agent radius 0.3 at
    /// scale 2 gives 0.6. It is 0 when there is no agent.
    /// </summary>
    public float radius {
        get {
            return (agent != null) ? agent.radius * transform.localScale.x : 0.0f;
        }
    }

    /// <summary>
    /// Movement state used by Move and CalculateWalkParameters. Each delegate fires at most once,
    /// because it is cleared before it is invoked.
    /// </summary>
    public Vector3 targetPosition;
    public Action delegate_targetPositionReached;
    public Action delegate_walkComplete;
    public Action delegate_cannotMove;
    public Action delegate_cur;
    public bool moving;
    public bool stopMoving;
    private int count;
    private bool inRotation;
    private bool waitForDestination;
    private int rotationCount;

    /// <summary>
    /// Limits for CheckCanMove: four separate turns in place or a stuck score of three ends a walk
    /// as failed. animatorSpeedMin is the animator speed above which a slow agent counts as stuck.
    /// </summary>
    public static readonly int rotationMaxCount = 4;
    public static readonly int cannotMoveMaxCount = 3;
    public static readonly float animatorSpeedMin = 0.05f;

    /// <summary>
    /// Looks up the first action of type T on the layer, with the body layer as default, and forces
    /// it; when none is found the call reaches the null check and does nothing.
    /// </summary>
    public void ForceDoAction<T>(int layerIndex = -1, ActionParameters actionParameters = null) {
        if (layerIndex == -1)
            layerIndex = locomotion.body_layer;

        ForceDoAction((GlobalAction)GetActionByType<T>(layerIndex), actionParameters);
    }

    /// <summary>
    /// Same as the generic overload, but finds the action by its name among the layer's leaf
    /// actions.
    /// </summary>
    public void ForceDoAction(string actionName, int layerIndex = -1, ActionParameters actionParameters = null) {
        if (layerIndex == -1)
            layerIndex = locomotion.body_layer;

        ForceDoAction((GlobalAction)GetActionByName(actionName, layerIndex), actionParameters);
    }

    /// <summary>
    /// Adds the isForce flag before CanDo, so the action can check for a forced start. When the
    /// layer already runs an action, the forced one is played inside that action's interrupt
    /// callback; if playing then fails on the body layer, StartActions picks a fresh action so the
    /// body has something to run.
    /// </summary>
    public void ForceDoAction(GlobalAction targetAction, ActionParameters actionParameters) {
        if (targetAction == null)
            return;

        if (actionParameters == null)
            actionParameters = new ActionParameters();

        actionParameters.Append(ActionParametersKeys.isForce, true);

        if (targetAction.CanDo(actionParameters)) {
            GlobalAction curAction = GetCurGlobalAction(targetAction.layerIndex);

            if (curAction != null) {
                // The callback runs when the current action finishes its interruption, so the
                // forced action starts only after the old one has let go.
                curAction.Interrupt(() => {
                    if (!PlayAction(targetAction, actionParameters)) {
                        if (targetAction.layerIndex == locomotion.body_layer) {
                            StartActions();
                        }
                    }
                });
            }
            else {
                PlayAction(targetAction, actionParameters);
            }
        }
    }

    /// <summary>
    /// The order of steps matters: components come first because later steps read the agent,
    /// dogData must be set before GetActions reads the action lists, and locomotion must exist
    /// before GetActions asks for the layer counts.
    /// </summary>
    public void InitDog(data.BirdData data, UnityEngine.Object[] ownAnims, Dictionary<string, Material> ownMats) {

        if (gameScene == null) {
            gameScene = GameScene.instance;
        }


        GetDogComponents();

        dogData = data;
        ownAnimations = ownAnims;
        ownMaterials = ownMats;

        // dogData.specie is parsed with Int32.Parse as an index into the config's species list, so
        // a non-numeric value throws FormatException here and in InitAnimation.
        name = "Dog" + dogData.userBirdId + ": " + DataManager.GetInstanse().userData.configData.specie[Int32.Parse(dogData.specie)].name + ": " + dogData.behavior.ToString();
        transform.position = Vector3.zero;

        // Adults walk on adultAreaMask and all other ages on childAreaMask; ChangeAge later
        // switches a dog to the adult mask.
        if (dogData.age == BirdData.adult) {
            agent.areaMask = Util.adultAreaMask;
        }
        else {
            agent.areaMask = Util.childAreaMask;
        }

        // Locomotion is created only once per dog, and it receives the base controller.
        // InitAnimation replaces that controller afterwards with a per-dog override controller.
        if (locomotion == null) {
            Animator ani = GetComponent<Animator>();
            ani.runtimeAnimatorController = Resources.Load("Animation/Controller/base-controller") as RuntimeAnimatorController;
            gameScene.birdcounter++;
            locomotion = new Locomotion(this, ani);
        }


        GetActions();


        // Fills action values for every layer now and then reschedules itself every second through
        // Invoke.
        UpdatePrioritiesTimerComplete();

        // Deactivating here calls OnDisable, which returns early because isStarted is still false,
        // so no actions run until WaitForSceneNavmeshComplete turns the object back on.
        WaitForSceneNavmesh();

        InitAnimation();
        InitSkin();
        InitBubble();
    }


    /// <summary>
    /// Keeps the dog inactive until the scene's NavMesh is ready; WaitForSceneNavmeshComplete is
    /// the matching call.
    /// </summary>
    public void WaitForSceneNavmesh() {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Wraps the scene's shared controller in an AnimatorOverrideController, so this dog's clips
    /// replace states by clip name without changing the shared asset.
    /// </summary>
    public void InitAnimation() {


        dogAnimator = GetComponent<Animator>();
        dogAnimator.runtimeAnimatorController = gameScene.dogRunTimeAnimatorController;

        AnimatorOverrideController animator = new AnimatorOverrideController();
        animator.runtimeAnimatorController = dogAnimator.runtimeAnimatorController;
        animator.name = "Controller " + DataManager.GetInstanse().userData.configData.specie[Int32.Parse(dogData.specie)].name;

        // Base clips come from DataManager's table for the dog's animationBase. They are applied
        // first so that the dog's own clips, applied next, win when a name repeats.
        for (int i = 0; i < DataManager.GetInstanse().anim[dogData.animationBase].Length; i++) {
            animator[DataManager.GetInstanse().anim[dogData.animationBase][i].name] = (AnimationClip)DataManager.GetInstanse().anim[dogData.animationBase][i];
        }

        // Null entries in ownAnimations are skipped, which leaves the base or controller clip for
        // that name in place.
        for (int i = 0; i < ownAnimations.Length; i++) {
            if (ownAnimations[i] != null) {
                animator[ownAnimations[i].name] = (AnimationClip)ownAnimations[i];
            }
        }

        dogAnimator.runtimeAnimatorController = animator;
	}

	/// <summary>
	/// Searches only two levels deep. "skin" must match a grandchild's name exactly, while "collar"
	/// matches by substring on a child or grandchild. Within one child's grandchildren the last
	/// collar match wins, because the inner loop does not break.
	/// </summary>
	public void InitSkin(){
        String name = "skin";
        GameObject skin = null;
        GameObject g = null;

        for (int i = 0; i < transform.childCount; i++) {
            g = transform.GetChild(i).gameObject;
            for (int j = 0; j < g.transform.childCount; j++) {
                if (g.transform.GetChild(j).name.Equals(name)) {
                    skin = g.transform.GetChild(j).gameObject;
                    break;
                }
            }
            if (skin != null) {
                break;
            }
        }

        // A dog without a collar object or without a "collar" entry in ownMaterials ends in the
        // catch block, which logs the case; the skin setup below still runs.
        try {
            //init dog collar material
            String cName = "collar";
            GameObject colObject = null;

            for (int i = 0; i < transform.childCount; i++) {
                g = transform.GetChild(i).gameObject;
                if (g.name.Contains(cName)) {
                    colObject = transform.Find(g.name).gameObject;
                    break;
                }
                for (int j = 0; j < g.transform.childCount; j++) {
                    if (g.transform.GetChild(j).name.Contains(cName)) {
                        colObject = g.transform.Find(g.transform.GetChild(j).name).gameObject;
                    }
                }
                if (colObject != null) {
                    break;
                }
            }
            colObject.GetComponent<SkinnedMeshRenderer>().material = ownMaterials[cName];
        }
        catch (Exception e) {
            Debug.Log("no collar on dog " + e.StackTrace);
        }


        // Every SkinnedMeshRenderer under the skin object gets the material named by
        // dogTextureName; an empty name leaves all of their materials as they are.
        SkinnedMeshRenderer[] skinMesh = skin.GetComponentsInChildren<SkinnedMeshRenderer>();

        for (int j = 0; j < skinMesh.Length; j++) {
            if (!dogData.dogTextureName.Equals(string.Empty)) {
                skinMesh[j].material = ownMaterials[dogData.dogTextureName];
            }
        }
    }

    /// <summary>
    /// The bubble is a separate prefab instance that starts hidden; OnDestroy destroys it together
    /// with the dog.
    /// </summary>
    public void InitBubble() {
        GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/Dog Bubble"));
        bubbleScript = go.GetComponent<DogBubbleScript>();

        // Parenting to the UI camera places the bubble in UI space instead of under the dog's
        // transform.
        bubbleScript.transform.parent = InputController.GetInstance().uiCamera.transform;
        bubbleScript.HideBubble();
    }

    /// <summary>
    /// Installs an action as already running. The body layer's current action is completed first,
    /// whatever layer the new action uses. The new action fills the start slot with startInAction
    /// true and becomes the only entry in its layer's chain. StartAI then lets it place the dog,
    /// and StartAnim only calls AnimStarted on it instead of playing it.
    /// </summary>
    public void SetAction(GlobalAction action) {
        GlobalAction curGlobalAction = GetCurGlobalAction(-1);
        if (curGlobalAction != null)
            curGlobalAction.ActionComplete(true, true);

        int layerIndex = action.layerIndex;

        startInAction[layerIndex] = true;
        startAction[layerIndex] = action;
        startActionParams[layerIndex] = null;
        hasStartPosition = false;
        hasStartRotation = false;

        action.SetToCurrent();
        curAction[layerIndex].Clear();
        curAction[layerIndex].Add(action);
    }

	/// <summary>
	/// On the first activation, OnEnable returns early and Unity's Start then calls StartAI; on
	/// later activations OnEnable calls StartAI itself.
	/// </summary>
	public void WaitForSceneNavmeshComplete() {
        GlobalAction curGlobalAction = GetCurGlobalAction(-1);
        if (curGlobalAction != null) {
            curGlobalAction.NavmeshWaitComplete();
        }
        gameObject.SetActive(true);
    }

    /// <summary>
    /// isStarted gates OnEnable and OnDisable, so StartAI does not run during the activation that
    /// happens before Start.
    /// </summary>
    void Start() {
        isStarted = true;
        StartAI();
    }

    /// <summary>
    /// Picks the start pose with the animation paused. If the body slot holds an action from
    /// SetAction, that action positions the dog. If it holds a queued action, the action's own
    /// start pose is used, then a requested pose, then the default. Without a start action, an
    /// unfinished running action positions the dog, and otherwise both defaults apply.
    /// </summary>
    public void StartAI() {
        locomotion.PauseAnim();

        Transform neck = (Transform)dogAnimator.GetBoneTransform(HumanBodyBones.RightHand);
        footOffset = neck.position.y - this.transform.position.y;

        bool startActionInAction = startInAction[locomotion.body_layer];
        GlobalAction startAction = this.startAction[locomotion.body_layer];
        GlobalAction curAction = GetCurGlobalAction(-1);
        if (startAction != null) {
            if (startActionInAction) {
                startAction.AIEnabledSetPosAndRotation();
            }
            else {
                if (startAction.HasStartPosition()) {
                    SetPosition(startAction.GetStartPosition());
                }
                else if (hasStartPosition) {
                    // SetPosition fails when no NavMesh point lies within 5 units of the requested
                    // point, so the default placement takes over.
                    if (!SetPosition(targetStartPosition)) {
                        InitDefaultPosition();
                    }
                }
                else {
                    InitDefaultPosition();
                }

                if (startAction.HasStartRotation()) {
                    SetRotation(startAction.GetStartRotation());
                }
                else if (hasStartRotation) {
                    SetRotation(targetStartRotation);
                }
                else {
                    InitDefaultRotation();
                }
            }
        }
        else if (curAction != null && !curAction.actionEnded) {
            curAction.AIEnabledSetPosAndRotation();
        }
        else {
            InitDefaultPosition();
            InitDefaultRotation();
        }

        hasStartPosition = false;
        hasStartRotation = false;

        waitForStart = true;
        // Update lowers the count to 1 and then to 0, and runs StartAnim on that second frame.
        frameCount = 2;
        // The position was set on the transform directly, so Warp moves the agent's internal
        // position to match it.
        agent.Warp(transform.position);
    }

    /// <summary>
    /// In tutorial mode the dog is placed inside the box of the object named "tutorialbounds",
    /// using that object's y rotation and x scale; if the object is missing, a random position is
    /// used.
    /// </summary>
    public void InitDefaultPosition() {
        if (InputController.instance.isTutorialMode) {
            GameObject bounds = GameObject.Find("tutorialbounds");
            if (bounds != null) {
                SetPositionInBounds(bounds.GetComponent<BoxCollider>().bounds, bounds.transform.position, bounds.transform.eulerAngles.y, bounds.transform.localScale.x);
                return;
            }
        }
        SetRandomPosition();
    }

    public void InitDefaultRotation() {
        SetRandomRotation();
    }

    /// <summary>
    /// Random reachable point on the agent's area mask, found through Util.
    /// </summary>
    public void SetRandomPosition() {
        transform.position = Util.GetRandomPosition(agent.areaMask, string.Empty);
    }

    /// <summary>
    /// Snaps to the nearest NavMesh point within 5 units on the agent's area mask. It returns false
    /// and leaves the transform unchanged when there is none.
    /// </summary>
    public bool SetPosition(Vector3 position) {
        NavMeshHit hit;
        if (NavMesh.SamplePosition(position, out hit, 5.0f, this.agent.areaMask)) {
            transform.position = hit.position;
            return true;
        }

		return false;
    }

    public void SetPositionInBounds(Bounds bounds, Vector3 objectWithBoundsPosition, float objectRotation = 0, float objectScale = 1.0f) {
        transform.position = Util.GetPositionInBounds(bounds, objectWithBoundsPosition, objectRotation, objectScale, agent.areaMask);
    }

    public void SetRandomRotation() {
        transform.rotation = GetRandomRotation();
    }

    public void SetRotation(Quaternion rotation) {
        transform.rotation = rotation;
    }

    /// <summary>
    /// Setting animStarted makes PlayAction run actions right away instead of queuing them. The
    /// body slot decides the case: an action from SetAction gets AnimStarted, and queued actions
    /// are played on every layer in index order with their stored parameters. Otherwise an
    /// unfinished running action gets AnimStarted, or a new body action is chosen.
    /// </summary>
    public void StartAnim() {
        animStarted = true;

        locomotion.PlayAnim();

        GlobalAction curAction = GetCurGlobalAction(-1);
        if (startAction[locomotion.body_layer] != null) {
            if (startInAction[locomotion.body_layer]) {
                startAction[locomotion.body_layer].AnimStarted();
            }
            else {
                // Queued actions on non-body layers are played only in this branch, which runs
                // when the body slot also holds a queued action.
                for (int layer = 0; layer < startAction.Length; layer++) {
                    if (startAction[layer] != null) {
                        PlayAction(startAction[layer], startActionParams[layer]);
                    }
                }
            }
        }
        else if (curAction != null && !curAction.actionEnded) {
            curAction.AnimStarted();
        }
        else {
            StartActions();
        }

        // All start slots are cleared after use, so each request applies to one start only.
        for (int i = 0; i < startAction.Length; i++) {
            startAction[i] = null;
            startActionParams[i] = null;
        }
    }

    /// <summary>
    /// Destroys the bubble and the locomotion focus object. It ends the actions only if OnDisable
    /// has not already ended them.
    /// </summary>
    public void OnDestroy() {

        if (bubbleScript != null && bubbleScript.gameObject != null) {
            Destroy(bubbleScript.gameObject);
        }

        if (locomotion != null) {
            if (!isDisabled) {
                EndActions();
            }

            if (locomotion.focus != null) {
                Destroy(locomotion.focus.gameObject);
            }
        }
    }

    /// <summary>
    /// Before Start this does nothing. Afterwards it hides the bubble and calls OnDisable on each
    /// layer's top action. When the body action's EndActionOnDisable returns true, every layer is
    /// completed and cleared, and isDisabled is set so OnDestroy does not end the actions again.
    /// </summary>
    public void OnDisable() {
        if (!isStarted)
            return;


        if (bubbleScript != null && bubbleScript.gameObject != null) {
            bubbleScript.HideBubble();
        }

        DisableActions();

        GlobalAction curAction = GetCurGlobalAction(-1);
        if (curAction != null) {
            if (curAction.EndActionOnDisable()) {
                EndActions();
                isDisabled = true;
            }
        }

        // With animStarted false, PlayAction calls made while the dog is disabled are queued for
        // the next StartAnim.
        animStarted = false;
    }

    /// <summary>
    /// Re-enabling places the dog again and schedules StartAnim through StartAI's two-frame
    /// countdown.
    /// </summary>
    public void OnEnable() {
        if (!isStarted)
            return;

        StartAI();
    }

    /// <summary>
    /// Sets up the collider, obstacle and agent. It also finds the body mesh and sizes the collider
    /// to it.
    /// </summary>
    public void GetDogComponents() {
        //COLLIDER,AGENT,OBSTACLE
        agentcollider = GetComponent<BoxCollider>();
        agentcollider.size = new Vector3(0.5f, 1, 1);

        agentObstacle = GetComponent<NavMeshObstacle>();
        if (agentObstacle == null) {
            agentObstacle = gameObject.AddComponent<NavMeshObstacle>();
        }
        // The obstacle carves only while stationary and starts disabled; SetStaticObject later
        // switches from the agent to the obstacle.
        agentObstacle.carving = true;
        agentObstacle.carvingMoveThreshold = 0.1f;
        agentObstacle.carveOnlyStationary = true;
        agentObstacle.carvingTimeToStationary = 0.1f;
        agentObstacle.enabled = false;

        agent = GetComponent<NavMeshAgent>();
        if (agent == null) {
            agent = gameObject.AddComponent<NavMeshAgent>();
        }

        agent.enabled = true;
        // The agent does not rotate the dog because OnAnimatorMove sets rotation from locomotion;
        // speed and stopping distance scale with the x scale.
        agent.updateRotation = false;
        agent.stoppingDistance = 0.1f * transform.localScale.x;
        agent.speed = 0.6f * transform.localScale.x;
        agent.height = 0.5f;
        agent.radius = 0.3f;

        //obstacle
        float carvingRadius = 2f * (((agent.radius * transform.localScale.x) - 0.28f));
        float bottomOffset = agentcollider.bounds.size.y;

        agentObstacle.size = new Vector3(carvingRadius <= 0 ? 0.001f : carvingRadius, 1, carvingRadius <= 0 ? 0.001f : carvingRadius);

        // The first SkinnedMeshRenderer whose name contains "body" becomes the mesh for
        // UpdateCollider, which bakes it at once to size the collider.
        if (meshR == null) {
            SkinnedMeshRenderer[] smr = GetComponentsInChildren<SkinnedMeshRenderer>();
            for (int i = 0; i < smr.Length; i++) {
                if (smr[i].name.Contains("body")) {
                    meshR = smr[i];
                    break;
                }
            }
            updateMesh = new Mesh();
            UpdateCollider();
        }
        if (dogSound == null) {
            dogSound = this.transform.GetComponent<DogSound>();
        }

    }

    /// <summary>
    /// Sizes every per-layer array to the layer count, gives each layer an empty chain, and marks
    /// each layer's first action pending. Trees are built only for the body and head layers, so
    /// other layers keep null dictionaries, lists and roots.
    /// </summary>
    public void GetActions() {
        //get actions

        int layerCount = locomotion.layerCount;

        dogActions = new IDictionary[layerCount];
        dogCurActions = new IDictionary[layerCount];

        blockedActions = new IList<IAnimAction>[layerCount];
        actionsToChoose = new IList<IAnimAction>[layerCount];
        allActions = new IList<AnimAction>[layerCount];
        allInterruptions = new IList<Interruption>[layerCount];
        rootAction = new IAnimAction[layerCount];

        curAction = new IList<GlobalAction>[layerCount];
        for (int i = 0; i < curAction.Length; i++) {
            curAction[i] = new List<GlobalAction>();
        }

        curAnimAction = new AnimAction[layerCount];

        isFirstAction = new bool[layerCount];
        for (int i = 0; i < isFirstAction.Length; i++) {
            isFirstAction[i] = true;
        }


        startInAction = new bool[layerCount];
        startAction = new GlobalAction[layerCount];
        startActionParams = new ActionParameters[layerCount];

        // Casts assume actionsList and curActionsList both hold dictionaries under "body" and
        // "head".
        dogActions[locomotion.body_layer] = (IDictionary)dogData.actionsList["body"];
        dogActions[locomotion.head_layer] = (IDictionary)dogData.actionsList["head"];

        dogCurActions[locomotion.body_layer] = (IDictionary)dogData.curActionsList["body"];
        dogCurActions[locomotion.head_layer] = (IDictionary)dogData.curActionsList["head"];

        GetActionsTree(locomotion.body_layer);
        GetActionsTree(locomotion.head_layer);

        GetInterruptions();
    }

    public void GetInterruptions() {
        allInterruptions[locomotion.body_layer] = new List<Interruption>();

        allInterruptions[locomotion.body_layer].Add(new BreedInterruption(this, gameScene, "Breed", locomotion.body_layer));
        allInterruptions[locomotion.body_layer].Add(new FingerInterruption(this, gameScene, "Finger", locomotion.body_layer));
        allInterruptions[locomotion.body_layer].Add(new TapInterruption(this, gameScene, "Tap", locomotion.body_layer));
    }

    /// <summary>
    /// Each top-level key of the layer's data becomes an action or category under a new "Root"
    /// category. allActions is reset first so CreateAction can add the leaves.
    /// </summary>
    public void GetActionsTree(int layerIndex) {
        if (dogActions[layerIndex] == null) {
            return;
        }

        allActions[layerIndex] = new List<AnimAction>();

        IList<IAnimAction> rootActions = new List<IAnimAction>();
        IDictionaryEnumerator en = dogActions[layerIndex].GetEnumerator();
        while (en.MoveNext()) {
            IAnimAction curobj = CreateAction(en.Key.ToString(), layerIndex, (IDictionary)en.Value, dogCurActions[layerIndex]);
            rootActions.Add(curobj);
        }

        rootAction[layerIndex] = new ActionCategory("Root", rootActions);
    }

    /// <summary>
    /// Recursive: an entry with "child_action" becomes a category of its children, and any other
    /// entry becomes a leaf action. Every leaf is also appended to allActions, and the
    /// current-actions dictionary is passed down unchanged.
    /// </summary>
    public IAnimAction CreateAction(string name, int layerIndex, IDictionary dogJson, IDictionary dogCurJson) {
        IAnimAction curobj;

        if (dogJson.Contains("child_action")) {
            IList<IAnimAction> actList = new List<IAnimAction>();

            IDictionary actObj = (IDictionary)dogJson["child_action"];
            IDictionaryEnumerator en = actObj.GetEnumerator();
            while (en.MoveNext()) {
                actList.Add(CreateAction(en.Key.ToString(), layerIndex, (IDictionary)en.Value, dogCurJson));
            }

            curobj = new ActionCategory(name, actList);
        }
        else {
            // The class is found by reflection from the key plus "Action"; for example, a key
            // "Move" resolves to MoveAction. Names without a matching type fall back to
            // DefaultAction.
            Type t = Type.GetType(name + "Action");
            if (t == null) {
                curobj = new DefaultAction(this, gameScene, name, layerIndex, dogJson, dogCurJson);
            }
            else {
                curobj = (IAnimAction)Activator.CreateInstance(t, new object[] { this, gameScene, name, layerIndex, dogJson, dogCurJson });
            }

            // Leaves must derive from AnimAction, because they are cast to it for the flat list.
            allActions[layerIndex].Add((AnimAction)curobj);
        }

        return curobj;
    }

    /// <summary>
    /// Only ever switches to the adult mask.
    /// </summary>
    public void ChangeAge() {
        if (agent != null) {
            agent.areaMask = Util.adultAreaMask;
        }
    }

    /// <summary>
    /// BakeMesh captures the current skinned pose. The bounds are divided by the x scale only, so
    /// this expects uniform scale; for example, a baked width of 1.2 at scale 2 gives a collider
    /// width of 0.6.
    /// </summary>
    public void UpdateCollider() {
        meshR.BakeMesh(updateMesh);
        agentcollider.size = updateMesh.bounds.size / transform.localScale.x;
        agentcollider.center = updateMesh.bounds.center / transform.localScale.x;
    }

    /// <summary>
    /// Swaps the moving agent for the carving obstacle, so other agents path around the standing
    /// dog. The swap is skipped during an active breeding interruption or while carving is banned.
    /// </summary>
    public void SetStaticObject() {
        if (AllowCarving() && !ban) {
            agent.enabled = false;
            agentObstacle.enabled = true;
        }
    }

    /// <summary>
    /// Returns false only while the body chain holds an unfinished BreedInterruption.
    /// </summary>
    public bool AllowCarving() {
        BreedInterruption breedInterruption = this.GetCurActionByType<BreedInterruption>(-1) as BreedInterruption;
        if (breedInterruption != null && !breedInterruption.actionEnded) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Turns the obstacle off right away and blocks SetStaticObject until UnBanCarving.
    /// </summary>
    public void BanCarving() {
        agentObstacle.enabled = false;
        ban = true;
    }

    public void UnBanCarving() {
        ban = false;
    }

    /// <summary>
    /// Per-frame order: start countdown, double-tap window, top action of each layer, locomotion,
    /// bubbles, then walking.
    /// </summary>
    void Update() {
        if (frameCount > 0) {
            frameCount = frameCount - 1;
            if (waitForStart && frameCount == 0) {
                waitForStart = false;

                StartAnim();
            }
        }

        //input time counter
        if (isTouch && !touchIsOnDog) {
            // Counting runs only after release, because MouseUp clears touchIsOnDog. With a first
            // tap at t=0 and a second at 0.2 s, touchCount reaches 2 inside the 0.3 s window and
            // close-up toggles. A second tap at 0.4 s arrives after the window has already reset
            // the count. In tutorial mode the window runs but never toggles.
            if (touchDuration < MAX_TOUCH_TIME) {
                touchDuration += Time.deltaTime;

                if (!InputController.instance.isTutorialMode) {
                    if (touchCount == 2) {
                        touchDuration = 0;
                        touchCount = 0;
                        isTouch = false;

                        if (GameModeManager.instance.IsCloseUpView()) {
                            GameModeManager.instance.EndCloseUpView();
                        }
                        else {
                            GameModeManager.instance.StartCloseUpView(transform);
                        }
                    }
                }
            }
            else {
                touchDuration = 0;
                touchCount = 0;
                isTouch = false;
            }
        }

        // Only each layer's top-level action, at index 0, gets Update here.
        for (int i = 0; i < curAction.Length; i++) {
            GlobalAction curGlobalAction = GetCurGlobalAction(i);
            if (curGlobalAction != null) {
                GetCurGlobalAction(i).Update();
            }
        }


        locomotion.Update();

        // Bubbles are refreshed only while the carousel dialog is closed and the camera is not in
        // up mode.
        if (!gameScene.carouselDialog.IsOpen && !GameModeManager.instance.IsCameraUpMode()) {
            SetStates();
        }

        // Move sets waitForDestination, so walk checks wait one frame after SetDestination; the
        // flag is cleared on every frame.
        if (moving && !waitForDestination) {
            CalculateWalkParameters();
        }
        waitForDestination = false;
    }

    /// <summary>
    /// Picks one bubble by priority: coins first, then hunger, then sadness, otherwise hide. Dogs
    /// marked onlyDogObject are skipped entirely. Bubbles appear only when the head bone exists and
    /// are positioned at it on every frame.
    /// </summary>
    public void SetStates() {
        if (!dogData.onlyDogObject) {
            // 100f forces float division. For example, walletBudget 45 with maxClaimCoin 150 gives
            // 30, which meets the threshold in inspection view; outside inspection view the coin
            // check never applies.
            if (Global.currentViewMode == Global.INSPECTION_VIEW && 100f * gameObject.GetComponent<CurrencyCollector>().walletBudget / gameObject.GetComponent<CurrencyCollector>().maxClaimCoin >= COIN_TO_CLAIM_COUNT_PROCENT) {
                if (dogAnimator != null && dogAnimator.GetBoneTransform(HumanBodyBones.Head) != null) {
                    bubbleScript.ShowCoinBubble(dogAnimator.GetBoneTransform(HumanBodyBones.Head).transform.position, this);
                }
            }
            else if (dogData.hunger < Util.getDogMinHungerPercent(dogData)) {
                if (dogAnimator != null && dogAnimator.GetBoneTransform(HumanBodyBones.Head) != null) {
                    bubbleScript.ShowHungerBubble(dogAnimator.GetBoneTransform(HumanBodyBones.Head).transform.position);
                }
            }
            else if (dogData.happy < Util.getDogMinHappinesPercent(dogData)) {
                if (dogAnimator != null && dogAnimator.GetBoneTransform(HumanBodyBones.Head) != null) {
                    bubbleScript.ShowSadBubble(dogAnimator.GetBoneTransform(HumanBodyBones.Head).transform.position);
                }
            }
            else {
                bubbleScript.HideBubble();
            }
        }
    }

    /// <summary>
    /// Applies locomotion's root motion. With the agent on, the motion becomes agent velocity, so
    /// the agent moves the dog within the NavMesh; with the agent off, in obstacle mode, the
    /// position is changed directly.
    /// </summary>
    void OnAnimatorMove() {
        if (agent.enabled) {
            // A zero deltaTime, as when the game is paused, gives zero velocity instead of a
            // division by zero.
            agent.velocity = Time.deltaTime == 0 ? Vector3.zero : (locomotion.deltaPosition) / Time.deltaTime;
        }
        else {
            transform.position += locomotion.deltaPosition;
        }
        transform.rotation = locomotion.rootRotation;
    }

    public void InitProjector() {

    }

    /// <summary>
    /// Integer Random.Range excludes its maximum, so the yaw is a whole degree from 0 to 359.
    /// </summary>
    public Quaternion GetRandomRotation() {
        return new Quaternion() {
            eulerAngles = new Vector3(0, UnityEngine.Random.Range(0, 360), 0)
        };
    }

    /// <summary>
    /// Picks a new action for the body layer only.
    /// </summary>
    public void StartActions() {
        StartNewAction(locomotion.body_layer);
    }

    /// <summary>
    /// Completes each layer's top action and clears its chain and last animation action.
    /// </summary>
    public void EndActions() {
        GlobalAction curGlobalAction;
        for (int layer = 0; layer < curAction.Length; layer++) {
            curGlobalAction = GetCurGlobalAction(layer);
            if (curGlobalAction != null) {
                curGlobalAction.ActionComplete(true, true);
            }
            ResetLayerActions(layer);
        }
    }

    public void DisableActions() {
        GlobalAction curGlobalAction;
        for (int layer = 0; layer < curAction.Length; layer++) {
            curGlobalAction = GetCurGlobalAction(layer);
            if (curGlobalAction != null) {
                curGlobalAction.OnDisable();
            }
        }
    }

    /// <summary>
    /// Refreshes category and back values, clears the blocked list, and starts a weighted pick.
    /// After a previous action, that action is blocked and the search begins in its parent, so the
    /// same action cannot be picked at the first level.
    /// </summary>
    public void StartNewAction(int layerIndex) {
        if (layerIndex < 0 || layerIndex > locomotion.layerCount - 1) {
            return;
        }
        DebugLogColor("=============== NewAction Start =============== : " + layerIndex, "blue");


        UpdateCategoriesAndBackValues(layerIndex);

        ResetAll(layerIndex);

        if (curAnimAction[layerIndex] == null) {
            CalculateNewAction(layerIndex, (ActionCategory)rootAction[layerIndex]);
        }
        else {
            blockedActions[layerIndex].Add(curAnimAction[layerIndex]);
            CalculateNewAction(layerIndex, curAnimAction[layerIndex].parentAction);
        }
        DebugLogColor("+++++++++++++++  NewAction End  +++++++++++++++", "blue");
    }

    /// <summary>
    /// Lists are created on first use; actionsToChoose is cleared later in CalculateNewAction.
    /// </summary>
    public void ResetAll(int layerIndex) {
        if (blockedActions[layerIndex] == null) {
            blockedActions[layerIndex] = new List<IAnimAction>();
            actionsToChoose[layerIndex] = new List<IAnimAction>();
        }

        blockedActions[layerIndex].Clear();
    }

    /// <summary>
    /// Weighted roulette over one category. For example, children A=3 and B=5 with back weight 2
    /// give max 8 and a draw from 1 to 10: 1-3 picks A, 4-8 picks B, and 9-10 goes back up. A
    /// picked leaf is played, and a picked category is blocked and searched recursively.
    /// </summary>
    public void CalculateNewAction(int layerIndex, ActionCategory action) {
        DebugLogColor("-----------------------------------------------", "blue");

        actionsToChoose[layerIndex].Clear();
        int max = 0;
        for (int i = 0; i < action.childActions.Count; i++) {
            if (!blockedActions[layerIndex].Contains(action.childActions[i])) {
                // Leaves whose CanDo(null) fails are left out of the draw; categories always take
                // part unless they are blocked.
                if (action.childActions[i] is AnimAction && !((AnimAction)(action.childActions[i])).CanDo(null)) {
                    continue;
                }

                // Weights are truncated to int, so a value of 2.7 weighs 2.
                max += (int)(action.childActions[i].value);
                actionsToChoose[layerIndex].Add(action.childActions[i]);
                DebugLogColor("actionsToChoose Add : " + action.childActions[i].actionName + ", priority : " + action.childActions[i].value + ", range : (" + (max - action.childActions[i].value + 1) + ", " + max + ")", "green");
            }
        }

        int backCount = 0;
        // Back is not offered at the root or in a blocked category. A category entered by
        // descending is blocked just before the call, so back appears only where the search
        // started and in parents reached by going back.
        if (!blockedActions[layerIndex].Contains(action) && action.parentAction != null) {
            backCount = (int)action.valueBack;
            DebugLogColor("actionsToChoose Add : back action, priority : " + backCount + ", range : (" + (max + 1) + ", " + (max + backCount) + ")", "green");
        }

        // The draw runs from 1 to max plus back weight, both included, because the integer Range
        // excludes its upper bound.
        int rnd = UnityEngine.Random.Range(1, max + backCount + 1);
        DebugLogColor("----------------> randomNumber : " + rnd, "white");
        // Going back blocks this category, so the parent cannot pick it again during this search.
        if (rnd > max) {
            blockedActions[layerIndex].Add(action);
            DebugLogColor("----------------> chosen action : back from " + action.actionName, "white");
            DebugLogColor("blockedActions Add : " + action.actionName, "red");

            CalculateNewAction(layerIndex, action.parentAction);
        }
        else {
            int sum = 0;
            for (int i = 0; i < actionsToChoose[layerIndex].Count; i++) {
                if (rnd <= (int)(actionsToChoose[layerIndex][i].value) + sum) {
                    if (actionsToChoose[layerIndex][i] is AnimAction) {
                        DebugLogColor("----------------> chosen action : " + actionsToChoose[layerIndex][i].actionName, "white");
                        PlayAction((AnimAction)actionsToChoose[layerIndex][i], null);

                    }
                    else {
                        blockedActions[layerIndex].Add(actionsToChoose[layerIndex][i]);
                        DebugLogColor("----------------> chosen action : " + actionsToChoose[layerIndex][i].actionName, "white");
                        DebugLogColor("blockedActions Add : " + actionsToChoose[layerIndex][i].actionName, "red");
                        CalculateNewAction(layerIndex, (ActionCategory)actionsToChoose[layerIndex][i]);
                    }
                    break;
                }

                sum += (int)actionsToChoose[layerIndex][i].value;
            }
        }
    }

    /// <summary>
    /// Interrupts on the body layer.
    /// </summary>
    public bool Interrupt(Interruption interruption, ActionParameters paramsForInitingAction = null) {
        return Interrupt(interruption, locomotion.body_layer, paramsForInitingAction);
    }

    /// <summary>
    /// Returns true once CanInterrupt passes. With a running action, the interruption plays inside
    /// that action's interrupt callback; on an empty layer it plays right away.
    /// </summary>
    public bool Interrupt(Interruption interruption, int layerIndex, ActionParameters paramsForInitingAction = null) {
        if (interruption == null) {
            return false;
        }

        if (CanInterrupt(interruption, layerIndex)) {
            GlobalAction curGlobalAction = GetCurGlobalAction(layerIndex);
            if (curGlobalAction != null) {
                curGlobalAction.Interrupt(() => {
                    PlayAction(interruption, paramsForInitingAction);
                });
            }
            else {
                PlayAction(interruption, paramsForInitingAction);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Allowed on an empty layer. Otherwise three checks must all pass: no action in the chain is
    /// named in canNotInterruptActions, the top action accepts through CanInterrupt, and the
    /// interruption's CanDo(null) holds.
    /// </summary>
    public bool CanInterrupt(Interruption interruption, int layerIndex = -1) {

        if (layerIndex == -1) {
            layerIndex = locomotion.body_layer;
        }

        GlobalAction curGlobalAction = GetCurGlobalAction(layerIndex);
        if (curGlobalAction == null) {
            return true;
        }

        bool interruptionExist = true;
        GlobalAction cur = curGlobalAction;
        // Walks from the top-level action through each subAction, so a blocked name anywhere in
        // the chain prevents the interruption.
        do {
            interruptionExist &= !interruption.canNotInterruptActions.Contains(cur.actionName);
            cur = cur.subAction;
        } while (cur != null);

        bool curGlobalActionCanInterrupt = curGlobalAction.CanInterrupt(interruption);
        bool interruptionCanDo = interruption.CanDo(null);

        return interruptionExist && curGlobalActionCanInterrupt && interruptionCanDo;
    }

    /// <summary>
    /// The position is stored only before animation starts; after that it is ignored and the action
    /// plays normally.
    /// </summary>
    public void PlayActionInPose(GlobalAction actionToPlay, Vector3 pos, ActionParameters paramsForInitingAction = null) {
        if (!animStarted) {
            targetStartPosition = pos;
            hasStartPosition = true;
        }

        PlayAction(actionToPlay, paramsForInitingAction);
    }

    public void PlayActionWithRotation(GlobalAction actionToPlay, Quaternion rotation, ActionParameters paramsForInitingAction = null) {
        if (!animStarted) {
            targetStartRotation = rotation;
            hasStartRotation = true;
        }

        PlayAction(actionToPlay, paramsForInitingAction);
    }

    public void PlayActionInPoseWithRotation(GlobalAction actionToPlay, Vector3 pos, Quaternion rotation, ActionParameters paramsForInitingAction = null) {
        if (!animStarted) {
            targetStartPosition = pos;
            hasStartPosition = true;
            targetStartRotation = rotation;
            hasStartRotation = true;
        }

        PlayAction(actionToPlay, paramsForInitingAction);
    }

    // MOVE

    public void ForceWalk(Vector3 position, Action complete = null, Action cannotMove = null, Action targetReach = null) {
        // Packs the target point and the complete, fail and target-reached callbacks into
        // parameters, then plays the body layer's first MoveAction.
        ActionParameters paramers = new ActionParameters().Append(ActionParametersKeys.targetPoint, position).
            Append(ActionParametersKeys.completeAction, complete).
            Append(ActionParametersKeys.failAction, cannotMove).
            Append(ActionParametersKeys.targetReachedAction, targetReach);

        MoveAction walkAction = (MoveAction)GetActionByType<MoveAction>(-1);
        PlayAction(walkAction, paramers);
    }

    /// <summary>
    /// Same as ForceWalk above, but the start pose applies only when the walk is requested before
    /// animation starts.
    /// </summary>
    public void ForceWalk(Vector3 startPosition, Quaternion startRotation, Vector3 endPosition, Action complete = null, Action cannotMove = null, Action targetReach = null) {
        ActionParameters paramers = new ActionParameters().Append(ActionParametersKeys.targetPoint, endPosition).
            Append(ActionParametersKeys.completeAction, complete).
            Append(ActionParametersKeys.failAction, cannotMove).
            Append(ActionParametersKeys.targetReachedAction, targetReach);

        MoveAction walkAction = (MoveAction)GetActionByType<MoveAction>(-1);
        PlayActionInPoseWithRotation(walkAction, startPosition, startRotation, paramers);
    }

    /// <summary>
    /// Before animation starts, this only stores the action in its layer's start slot, replacing
    /// any earlier request, and returns false. Afterwards it returns true only when CanDo passes
    /// and the action has been linked, appended and initialised.
    /// </summary>
    public bool PlayAction(GlobalAction actionToPlay, ActionParameters paramsForInitingAction = null) {
        if (!animStarted) {
            startInAction[actionToPlay.layerIndex] = false;
            startAction[actionToPlay.layerIndex] = actionToPlay;
            startActionParams[actionToPlay.layerIndex] = paramsForInitingAction;
        }
        else {
            if (actionToPlay.CanDo(paramsForInitingAction)) {
                IList<GlobalAction> curActionList = curAction[actionToPlay.layerIndex];

                // Drops ended or null entries from the end of the chain, then links the new action
                // under the last live entry. For example, [Idle live, Sniff ended] becomes [Idle,
                // New] with Idle.subAction set to New; an empty chain makes New the top-level
                // action.
                for (int i = curActionList.Count - 1; i >= 0; i--) {
                    if (curActionList[i] == null || curActionList[i].actionEnded) {
                        curActionList.RemoveAt(i);
                    }
                    else {
                        curActionList[i].subAction = actionToPlay;
                        actionToPlay.globalAction = curActionList[i];
                        break;
                    }
                }

                curActionList.Add(actionToPlay);
                curAction[actionToPlay.layerIndex] = curActionList;
                actionToPlay.InitAction(paramsForInitingAction);
                return true;
            }
        }

        return false;
    }

    public void ResetLayerActions(int layerIndex = -1) {
        if (layerIndex == -1) {
            layerIndex = locomotion.body_layer;
        }
        curAction[layerIndex].Clear();
        curAnimAction[layerIndex] = null;
    }

    /// <summary>
    /// The top-level action is the first chain entry; returns null for an empty chain.
    /// </summary>
    public GlobalAction GetCurGlobalAction(int layerIndex = -1) {
        if (layerIndex == -1) {
            layerIndex = locomotion.body_layer;
        }
        if (curAction[layerIndex].Count == 0) {
            return null;
        }
        return curAction[layerIndex][0];
    }

    /// <summary>
    /// Searches the whole running chain and returns the first entry with this name.
    /// </summary>
    public GlobalAction GetCurActionByName(string name, int layerIndex = -1) {
        if (layerIndex == -1) {
            layerIndex = locomotion.body_layer;
        }
        for (int i = 0; i < curAction[layerIndex].Count; i++) {
            if (curAction[layerIndex][i].actionName.Equals(name)) {
                return curAction[layerIndex][i];
            }
        }

        return null;
    }

    public GlobalAction GetCurActionByType<T>(int layerIndex = -1) {
        if (layerIndex == -1) {
            layerIndex = locomotion.body_layer;
        }
        for (int i = 0; i < curAction[layerIndex].Count; i++) {
            if (curAction[layerIndex][i] is T) {
                return curAction[layerIndex][i];
            }
        }

        return null;
    }

    /// <summary>
    /// Searches every leaf action of the layer, running or not.
    /// </summary>
    public AnimAction GetActionByName(string name, int layerIndex = -1) {
        if (layerIndex == -1) {
            layerIndex = locomotion.body_layer;
        }
        for (int i = 0; i < allActions[layerIndex].Count; i++) {
            if (allActions[layerIndex][i].actionName.Equals(name)) {
                return allActions[layerIndex][i];
            }
        }

        return null;
    }

    public AnimAction GetActionByType<T>(int layerIndex = -1) {
        if (layerIndex == -1) {
            layerIndex = locomotion.body_layer;
        }
        for (int i = 0; i < allActions[layerIndex].Count; i++) {
            if (allActions[layerIndex][i] is T) {
                return allActions[layerIndex][i];
            }
        }

        return null;
    }

    public Interruption GetInterruptionByName(int layerIndex = -1) {
        if (layerIndex == -1) {
            layerIndex = locomotion.body_layer;
        }
        for (int i = 0; i < allInterruptions[layerIndex].Count; i++) {
            if (allInterruptions[layerIndex][i].actionName.Equals(this.name)) {
                return allInterruptions[layerIndex][i];
            }
        }

        return null;
    }

    public Interruption GetInterruptionByType<T>(int layerIndex = -1) {
        if (layerIndex == -1) {
            layerIndex = locomotion.body_layer;
        }
        for (int i = 0; i < allInterruptions[layerIndex].Count; i++) {
            if (allInterruptions[layerIndex][i] is T) {
                return allInterruptions[layerIndex][i];
            }
        }

        return null;
    }

    /// <summary>
    /// Uses the layer's last animation action as the start point; when it is null, the path starts
    /// at the root.
    /// </summary>
    public List<string> GetTransitionsFromCurAnimAction(AnimAction toAction, int layerIndex = -1) {
        if (layerIndex == -1) {
            layerIndex = locomotion.body_layer;
        }
        return GetTransitionsBetweenActions(curAnimAction[layerIndex], toAction, layerIndex);
    }

    /// <summary>
    /// Returns category names from the start action's parent up to the nearest shared ancestor and
    /// then down to the target's parent. Names are compared, not references, so categories sharing
    /// a name count as the same one.
    /// </summary>
    public List<string> GetTransitionsBetweenActions(AnimAction fromAction, AnimAction toAction, int layerIndex = -1) {
        if (toAction == null) {
            return null;
        }

        if (layerIndex == -1) {
            layerIndex = locomotion.body_layer;
        }

        List<string> fromList = new List<string>();
        List<string> toList = new List<string>();


        IAnimAction toActionC = toAction;
        IAnimAction fromActionC = fromAction;

        // Without a start action, the path starts at the root, so the list holds just the root's
        // name.
        if (fromActionC == null) {
            fromActionC = rootAction[layerIndex];
            fromList.Add(fromActionC.actionName);
        }

        while (fromActionC.parentAction != null) {
            fromList.Add(fromActionC.parentAction.actionName);
            fromActionC = fromActionC.parentAction;
        }

        while (toActionC.parentAction != null) {
            toList.Add(toActionC.parentAction.actionName);
            toActionC = toActionC.parentAction;
        }

        int fromListCount;
        int toListCount;

        // Both lists end with the root name. Shared tails are stripped while the next deeper names
        // also match, which leaves the deepest shared name only in fromList. For example, from
        // Root>Rest to Root>Play gives [Rest, Root, Play], and both in Rest give [Rest].
        int c = fromList.Count < toList.Count ? fromList.Count : toList.Count;
        while (c-- > 0) {
            fromListCount = fromList.Count - 1;
            toListCount = toList.Count - 1;

            if (fromList[fromListCount].Equals(toList[toListCount])) {
                if (fromListCount == 0 || toListCount == 0 || !fromList[fromListCount - 1].Equals(toList[toListCount - 1])) {
                    toList.RemoveAt(toListCount);
                    break;
                }
                else {
                    fromList.RemoveAt(fromListCount);
                    toList.RemoveAt(toListCount);
                }
            }
            else {
                break;
            }
        }

        // toList is stored bottom-up, so it is appended in reverse to run downward from the shared
        // ancestor.
        for (int i = toList.Count - 1; i >= 0; i--) {
            fromList.Add(toList[i]);
        }

        return fromList;
    }

    /// <summary>
    /// Refreshes the values of every leaf action on every layer and reschedules itself after one
    /// second.
    /// </summary>
    public void UpdatePrioritiesTimerComplete() {
        for (int i = 0; i < locomotion.layerCount; i++) {
            UpdateValues(i);
        }

        Invoke("UpdatePrioritiesTimerComplete", 1f);
    }

    /// <summary>
    /// Layers without a tree, such as the tail layer, are skipped.
    /// </summary>
    public void UpdateValues(int layerIndex) {
        if (allActions[layerIndex] == null || rootAction[layerIndex] == null) {
            return;
        }

        for (int i = 0; i < allActions[layerIndex].Count; i++) {
            allActions[layerIndex][i].UpdateValue();
        }
    }

    /// <summary>
    /// Refreshes the root's value, then starts the category back-value pass from the root with 0.
    /// </summary>
    public void UpdateCategoriesAndBackValues(int layerIndex) {
        if (allActions[layerIndex] == null || rootAction[layerIndex] == null) {
            return;
        }
        rootAction[layerIndex].UpdateValue();
        ((ActionCategory)rootAction[layerIndex]).UpdateCategoriesBack(0);
    }

	/// <summary>
	/// Ignored when world touch is not allowed or a breeding interruption is running. It opens the
	/// dog info dialog and, if close-up is already active, refocuses it on this dog before it
	/// starts gesture tracking.
	/// </summary>
	public void MouseDown () {
        if (!InputController.GetInstance().AllowWorldTouch(false) || GetCurActionByType<BreedInterruption>() != null) {
            return;
        }

        gameScene.dogInfoNewDialog.Show(this);

        // This only refocuses an existing close-up; starting or ending one is left to the double
        // tap in Update.
        if (GameModeManager.instance.IsCloseUpView()) {
            GameModeManager.instance.StartCloseUpView(transform);
        }

        touchIsOnDog = true;

        //input
        dragDetected = false;
        longTouchDetected = false;
        dragDist = 0;
        dragTime = 0;
        prevMousePosition = Input.mousePosition;
    }

    /// <summary>
    /// Adds up screen distance and hold time while the touch began on the dog. More than 20 pixels
    /// counts as a drag, so moves of 8, 7 and 6 pixels trigger it on the third call. A touch held
    /// past 0.5 s without that movement becomes a long touch and stops tracking.
    /// </summary>
    public void MouseDrag() {
        if (!InputController.GetInstance().AllowWorldTouch(false)) {
            return;
        }

        if (touchIsOnDog) {
            dragTime += Time.deltaTime;
            dragDist += Mathf.Abs(Vector2.Distance(Input.mousePosition, prevMousePosition));
            prevMousePosition = Input.mousePosition;

            // A drag counts as petting: it cancels tap counting, tries a finger interruption on
            // the body layer, and spawns happy particles 0.2 above the spine bone unless some are
            // still playing.
            if (dragDist > 20) {
                dragDetected = true;

                touchDuration = 0;
                touchCount = 0;
                isTouch = false;

                Interrupt(GetInterruptionByType<FingerInterruption>(-1));

                if (happyParticles == null || !happyParticles.IsPlaying()) {
                    Vector3 particlePosition = dogAnimator.GetBoneTransform(HumanBodyBones.Spine).transform.position;
                    particlePosition.y += 0.2f;
                    happyParticles = ParticlesManager.GetInstance().Create(ParticlesManager.HAPPY_PARTICLES, particlePosition);
                }
            }
            else if (dragTime > 0.5f) {
                // A long touch leaves touchIsOnDog false, so later drag calls and the release do
                // not count as petting or as a tap.
                longTouchDetected = true;

                touchDuration = 0;
                touchCount = 0;
                isTouch = false;
                touchIsOnDog = false;
            }
        }
    }

    /// <summary>
    /// When the pointer leaves the collider, the touch no longer counts as on the dog.
    /// </summary>
    public virtual void OnMouseExit() {
        touchIsOnDog = false;
    }

    /// <summary>
    /// A release with no drag and no long touch, while the menu dialog is closed, counts as a tap
    /// for the double-tap window. Particles and gesture flags are reset on every release.
    /// </summary>
    public void MouseUp() {
        if (!gameScene.menuDialogScript.IsOpen) {
            if (!dragDetected && !longTouchDetected && touchIsOnDog) {
                isTouch = true;
                touchCount++;
            }
        }

        // After a drag, goal 14 is reported through GoalManager. Happiness below 90 percent of the
        // maximum is raised to the full maximum: with a maximum of 100, happy 85 becomes 100,
        // while 95 stays as it is.
        if (dragDetected) {
            GoalManager.getInstance().HandleGoal(14, 0);

            // The timer is unpaused only when both happiness and hunger are above their minimum
            // percentages.
            if (dogData.happy < dogData.maxValueHappy * 0.9f) {
                ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_LOVE, gameObject);
                dogData.happy = dogData.maxValueHappy;

                EventManager.TriggerEvent(TutorialManager.DOG_HAPPY_EVENT);

                if (gameScene != null && gameScene.birdDialogScript != null) {
                    gameScene.birdDialogScript.setHappyness(dogData.happy / dogData.maxValueHappy);
                }

                float minHappiness = Util.getDogMinHappinesPercent(dogData);
                if (dogData.happy > minHappiness) {
                    float minHunger = Util.getDogMinHungerPercent(dogData);
                    if (dogData.hunger > minHunger) {
                        dogData.isPausedTimer = false;
                    }
                }
            }
        }
		ParticlesManager.GetInstance().RemoveParticles(happyParticles);
		touchIsOnDog = false;
        dragDetected = false;
        longTouchDetected = false;
    }

    /// <summary>
    /// If locomotion does not exist yet, IK is not forwarded and the components are fetched
    /// instead.
    /// </summary>
    void OnAnimatorIK(int layerIndex) {
        if (locomotion != null) {
            locomotion.OnAnimatorIK(layerIndex);
        }
        else {
            GetDogComponents();
        }
    }

    /// <summary>
    /// Maps the animation event's layer name to a layer index, and unknown names go to the body
    /// layer. During a transition the clip end is sent to locomotion.
    /// </summary>
    public void AnimationCompleteEvent(string layerName) {
        int layerIndex;
        switch (layerName) {
            case "Head":
                layerIndex = locomotion.head_layer;
                break;
            case "Tail":
                layerIndex = locomotion.tail_layer;
                break;
            default:
                layerIndex = locomotion.body_layer;
                break;
        }

        if (locomotion.inTransition[layerIndex]) {
            locomotion.ClipEndEvent(layerIndex);
        }
        else {
            // Outside a transition, the clip end goes to the layer's top-level action; a layer with
            // no current action, such as the Tail layer, ignores it.
            GlobalAction curGlobalAction = GetCurGlobalAction(layerIndex);
            if (curGlobalAction != null) {
                curGlobalAction.ClipEndEvent();
            }
        }
    }

    /// <summary>
    /// Three cases: arrived or stop requested, unable to move, or still walking. The first two slow
    /// the animation down and finish only when locomotion speed reaches 0. Arrival and stop then
    /// reset the path and fire walkComplete, while being stuck fires cannotMove.
    /// </summary>
    public void CalculateWalkParameters() {
        if (stopMoving || CheckWalkComplete()) {
            stopMoving = true;

            // Target-reached fires once, at the start of slowing down; the delegate is copied and
            // cleared first, so a callback can register a new one.
            if (delegate_targetPositionReached != null) {
                delegate_cur = delegate_targetPositionReached;
                delegate_targetPositionReached = null;
                delegate_cur.Invoke();
            }

            // stopMoving stays true, so the next frames keep taking this branch until the speed
            // reaches 0.
            locomotion.DoWalk(0, 0, true);
            if (locomotion.speed == 0) {
                count = 0;
                rotationCount = 0;
                moving = false;
                stopMoving = false;
                agent.ResetPath();

                if (delegate_walkComplete != null) {
                    delegate_cur = delegate_walkComplete;
                    delegate_walkComplete = null;
                    delegate_cur.Invoke();
                }
            }
        }
        else if (!CheckCanMove()) {
            // Being stuck slows the walk the same way, but it keeps the agent's path and fires
            // cannotMove instead of walkComplete.
            locomotion.DoWalk(0, 0, true);
            if (locomotion.speed == 0) {
                count = 0;
                rotationCount = 0;
                moving = false;
                stopMoving = false;

                if (delegate_cannotMove != null) {
                    delegate_cur = delegate_cannotMove;
                    delegate_cannotMove = null;
                    delegate_cur.Invoke();
                }
            }
        }
        else {
            float speed = agent.desiredVelocity.magnitude;
            if (speed > agent.speed) {
                speed = agent.speed;
            }

            float timeScale = 0.5f;

            // The desired velocity is turned into the dog's local frame, and Atan2(x, z) gives its
            // heading in degrees, positive to the right. A target straight to the right, local (1,
            // 0, 0), gives 90.
            Vector3 angelV = Quaternion.Inverse(transform.rotation) * agent.desiredVelocity;
            float angle = Mathf.Atan2(angelV.x, angelV.z) * 180.0f / Mathf.PI;

            locomotion.DoWalk(timeScale, angle, false);
        }
    }

    /// <summary>
    /// Arrival means the path is computed and the remaining distance is within stoppingDistance,
    /// which is 0.1 times the scale.
    /// </summary>
    public bool CheckWalkComplete() {
        return !agent.pathPending && agent.remainingDistance <= agent.stoppingDistance;
    }

    /// <summary>
    /// Keeps a stuck score from 0 to 6. While walking, an agent slower than 0.15 times the scale
    /// with animator speed above 0.05 adds one; any other walking frame subtracts one and resets
    /// the turn count. Three stuck frames in a row from 0 make this return false.
    /// </summary>
    public bool CheckCanMove() {
        if (locomotion.isWalking) {
            inRotation = false;
            if (agent.velocity.magnitude < 0.15f * transform.localScale.x && locomotion.speed > animatorSpeedMin) {
                count = count > 5 ? 6 : count + 1;
            }
            else {
                rotationCount = 0;
                count = count < 1 ? 0 : count - 1;
            }
        }
        else if (locomotion.isInTurn && !locomotion.isBodyInTransition) {
            // Each separate turn in place counts once, on its first frame, so four turns fail the
            // walk.
            if (!inRotation) {
                rotationCount++;
                inRotation = true;
            }
        }
        else {
            inRotation = false;
        }

        return count < cannotMoveMaxCount && rotationCount < rotationMaxCount;
    }

    public bool IsMoving() {
        return moving;
    }

    /// <summary>
    /// Move(true) sends the agent to targetPosition, which SetMoveParams or SetDefaultMoveParams
    /// must set first. Move(false) only clears the flag.
    /// </summary>
    public void Move(bool move) {
        moving = move;
        if (moving) {
            agent.SetDestination(targetPosition);
            waitForDestination = true;
        }
    }

    /// <summary>
    /// If the dog is moving, pending reach and cannot-move callbacks are dropped, and stopComplete
    /// runs once locomotion speed reaches 0; otherwise it runs right away.
    /// </summary>
    public void StopMoving(Action stopComplete) {
        if (IsMoving()) {
            stopMoving = true;
            delegate_targetPositionReached = null;
            delegate_cannotMove = null;
            delegate_walkComplete = stopComplete;
        }
        else {
            stopComplete();
        }
    }

    /// <summary>
    /// Same as SetMoveParams, with a random reachable target on the agent's area mask.
    /// </summary>
    public void SetDefaultMoveParams(Action walkComplete, Action cannotMove, Action targetPositionReached) {
        stopMoving = false;
        targetPosition = Util.GetRandomPosition(agent.areaMask, string.Empty);
        delegate_targetPositionReached = targetPositionReached;
        delegate_walkComplete = walkComplete;
        delegate_cannotMove = cannotMove;
    }

    public void SetMoveParams(Vector3 targetPos, Action walkComplete, Action cannotMove, Action targetPositionReached) {
        stopMoving = false;
        targetPosition = targetPos;
        delegate_targetPositionReached = targetPositionReached;
        delegate_walkComplete = walkComplete;
        delegate_cannotMove = cannotMove;
    }

    /// <summary>
    /// Clears all three callbacks and any pending stop request without touching the agent's path.
    /// </summary>
    public void ResetMoveParams() {
        delegate_targetPositionReached = null;
        delegate_walkComplete = null;
        delegate_cannotMove = null;
        stopMoving = false;
    }

    public void DebugLogColor(string text, string color, bool logID = true) {
    }
}
