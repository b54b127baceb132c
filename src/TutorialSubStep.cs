/*
 * A single tutorial sub step that builds its data from a dictionary, waits until it may start,
 * points at a target object and detects when it is done. On Start it checks its requirement, then
 * resolves a target object from an encoded name, retrying until the object is active. It waits for
 * its start event when one is set, then shows the bubble and arrow. Completion comes from a named
 * event, a click on the target or the target being deactivated, and rewards are granted at that
 * point. Sub steps share the current and previous target through TutorialManager.instance.
 */
using UnityEngine;
using System.Collections;
using util;
using System.Collections.Generic;
using manager;
using item;
using System.Linq;

public class TutorialSubStep : MonoBehaviour, System.IComparable<TutorialSubStep>
{


	public class TutorialSubStepData : System.IComparable<TutorialSubStepData>
	{
		public int id;
		public int characterId;
		public int fingerId;
		public string text;
		public Vector2 charPosition;
		public Vector2 bubblePosition;
		public string startEventName;
		public string completeEventName;
		// if Tutorial GameObject specified this will be used to find the object which will be pointed and the arrow will be positioned on this object and object will be enabled by Tutorial
		public string subStepGameObject;
		// if only interacting with Tutorial GameObject is required (without enabling the corresponging object)this field should be used
		public string completeGameObject;
		//if the substep on shop dialog will be shown, there's a bug with dialogs
		public bool isShop;
		public List<RewardData> rewardDatas;
		public float angle;
		public string requirement;
		
		public TutorialSubStep subStep;
		public TutorialSubStep nextSubStep;
		public TutorialSubStep prevSubStep;
		public TutorialStep step;
		
		public TutorialSubStepData (object data, TutorialSubStep owner)
		{
			this.subStep = owner;
			Dictionary<string, object> dictionary = data as Dictionary<string, object>;
			id = Util.OptInt (dictionary, "substep_id", 0);
			characterId = Util.OptInt (dictionary, "substep_character", 0); 
			fingerId = Util.OptInt (dictionary, "finger_id", 0); 
			text = Util.OptString (dictionary, "text");
			charPosition = Util.OptVector2 (dictionary, "character_coordinate");
			completeGameObject = Util.OptString (dictionary, "finger_coordinate");
			bubblePosition = Util.OptVector2 (dictionary, "bubble_coordinate");
			startEventName = Util.OptString (dictionary, "action_start");
			completeEventName = Util.OptString (dictionary, "action_complete");
			subStepGameObject = Util.OptString (dictionary, "tutorial_object_name");
			// rewardDatas stays null when the key is missing, and CheckToEndSubStep uses that null
			// to skip granting rewards.
			List<object> rewards = Util.OptList (dictionary, "tutorial_reward");
			if (rewards != null) {
				rewardDatas = new List<RewardData> (); 
				foreach (object obj in rewards) {
					rewardDatas.Add (new RewardData ((IDictionary)obj));
				}
			}
			angle = Util.OptFloat (dictionary, "angle", 0f);
			requirement = Util.OptString (dictionary, "requirement");

			// Each constructed sub step that has a requirement adds it to the manager's list, so a
			// requirement shared by several sub steps is added several times.
			if (!requirement.Equals (TutorialManager.NO_DATA)) {
				TutorialManager.instance.requirements.Add(requirement);
			}
		}

		public int CompareTo (TutorialSubStepData comparePart)
		{
			// Orders by ascending id, matching the step ordering, so a sort puts lower substep_id
			// first.
			if (comparePart.id > this.id) {
				return -1;
			} else if (comparePart.id < this.id) {
				return 1;
			} else {
				return 0;
			}
		}
		
	}
	
	
	public TutorialSubStepData subStepData;
	
	public bool isStarted;
	private EventDelegate endEvent;


	
	public int CompareTo (TutorialSubStep comparePart)
	{
		return this.subStepData.CompareTo (comparePart.subStepData);
	}
	
	void Start ()
	{

		if (!subStepData.startEventName.Equals (TutorialManager.NO_DATA)) {
			// Removes the StartEventFire listener that the previous sub step's StartSubStep may
			// have added. If that event already fired, StartEventFire has set startEventName to
			// NO_DATA, so this sub step does not wait for it again.
			EventManager.StopListening (subStepData.startEventName, StartEventFire);
		}
		CheckForRequirements ();
	}
	
	// check if the sub step has a requirement, if not start the sub step
	private void CheckForRequirements ()
	{
		// Listens so the requirement is persisted when its event fires. The start check below runs
		// either way, and InitSubStep holds the sub step back until the requirement is recorded.
		if (!subStepData.requirement.Equals (TutorialManager.NO_DATA) && !PreferenceManager.getInstance ().IsTutorialRequirement (subStepData.requirement)) {
			EventManager.StartListening (subStepData.requirement, RequirementEventFire);
		} 

		CheckToStartSubStep ();
	}
	
