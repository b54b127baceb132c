/*
 * Base for actions that drive a dog animation, adding a desirability value and completion settings
 * on top of GlobalAction. The constructor reads defaults from the dog's JSON, then applies
 * overrides from the current JSON entry keyed by the action name. InitAction can replace the
 * completion bounds for one run. Update counts curTime down and fires timerComplete once.
 * ActionCompleteReset clears the per-run counters and the override flag.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public abstract class AnimAction : GlobalAction, IAction, IAnimAction
{

	public enum ActionCompleteType
	{
		Timer,
		Loop,
		Custom,
		Clip
	}


	/// <summary>
	/// Loop and Timer come from "complete_type"; any other string maps to Custom, and this
	/// constructor never picks Clip.
	/// </summary>
	public ActionCompleteType actionCompleteType;
	public bool overrideMinMaxValues;
	public float overrideMinValue;
	public float overrideMaxValue;



	#region 动画一般字段
	public bool isFocusActive;
	public bool isTailActive;
	public float tailMinValue;
	public bool isHeadActive;
	#endregion

	#region Timer型动画
	public int randomLoopCount;
	/// <summary>
	/// Counts the clips finished so far in the current run; subclasses compare it with
	/// randomLoopCount.
	/// </summary>
	public int curLoopCount;

	#endregion

	#region Loop型动画
	public bool inTransition, // 是否处于转场动画中
		isDefaultAction;
	#endregion

	public float stepPositive, // 随每次没做action的值
        completeMinValue = 2, //动画播放结束等待时间最小值
        completeMaxValue = 4, //动画播放结束等待时间最大值
        curTime;
	public System.Action timerComplete; // Timer型动画的结束回调

	public AnimAction (DogAI dogAI, GameScene scene, string name, int layer, IDictionary dogJson,IDictionary dogCurJson) : base(dogAI,scene,name,layer)
	{

		stepPositive = util.Util.OptFloat (dogJson, "step_positive");
		isFocusActive = util.Util.OptBool (dogJson, "focus", false);
		isTailActive = util.Util.OptBool (dogJson, "tail_move", false);
		tailMinValue = util.Util.OptFloat (dogJson, "tail_min_value");
		isHeadActive = util.Util.OptBool (dogJson, "head_layer", false);

		string type = util.Util.OptString (dogJson, "complete_type");
        if (type.Equals("loop"))
        {
            this.actionCompleteType = ActionCompleteType.Loop;
        }
        else if (type.Equals("timer"))
        {
            this.actionCompleteType = ActionCompleteType.Timer;
        }
        else
        {
            this.actionCompleteType = ActionCompleteType.Custom;
        }
			
		// The defaults of 2 and 4 stay unless the key is present.
		if (dogJson.Contains ("complete_min_value")) {
			this.completeMinValue = util.Util.OptFloat(dogJson, "complete_min_value");
		}
		if (dogJson.Contains ("complete_max_value")) {
			this.completeMaxValue = util.Util.OptFloat(dogJson, "complete_max_value");
		}
		this.isDefaultAction = util.Util.OptBool(dogJson, "isDefault", false);

		// Only the entry whose key equals actionName is applied, and only the keys it contains
		// replace the values read above.
		if (dogCurJson != null)
		{
			IDictionaryEnumerator etr = dogCurJson.GetEnumerator ();
			while(etr.MoveNext())
			{
				string sth = etr.Key.ToString();
				if (actionName.Equals(sth))
				{
					IDictionary dictE = (IDictionary)etr.Value;
					if (dictE.Contains("step_positive"))
					{
						stepPositive = util.Util.OptFloat (dictE, "step_positive");
					}
					if (dictE.Contains("complete_min_value"))
					{
						completeMinValue = util.Util.OptFloat (dictE, "complete_min_value");
					}
					if (dictE.Contains("complete_max_value"))
					{
						completeMaxValue = util.Util.OptFloat (dictE, "complete_max_value");
					}
				}
			}
		}


	}

	#region IAnimAction Impl

	public ActionCategory parentAction { get; set; }
	public float value { get; set; }

    public override void InitAction(ActionParameters paramsForIniting) {
        if (paramsForIniting != null) {

            Dictionary<ActionParametersKeys, object> dict = paramsForIniting.GetParameters();
            // Overrides take effect only when both bounds are present and boxed as float or int;
            // otherwise the JSON bounds stay in use.
            if (dict.ContainsKey(ActionParametersKeys.minCompleteValue) && dict.ContainsKey(ActionParametersKeys.maxCompleteValue)) {
                object value = dict[ActionParametersKeys.minCompleteValue];
                if (value is float || value is int) {
                    this.overrideMinValue = Convert.ToSingle(value);
                    value = dict[ActionParametersKeys.maxCompleteValue];
                    if (value is float || value is int) {
                        this.overrideMaxValue = Convert.ToSingle(value);

                        this.overrideMinMaxValues = true;
                    }
                }
            }
        }
        base.InitAction(paramsForIniting);
    }

    /// <summary>
    /// While started, the value is pinned at 1; while idle it grows by stepPositive on each call,
    /// so an action left undone becomes steadily more attractive.
    /// </summary>
    public virtual void UpdateValue() {
        if (actionStarted) {
            this.value = 1;
        } else {
            this.value += stepPositive;
        }
    }

    public override void Update()
	{	
		base.Update ();
		if (curTime > 0) {
			curTime -= Time.deltaTime;
			if (curTime <= 0) {
				if (timerComplete != null) {
					// The callback is cleared before it runs, so it can set a new timer and
					// callback without that one being wiped.
					System.Action temp = timerComplete;
					timerComplete = null;
					temp();
				}
			}
		}
	}

	#endregion

	protected override void ActionCompleteReset ()
	{
		base.ActionCompleteReset ();
		randomLoopCount = 0;
		curLoopCount = 0;
		curTime = 0;
		// Overrides last for one run only; the next InitAction must supply them again.
		overrideMinMaxValues = false;

	}
}
