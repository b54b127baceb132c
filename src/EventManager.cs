/*
 * Routes named events to listeners through one UnityEvent per event name. The UnityEvents are held
 * by a single EventManager component, which the instance getter creates on its own GameObject the
 * first time it is needed. Listeners register with StartListening and are invoked in TriggerEvent,
 * which first reports the name to TutorialManager when the tutorial is waiting on it.
 */
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine;
using manager;

public class EventManager : MonoBehaviour
{


    private Dictionary<string, UnityEvent> eventDictionary;

    private static EventManager eventManager;

    public EventManager() { }

    public static EventManager instance
    {
        get
        {
            // Unity's bool check also treats a destroyed manager as missing, so a fresh one is
            // built after scene teardown.
            if (!eventManager)
            {
                eventManager = new GameObject("EventManager", typeof(EventManager)).GetComponent<EventManager>();

                eventManager.Init();
            }

            return eventManager;
        }
    }

    void Init()
    {
        if (eventDictionary == null)
        {
            eventDictionary = new Dictionary<string, UnityEvent>();
        }
    }

    public static void StartListening(string eventName, UnityAction listener)
    {
        UnityEvent thisEvent = null;
        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.AddListener(listener);
        }
        else
        {
            thisEvent = new UnityEvent();

            thisEvent.AddListener(listener);
            instance.eventDictionary.Add(eventName, thisEvent);
        }
    }

    public static void StopListening(string eventName, UnityAction listener)
    {
        // Returns without touching instance, so removing a listener never creates a new manager.
        if (eventManager == null)
            return;
        UnityEvent thisEvent = null;
        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.RemoveListener(listener);
        }
    }

    public static void TriggerEvent(string eventName)
    {
        // Tutorial progress is recorded even when no listener is registered for the name.
        if (TutorialManager.instance != null && TutorialManager.instance.requirements.Contains(eventName))
        {
            TutorialManager.instance.RequirementSatisfied(eventName);
        }
        UnityEvent thisEvent = null;
        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.Invoke();
        }
    }

    public static void ClearAllEvents()
    {
        instance.eventDictionary.Clear();
    }
}