	//start the sub step, only requirement controlling is remained

	private void InitSubStep(){
		// While the requirement is unrecorded, InitSubStep subscribes itself to the requirement
		// event and returns, so the event re-enters it. Once the requirement is met, it
		// unsubscribes.
		if(!this.subStepData.requirement.Equals (TutorialManager.NO_DATA)){
			if(!PreferenceManager.getInstance().IsTutorialRequirement(this.subStepData.requirement)){
				EventManager.StartListening(subStepData.requirement,InitSubStep);
				return;
			}else{
				EventManager.StopListening(subStepData.requirement,InitSubStep);
			}
		}

		// Clearing startEventName keeps later checks from waiting for an event that has already
		// arrived.
		if (!subStepData.startEventName.Equals (TutorialManager.NO_DATA)) {
			EventManager.StopListening (subStepData.startEventName, InitSubStep);
			subStepData.startEventName = TutorialManager.NO_DATA;
		}

		// Only the first sub step of a step waits for open dialogs to close, polling every 0.5
		// seconds through Invoke by method name. Later sub steps start at once.
		if (this.subStepData.step.stepData.tutorialSubSteps.IndexOf (this) == 0) {
			Dialog dialog = InputController.instance.GetOpenDialog();
			if(dialog == null){
				this.StartSubStep ();
			}else{
				Invoke("InitSubStep",0.5f);
			}
		} else {
			this.StartSubStep ();
		}



	}

	public void RequirementEventFire(){
		EventManager.StopListening (subStepData.requirement, RequirementEventFire);
		PreferenceManager.getInstance ().SetTutorialRequirement (subStepData.requirement);
	}

	public void StartEventFire(){
		EventManager.StopListening (subStepData.startEventName, StartEventFire);
		subStepData.startEventName = TutorialManager.NO_DATA;
	}
	
