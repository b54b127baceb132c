/*
 * Handles a dog toggle in the breed tab and keeps the breed selection to two dogs at most.
 */
using UnityEngine;

using data;
using manager;
using util;

public class QuestBreedItem : MonoBehaviour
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
        // A true toggle value is handled as the unselected state: it removes the dog, and a
        // refused add sets the toggle back to true. An accepted add switches the quest dialog to
        // breed mode before the dog is registered.
        if (this.gameObject.GetComponent<UIToggle>().value)
        {
            QuestsBreedManager.GetInstance().RemoveBreedSelectedDogs(dogData);
        }
        else
        {
            if (QuestsBreedManager.GetInstance().breedSelectedDogs.Count < 2)
            {

                GameScene.instance.questStoryDialog.CurrentMode = QuestStoryDialog.QuestMode.breed;

                QuestsBreedManager.GetInstance().AddToBreedSelectedDogs(dogData, this.GetComponent<QuestStoryItem>());
            }
            else
            {
                this.gameObject.GetComponent<UIToggle>().value = true;
                Util.ShowToastMassage(StringsConstants.FULL, Color.white, UtilConstants.TOAST_TIME);

            }
        }

    }
}
