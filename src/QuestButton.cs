/*
 * Drives the quest button badge: once a second it checks the story, daily and breed quests and
 * shows one of three views. A finished quest shows the done view. Otherwise the shortest running
 * timer is shown. With nothing running, the new view is shown and the to-do label is punched. The
 * component is a scene singleton reached through instance.
 */
using System.Collections.Generic;
using UnityEngine;
using util;

public class QuestButton : MonoBehaviour
{
    public static QuestButton instance = null;

    private float currentTimer = 0f;
    private readonly string BUTTON_STORY = "story";
    private readonly string BUTTON_DAILY = "daily";
    private readonly string BUTTON_BREED = "breed";

    private int TIMER = 1;

    public UILabel questTimer;

    public GameObject questTimerView;
    public GameObject questDoneView;
    public GameObject questNewView;
    public GameObject questClockView;

    void Start()
    {

    }

    void Update()
    {
        // The counter is reset to zero rather than reduced by one, so each refresh comes at least
        // one second after the last.
        currentTimer += Time.deltaTime;
        if (currentTimer >= TIMER)
        {
            currentTimer = 0;
            CheckStateTimerComplete();
        }
    }

    void Awake()
    {
        // Only the first component registers; a later one removes itself, the component and not
        // its GameObject. ClearInstance lets a new one register.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
        }
    }

    public static void ClearInstance()
    {
        instance = null;
    }

    private void CheckStateTimerComplete()
    {
        SetQuestTimer();
    }

    public void SetQuestTimer()
    {
        long storyQuestTime = 0;
        bool isQuestDone = false;

        if (manager.QuestsManager.GetInstance().GetStoryQuestData() != null)
        {
            storyQuestTime = manager.QuestsManager.GetInstance().GetStoryQuestData().TimeRemaining;

            // A quest counts as done only when it has started and its time is zero; an unstarted
            // quest with zero time is simply left out.
            if (manager.QuestsManager.GetInstance().GetStoryQuestData().isQuestStarted && storyQuestTime == 0)
            {
                isQuestDone = true;
            }
        }

        long dailyQuestTime = 0;
        if (manager.QuestsManager.GetInstance().GetDailyQuestData() != null)
        {
            dailyQuestTime = manager.QuestsManager.GetInstance().GetDailyQuestData().TimeRemaining;

            if (manager.QuestsManager.GetInstance().GetDailyQuestData().isQuestStarted && dailyQuestTime == 0)
            {
                isQuestDone = true;
            }
        }

        long breedQuestTime = 0;
        if (manager.QuestsBreedManager.GetInstance().nest != null && manager.QuestsBreedManager.GetInstance().nest.firstDogData != null)
        {
            breedQuestTime = manager.QuestsBreedManager.GetInstance().nest.firstDogData.breedTime;

            // For breeding, a first dog in the nest with breed time zero counts as done, with no
            // started check.
            if (manager.QuestsBreedManager.GetInstance().nest.firstDogData.breedTime == 0)
            {
                isQuestDone = true;
            }
        }

        // Done takes priority over any running timer.
        if (!isQuestDone)
        {
            // Zero times are left out, so only running timers compete.
            var dic = new Dictionary<string, long>();
            HideQuestDoneView();
                     
            if (storyQuestTime != 0)
            {
                dic.Add(BUTTON_STORY, storyQuestTime);
            }
            if (dailyQuestTime != 0)
            {
                dic.Add(BUTTON_DAILY, dailyQuestTime);
            }
            if (breedQuestTime != 0)
            {
                dic.Add(BUTTON_BREED, breedQuestTime);
            }

            if(dic.Count > 0)
            {
                long value = -1;
                string key = string.Empty;

                // -1 marks that no value is taken yet, and the smallest time wins, e.g. story 300
                // and breed 120 give 120.
                foreach (var e in dic)
                {
                    if (e.Value < value || value == -1)
                    {
                        value = e.Value;
                        key = e.Key;
                    }
                }

                ShowQuestTimer();
                HideQuestNewView();

                questTimer.text = Util.convertTimeInSecondsToString(value);
            }
            else
            {
                questTimer.text = string.Empty;
                HideQuestTimer();
                ShowQuestNewView();
            }
        }
        else
        {
            HideQuestTimer();
            HideQuestNewView();
            ShowQuestDoneView();
        }
    }

    public void ShowQuestTimer()
    {
        questTimerView.SetActive(true);
    }

    public void HideQuestTimer()
    {
        questTimerView.SetActive(false);
    }

    public void ShowQuestDoneView()
    {
        questDoneView.SetActive(true);
    }

    public void HideQuestDoneView()
    {
        questDoneView.SetActive(false);
    }

    public void ShowQuestNewView()
    {
        questNewView.SetActive(true);
        // Runs every second while nothing is running, so the punch animation repeats each time.
        if(GameScene.instance.questToDoLabel != null)
        {
            Util.PunchScaleGO(GameScene.instance.questToDoLabel.gameObject);
        }
    }

    public void HideQuestNewView()
    {
        questNewView.SetActive(false);
    }
}
