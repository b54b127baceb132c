/*
 * Runs one tutorial step as an ordered sequence of sub steps built from a parsed dictionary. Init
 * builds the step data, which creates one inactive TutorialSubStep child per entry, and then sorts
 * those sub steps by id. Start activates the current sub step and listens for SUB_STEP_END_EVENT.
 * Each end event deactivates the current sub step and activates the next one. After the last sub
 * step, StepEnded re-enables touches and raises STEP_END_EVENT. A step whose reward is already
 * recorded as received ends at Start without showing any sub step.
 */
using UnityEngine;
using System.Collections.Generic;
using util;
using manager;
using System;

public class TutorialStep : MonoBehaviour, IComparable<TutorialStep>
{
	
	public class TutorialStepData : IComparable<TutorialStepData>
	{
		public int id;
		public string type;
		public string name;
		public string rewardName;
		public string requirement;
		public List<TutorialSubStep> tutorialSubSteps = new List<TutorialSubStep> ();
		public TutorialStep step;
		
		public TutorialStepData (object data, TutorialStep owner)
		{
			this.step = owner;
			Dictionary<string, object> dictionary = data as Dictionary<string, object>;
			id = Util.OptInt (dictionary, "step_id", 0);
			type = Util.OptString (dictionary, "step_type");
			name = Util.OptString (dictionary, "step_name");
			rewardName = Util.OptString (dictionary, "reward_name");
			requirement = Util.OptString (dictionary,"step_requirement");

			// The indexer throws KeyNotFoundException when "substeps" is absent, and the foreach
			// throws when the value is not a list.
			List<object> subSteps = dictionary ["substeps"] as List<object>;
			foreach (object subStep in subSteps) {
				TutorialSubStep t = GetTutorialSubStep(subStep);
				tutorialSubSteps.Add (t);

				if(!t.subStepData.requirement.Equals(TutorialManager.NO_DATA)){
					EventManager.StartListening(t.subStepData.requirement,t.RequirementEventFire);
				}
			}
		}

		private TutorialSubStep GetTutorialSubStep(object data){
			TutorialSubStep t =  new GameObject("TutorialSubStep", typeof(TutorialSubStep)).GetComponent<TutorialSubStep>();
			t.Init (data);
			t.transform.parent = this.step.transform;
			t.subStepData.step = this.step;
			// The sub step stays inactive until the step reaches it, so its Start, which begins
			// its requirement and target checks, is deferred until then.
			t.gameObject.SetActive (false);
			return t;
		}
		
		public int CompareTo (TutorialStepData comparePart)
		{
			// Orders by ascending id: for ids 3 and 7, calling CompareTo on 3 with 7 returns -1.
			if (comparePart.id > this.id) {
				return -1;
			} else if (comparePart.id < this.id) {
				return 1;
			} else {
				return 0;
			}
		}
		
	}
	
	private int stepIndex;
	public int currentSubStepIndex;
	private TutorialSubStep currentTutorialSubStep;
	public TutorialStepData stepData;

	/// <summary>
	/// Records the step requirement as met, then unsubscribes itself so the record happens once.
	/// </summary>
	public void SetTutotialRequirementCompleted(){
		PreferenceManager.getInstance ().SetTutorialRequirement (stepData.requirement);
		EventManager.StopListening (stepData.requirement, SetTutotialRequirementCompleted);
	}

	public int CompareTo (TutorialStep comparePart)
	{
		return this.stepData.CompareTo (comparePart.stepData);
	}
	
	void Start ()
	{
		if (!stepData.rewardName.Equals (TutorialManager.NO_DATA) && PreferenceManager.getInstance ().IsTutorialRewardReceived (stepData.rewardName)) {
			StepEnded ();
		} else {
			//listen to sub steps
			stepData.tutorialSubSteps [currentSubStepIndex].gameObject.SetActive(true);
			EventManager.StartListening (TutorialManager.SUB_STEP_END_EVENT, SubStepEnded);
		}
		
		if (!stepData.requirement.Equals (TutorialManager.NO_DATA)) {
			Debug.Log("start listening growing = "+stepData.name + " requirement name = " + stepData.requirement);
			EventManager.StartListening(stepData.requirement,SetTutotialRequirementCompleted);
		}
	}
	
	void Update ()
	{
		
	}
	
	public void Init (object data)
	{
		this.currentSubStepIndex = 0;
		this.stepData = new TutorialStepData (data, this);
		// Sorting relies on TutorialSubStep.CompareTo, so sub steps run in ascending substep_id
		// order whatever order the input used.
		stepData.tutorialSubSteps.Sort ();
	}
	
	/**
	 * if there's a next sub step start it else call step end.
	 */
	private void SubStepEnded ()
	{ 
		// Logs with the manager's current step index and step entry, not with this step's own
		// fields.
		AnalyticsManager.instance.LogTutorialStep (TutorialManager.instance.currentStepIndex, TutorialManager.instance.tutorialSteps [TutorialManager.instance.currentStepIndex]);

		this.stepData.tutorialSubSteps [currentSubStepIndex].gameObject.SetActive(false);

		// With three sub steps, indexes 0 and 1 advance to the next one, and the end of index 2
		// ends the step.
		if (this.currentSubStepIndex < this.stepData.tutorialSubSteps.Count - 1) {
			this.currentSubStepIndex++;
			//start new sub step
			this.stepData.tutorialSubSteps [currentSubStepIndex].gameObject.SetActive(true);
		} else {
			this.StepEnded ();
		}
	}
	
	private void StepEnded ()
	{

		TutorialManager.instance.EnableAllTouches ();

		EventManager.StopListening (TutorialManager.SUB_STEP_END_EVENT, SubStepEnded);
		EventManager.TriggerEvent (TutorialManager.STEP_END_EVENT);
		//close shop window
		if (GameScene.instance.ShopDialogScript.IsOpen) {
			GameScene.instance.ShopDialogScript.Hide ();
		}
		
	}
}
