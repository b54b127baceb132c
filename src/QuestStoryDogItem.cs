/*
 * Handles a dog toggle in the story quest tab, filling or clearing the requirement slots of the
 * current story quest.
 */
using UnityEngine;
using data;
using manager;
using util;

public class QuestStoryDogItem : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnItemChange(BirdData dogData)
    {
        int index = -1;

        // As in the breed tab, a true toggle value is the unselected state: the dog's slot is
        // found and cleared.
        if (this.gameObject.GetComponent<UIToggle>().value)
        {
            QuestStorySelectedItem item = GameScene.instance.questStoryDialog.GetStorySelectedItemByDogData(dogData);
            index = item.indexRequirment;
            item.ClearStoryQuestItem();
        }
        else
        {

            // The selection is full once it has as many dogs as the current quest has input
            // requirements. CheckDogForQuest returns the requirement index the dog can fill, or -1
            // when none fits. A refused dog has its toggle reset to true and a toast is shown.
            if (QuestsManager.GetInstance().storySelectedDogs.Count < QuestsManager.GetInstance().userStoryQuests[QuestsManager.GetInstance().currentStoryQuestIndex].questInputRequirments.Count)
            {
                index = GameScene.instance.questStoryDialog.CheckDogForQuest(dogData);

                if (index != -1)
                {
                    GameScene.instance.questStoryDialog.AddToSelectedDogs(index, dogData, this.GetComponent<QuestStoryItem>());
                }
                else
                {
                    this.gameObject.GetComponent<UIToggle>().value = true;
                    Util.ShowToastMassage(StringsConstants.HIGH_LEVEL_REUIRED, Color.white, UtilConstants.TOAST_TIME);
                }

            }
            else
            {
                this.gameObject.GetComponent<UIToggle>().value = true;
                Util.ShowToastMassage(StringsConstants.FULL, Color.white, UtilConstants.TOAST_TIME);

            }

            // The success percent is recalculated after every add attempt, but not after a
            // removal.
            GameScene.instance.questStoryDialog.SetSuccessProcent();
        }
    }
}