	//check if the TutorialManager.instance.tutorialObject can be found and mach the object with Tutorial data
	private void CheckToStartSubStep ()
	{
		// With no target object, the sub step starts immediately, or when its start event fires.
		if (subStepData.subStepGameObject.Equals (TutorialManager.NO_DATA)) {
			if (subStepData.startEventName.Equals (TutorialManager.NO_DATA)) {
				InitSubStep();
			} else {
				EventManager.StartListening (subStepData.startEventName, InitSubStep);
			}
		} else {
			//finding text label by localized text
			if (subStepData.subStepGameObject.Contains("#")) {
				//has text
				string s1,s2,s3;
				// Parses the form prefix#...#child@label. For "btn#ok@Play", s1 becomes "ok@Play",
				// s2 "Play", s1 "ok", and s3 "ok", because IndexOf returns -1 when there is no
				// second '#'. For each label with text s2, its parent's child s3 becomes the
				// target. The loop stops at the first active one, otherwise the last match stays
				// set.
				s1 = subStepData.subStepGameObject.Substring(subStepData.subStepGameObject.IndexOf("#")+1);
				s2 = s1.Substring(s1.IndexOf("@")+1);
				s1 = s1.Substring(0,s1.IndexOf("@"));
				s3 = s1.Substring(s1.IndexOf("#")+1);
				
				UILabel[] labels = (UILabel[])FindObjectsOfType(typeof(UILabel));
				foreach (UILabel l in labels) {
					if(l.text.Equals(s2)){
						TutorialManager.instance.tutorialObject = l.transform.parent.Find(s3).gameObject;
						if(TutorialManager.instance.tutorialObject.activeInHierarchy){
							break;
						}
					}
				}
			} else if (subStepData.subStepGameObject.Contains ("&")) {
				//if there's & it's a script
				if (subStepData.subStepGameObject.Contains ("$")) {
					// For "x&DogAI$5", sub becomes "DogAI$5", birdId "5", and then sub becomes
					// "DogAI". The type is resolved by name with Type.GetType, and each found
					// component is cast to DogAI. The first one whose birdId matches and whose
					// PetLevelUpFood reports RequirementForLevelUp is picked.
					string sub = subStepData.subStepGameObject.Substring (subStepData.subStepGameObject.IndexOf ("&") + 1);
					string birdId = sub.Substring(sub.IndexOf("$")+1);
					sub = sub.Substring(0,sub.IndexOf("$"));
					Component[] comps = (Component[])FindObjectsOfType (System.Type.GetType (sub));
					foreach (Component c in comps) {
						if(((DogAI)c).dogData.birdId.Equals(birdId) && ((DogAI)c).GetComponent<PetLevelUpFood>().RequirementForLevelUp()){
							TutorialManager.instance.tutorialObject = c.gameObject;
							break;
						}
					}
				} else {
					//if there's no $ means there're some other scripts that can be found like this, shop has script itself
					//other has script when spawned it was added. also gift has.
					string sub = subStepData.subStepGameObject.Substring (subStepData.subStepGameObject.IndexOf ("&") + 1);
					Component[] comps = (Component[])FindObjectsOfType (System.Type.GetType (sub));
					foreach (Component c in comps) {
						// Skips the previous sub step's target, so consecutive sub steps that name
						// the same script type point at different instances.
						if(!c.gameObject.Equals(TutorialManager.instance.lastTutorialObject)){
							TutorialManager.instance.tutorialObject = c.gameObject;
							break;
						}
					}
				}


			} else if (subStepData.subStepGameObject.Contains ("/")) {
				string sub = subStepData.subStepGameObject;
				// Walks a slash path. For "Root/A/B", it calls GameObject.Find("Root"), then
				// FindChild("A") in the loop, then FindChild("B") after it.
				string subFirst = sub.Substring (0, sub.IndexOf ("/"));
				GameObject obj = GameObject.Find (subFirst);
				sub = sub.Substring (sub.IndexOf ("/") + 1);
				while (sub.Contains ("/")) {
					subFirst = sub.Substring (0, sub.IndexOf ("/"));
					obj = obj.transform.FindChild (subFirst).gameObject;
					sub = sub.Substring (sub.IndexOf ("/") + 1);
				}
				TutorialManager.instance.tutorialObject = obj.transform.FindChild (sub).gameObject;
			} else {
				TutorialManager.instance.tutorialObject = GameObject.Find (subStepData.subStepGameObject);
			}
			// The target must exist, be active in the hierarchy and, if it has an ItemController,
			// be confirmed. Otherwise the search repeats every 0.1 seconds.
			if (TutorialManager.instance.tutorialObject != null && TutorialManager.instance.tutorialObject.activeInHierarchy) {
				if (TutorialManager.instance.tutorialObject.GetComponent<ItemController> () == null || TutorialManager.instance.tutorialObject.GetComponent<ItemController> ().itemData.isConfirmed) {
					// we found the object, let the sub step begin
					if (subStepData.startEventName.Equals (TutorialManager.NO_DATA)) {
						InitSubStep();
					} else {
						EventManager.StartListening (subStepData.startEventName, InitSubStep);
					}
					
					return;
				}
			}
			//investigate it again after a while
			Invoke("CheckToStartSubStep", 0.1f);
			
		}
	}
	
	
	void Update ()
	{
		//check for step ended, if so end step

		if (subStepData.completeEventName.Equals (TutorialManager.NO_DATA)) {

			//if its started but the object disappised, continue
			if ( TutorialManager.instance != null && TutorialManager.instance.tutorialObject != null && !TutorialManager.instance.tutorialObject.activeInHierarchy) {
				CheckToEndSubStep ();
			} else if (Input.GetMouseButtonDown (0)) {
	
				//check for click
				if (TutorialManager.instance.tutorialObject != null && TutorialManager.instance.tutorialObject.layer != LayerMask.NameToLayer ("UI")) {
					// Only non-UI targets use physics raycasting; UI targets end through the
					// UIButton delegate added in PointOnObject. All hits are scanned, so a hit on
					// the target counts even when another collider is nearer.
					Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
					RaycastHit[] hits = Physics.RaycastAll (ray).OrderBy ((h) => h.distance).ToArray ();
					foreach (RaycastHit hit in hits) {
						if (hit.collider.gameObject.Equals (TutorialManager.instance.tutorialObject)) {
							CheckToEndSubStep ();
							break;
						}	
					}
				}
			}
		}
	}
	
	//when direct object clicked this becomes a listener for "completeGameObject"
	private void ButtonEndSubStepListener ()
	{
		//remove end listener
		
		if (TutorialManager.instance.tutorialObject.GetComponent<UIButton> () != null) {
			// Removing the delegate kept in endEvent stops later clicks on the same button from
			// reaching this sub step.
			TutorialManager.instance.tutorialObject.GetComponent<UIButton> ().onClick.Remove (endEvent);
		}
		
		CheckToEndSubStep ();
	}
	
	public void Init (object data)
	{
		this.subStepData = new TutorialSubStepData (data, this);
	}

