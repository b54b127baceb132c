/*
 * Base class for dog AI actions that can nest: an action may hold a parent (globalAction) and a
 * child (subAction), and Update, OnDisable, ClipEndEvent and interruption calls are passed down to
 * the child. InitAction clears the ended flag, clears the dog's first-action flag for its layer
 * and starts the action. Completion runs through ActionComplete, which first interrupts an
 * unfinished child. ActionCompleteDefault then resets state, detaches parent and child and passes
 * control on: to the stored interrupt callback, to the parent's SubActionEnded, to the dog to
 * start a new action on the same layer, or, when stopping, to the old child's completion.
 */
using System;
using UnityEngine;

public abstract class GlobalAction : IAction
{
    public GlobalAction(DogAI dogAI, GameScene scene, String name, int layer)
	{
        gameScene = scene;
        actionName = name;
        dog = dogAI;
        layerIndex = layer;
    }

    public GameScene gameScene { get; set; }

    public DogAI dog { get; set; }

    public String actionName { get; set; }

    /// <summary>
    /// //the layer we hold this action on
    /// </summary>
    public int layerIndex { get; set; }

    /// <summary>
    /// //the callback to run once the action is interrupted
    /// </summary>
    public Action onInterrupt { get; set; }

    /// <summary>
    /// //sometimes actions have super action
    /// </summary>
    public GlobalAction globalAction { get; set; }

    /// <summary>
    /// //sometimes actions have sub action
    /// </summary>
    public GlobalAction subAction { get; set; }

    public bool isSoundPlaying { get; set; }

    public bool actionStarted { get; set; }
    public bool actionEnded { get; set; }

    public virtual bool CanDo(ActionParameters actionParameters = null)
    {
        return true;
    }

    //the first settings for action
    public virtual void InitAction(ActionParameters paramsForIniting)
    {
        actionEnded = false;
        // The per-layer flag is cleared by the first action initialised on that layer; StartAction
        // runs either way.
        if (dog.isFirstAction[layerIndex])
        {
            dog.isFirstAction[layerIndex] = false;
        }
        StartAction();
    }

    public virtual bool HasStartPosition()
    {
        return false;
    }

    public virtual bool HasStartRotation()
    {
        return false;
    }

    public virtual Vector3 GetStartPosition()
    {
        //get any random position
        return util.Util.GetRandomPosition(dog.agent.areaMask);
    }

    public virtual Quaternion GetStartRotation()
    {
        //get any random rotation
        return dog.GetRandomRotation();
    }

    public virtual void NavmeshWaitComplete()
    {
    }

    public virtual void SetToCurrent()
    {
        actionEnded = false;
        actionStarted = true;
    }

    public virtual void StartAction()
    {
        actionStarted = true;
    }

    public virtual void StartActionAnim()
    {
        if (globalAction != null)
        {
            globalAction.SubActionStarted(this);
        }
    }

    public virtual void SubActionStarted(GlobalAction subAction)
    {

    }

    public virtual void AnimStarted()
    {
        dog.StartActions();
    }

    public virtual void AIEnabledSetPosAndRotation()
    {
        dog.InitDefaultPosition();
        dog.InitDefaultRotation();
    }

    public virtual bool CanInterrupt(Interruption interruption)
    {
        return true;
    }

    //the function to do in interrupt action
    public virtual void Interrupt(Action interruption)
    {
        // The callback is stored first, so when completion finally runs, ActionCompleteDefault
        // calls it instead of notifying the parent or starting a new action.
        onInterrupt = interruption;
        // An unfinished child is interrupted first, and this action starts its own interruption
        // only from the child's callback, so the chain unwinds from the innermost action outward.
        if (subAction != null && !subAction.actionEnded)
        {
            subAction.Interrupt(() =>
            {
                StartInterruption();
            });
        }
        else
        {
            StartInterruption();
        }
    }

    public virtual void StartInterruption()
    {
        ActionComplete();
    }

    public virtual void CancelInterruption()
    {
        onInterrupt = null;
        if (subAction != null)
        {
            subAction.CancelInterruption();
        }

    }

    public virtual void Update()
    {
        if (subAction != null)
        {
            subAction.Update();
        }
    }

    public virtual void SubActionEnded(GlobalAction subAction, bool actionDone = true)
    {
        ActionComplete();
    }

    public virtual bool EndActionOnDisable()
    {
        return true;
    }

    public virtual void OnDisable()
    {
        if (subAction != null)
        {
            subAction.OnDisable();
        }
    }

    //sometimes during action clip there should be some custom actions
    public virtual void ClipEndEvent()
    {
        // Clip-end events go to the innermost unfinished action; this action handles the clip
        // itself only when it has no such child.
        if (subAction != null && !subAction.actionEnded)
        {
            subAction.ClipEndEvent();
        }
        else
        {
            ClipEnded();
        }
    }

    public virtual void InteractablePointIsBusy()
    {
        if (subAction != null)
        {
            subAction.InteractablePointIsBusy();
        }
    }

    public virtual void ClipEnded()
    {
        if (onInterrupt != null)
        {
            return;
        }
    }

    protected virtual void ActionCompleteReset()
    {
    }

    public virtual void ActionComplete(bool stopAction = false, bool actionDone = true)
    {
	    // If stopAction is false and the child is unfinished, the child is interrupted and this
	    // action completes from its callback. If stopAction is true, completion runs at once and
	    // the child is completed afterwards inside ActionCompleteDefault.
	    if (!stopAction && subAction != null && !subAction.actionEnded)
	    {
		    subAction.Interrupt(() =>
		    {
			    ActionCompleteDefault(stopAction, actionDone);
		    });
	    }
	    else
	    {
		    ActionCompleteDefault(stopAction, actionDone);
	    }
    }

    protected bool ActionCompleteDefault(bool stopAction, bool actionDone = false)
    {
        actionStarted = false;
        actionEnded = true;
        ActionCompleteReset();
        if (isSoundPlaying && dog.dogSound != null)
        {
            dog.dogSound.StopSound();
            isSoundPlaying = false;
        }

        // Parent and child are copied and cleared before any callback runs, so code started from a
        // callback finds this action already detached.
        GlobalAction tempSubAction = subAction;
        GlobalAction tempGlobalAction = globalAction;
        subAction = null;
        globalAction = null;
        if (stopAction)
        {
            if (tempSubAction != null)
            {
                tempSubAction.ActionComplete(stopAction);
            }
        }
        else if (onInterrupt != null)
        {
            // The callback is cleared before it is invoked, so a completion or interruption
            // triggered during it cannot invoke it a second time.
            Action tempOnInterrupt = onInterrupt;
            onInterrupt = null;
            tempOnInterrupt();
        }
        else if (tempGlobalAction != null)
        {
            tempGlobalAction.SubActionEnded(this, actionDone);
        }
        else
        {
            ActionCompleteDefaultEnd();
        }
        return true;
    }

    protected virtual void ActionCompleteDefaultEnd()
    {
        dog.StartNewAction(layerIndex);
    }
}
