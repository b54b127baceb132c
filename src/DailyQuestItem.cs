/*
 * Handles a toggle change on a dog entry in the daily quest selection. Releasing a dog clears its
 * selected slot. Picking a dog places it in a matching requirement slot through the quest story
 * dialog, or rejects it with a toast and resets the toggle.
 */
using System;
using data;
using manager;
using UnityEngine;
using Random = UnityEngine.Random;

public class DailyQuestItem : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }

    public void OnItemChange(BirdData dogData)
    {
        int index = -1;

        QuestStorySelectedItem item;
        // Going by the branches, a true toggle value means the dog was just released.
        if (GetComponent<UIToggle>().value)
        {
            item = GameScene.instance.questStoryDialog.GetDailySelectedItemByDogData(dogData);
            index = item.indexRequirment;

            item.ClearDailyQuestItem();
        }
        else
        {
            // Example: with two requirements and two dogs already chosen, 2 < 2 fails and the FULL
            // toast shows.
            if (QuestsManager.GetInstance().dailySelectedDogs.Count <
                QuestsManager.GetInstance().GetDailyQuestData().questInputRequirments.Count)
            {
                index = GameScene.instance.questStoryDialog.CheckDogForDailyQuest(dogData);

                if (index != -1)
                {
                    GameScene.instance.questStoryDialog.AddToDailySelectedDogs(index, dogData,
                        GetComponent<QuestStoryItem>());
                }
                else
                {
                    GetComponent<UIToggle>().value = true;
                    util.Util.ShowToastMassage(StringsConstants.HIGH_LEVEL_REUIRED, Color.white,
                        util.UtilConstants.TOAST_TIME);
                }
            }
            else
            {
                GetComponent<UIToggle>().value = true;
                util.Util.ShowToastMassage(StringsConstants.FULL, Color.white, util.UtilConstants.TOAST_TIME);
            }

            GameScene.instance.questStoryDialog.SetDailySuccessProcent();
        }
    }
}