	// if there's one start next sub step before the end of current one to prepare objects and data
	public void StartSubStep ()
	{
		//get next and previous substeps
		List<TutorialSubStep> subSteps = subStepData.step.stepData.tutorialSubSteps;
		TutorialSubStep nextSubStep = null;
		// The next and previous links come from this sub step's position in the step's sorted
		// list.
		if (subSteps.IndexOf (this) + 1 < subSteps.Count) {
			nextSubStep = subSteps [subSteps.IndexOf (this) + 1];
		}
		if (nextSubStep != null && !nextSubStep.subStepData.startEventName.Equals (TutorialManager.NO_DATA)) {
			// Listening to the next sub step's start event now means that event can fire while
			// this sub step is still running. StartEventFire then clears the next sub step's
			// startEventName, so the next sub step starts without waiting.
			EventManager.StartListening (nextSubStep.subStepData.startEventName, nextSubStep.StartEventFire);
		}
		
		this.subStepData.nextSubStep = nextSubStep;
		
		TutorialSubStep prevSubStep = null;
		if (subSteps.IndexOf (this) - 1 >= 0) {
			prevSubStep = subSteps [subSteps.IndexOf (this) - 1];
		}
		this.subStepData.prevSubStep = prevSubStep;
		
		// Remembers the current target, so a following '&' lookup without '$' chooses a different
		// instance.
		TutorialManager.instance.lastTutorialObject = TutorialManager.instance.tutorialObject;
		this.isStarted = true;
		//point an arrow, keep these code order
		GameScene.instance.tutorialBubbleScript.Init (subStepData);
				
		EventManager.StartListening (subStepData.completeEventName, CheckToEndSubStep);

		TutorialManager.instance.DisableAllTouches ();

		if (subStepData.subStepGameObject.Equals ("Start Button") || subStepData.subStepGameObject.Equals ("gene3") || subStepData.subStepGameObject.Equals ("gene4")) {
			// For these three targets, every BoxCollider under "Dogs Bottom Bg" is disabled,
			// including those on inactive objects.
			BoxCollider[] colliders = GameObject.Find ("Dogs Bottom Bg").GetComponentsInChildren<BoxCollider> (true);
			foreach (BoxCollider col in colliders) {
				col.enabled = false;
			}
		}

		if (subStepData.subStepGameObject.Equals ("type&Nest")) {
			// This target moves the camera to preset 1, and PointOnObject runs one second later.
			GameScene.instance.cameraIndex = 1;
			GameScene.instance.SetCameraPosition (GameScene.instance.cameraP [1], GameScene.instance.cameraR [1], null);
			Invoke ("PointOnObject", 1f);
		} else {
			PointOnObject ();
		}
	}

	private void PointOnObject(){
		if (!TutorialManager.NO_DATA.Equals (subStepData.subStepGameObject)) {
			EventManager.TriggerEvent (TutorialManager.POINT_ON_GAME_OBJECT_EVENT);
			// UI-layer targets with no complete event get a click delegate, and its reference is
			// kept in endEvent so it can be removed.
			if (subStepData.completeEventName.Equals (TutorialManager.NO_DATA) && TutorialManager.instance.tutorialObject.layer == LayerMask.NameToLayer ("UI")) {
				endEvent = new EventDelegate (ButtonEndSubStepListener);
				TutorialManager.instance.tutorialObject.GetComponent<UIButton> ().onClick.Add (endEvent);
			}
		}
	}

	//try to end sub step if suitable
	private void CheckToEndSubStep ()
	{
		// isStarted guards against repeated triggers from the complete event, per-frame Update
		// checks and button clicks. After EndSubStep clears it, further calls do nothing.
		if (this.isStarted) {

			EventManager.StopListening (subStepData.completeEventName, CheckToEndSubStep);

			GameScene.instance.tutorialBubbleScript.Close ();

			TutorialManager.instance.tutorialObject = null;
			TutorialManager.instance.tutorialArrow.SetActive (false);
			//if there's a reward, show it
			if (this.subStepData.rewardDatas != null) {
				// The card dialog shows all rewards, queued last, and only the first chest reward,
				// if any, also opens a chest. The step's rewardName is then recorded as received,
				// which makes TutorialStep.Start skip that step later.
				List<RewardData> chestRewards = RewardManager.GetInstance ().CreateTwoRewardsListByType (subStepData.rewardDatas, RewardManager.TYPE_CHEST);
				DialogManager.GetInstance ().ShowCardDialog (subStepData.rewardDatas, Dialog.MODE_TYPE_QUEUE_LAST, string.Empty);
				if (chestRewards.Count > 0) {
					ChestManager.DIALOG_MODE = Dialog.MODE_TYPE_QUEUE_LAST;
					ChestManager.GetInstance ().CreateAndShowReward ((ChestData)chestRewards [0].containerData);
				}
				PreferenceManager.getInstance ().SetTutorialRewardReceived (subStepData.step.stepData.rewardName);
			}
			
			this.EndSubStep ();
		}
	}
	
	
	//end the sub step
	private void EndSubStep ()
	{

		if (this.isStarted) {
			this.isStarted = false;
		}
		
	}
	
	private void FireEndSubStepEvent()
	{
		// Raises the event that TutorialStep.SubStepEnded listens for in order to move to the next
		// sub step.
		EventManager.TriggerEvent (TutorialManager.SUB_STEP_END_EVENT);
	}
}
