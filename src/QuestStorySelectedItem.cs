/*
 * Slot in the quest selection panel that shows one of three exclusive views: an empty requirement
 * card, an empty breed card, or a full card for the chosen dog. ResetViews hides all three before
 * each Init method activates one. The remove button deselects the dog in the quest dialog, then
 * clears the slot according to the dialog's current mode. Requirement markers come in green and
 * red pairs, where showing one colour hides the other.
 */
using System;
using UnityEngine;

using manager;

public class QuestStorySelectedItem : MonoBehaviour
{
    /// <summary>
    /// True only while a dog fills the slot. InitFullView sets it; InitDefaultView,
    /// InitBreedEmptyView and both clear methods reset it.
    /// </summary>
    public bool isSelected
    {
        get;
        set;
    }
    public GameObject EmptyContainer;
    public GameObject EmptyBreedContainer;
    public GameObject FullContainer;

    public UISprite emptyGeneImage;
    public UISprite emptyBreedGeneImage;
    public UISprite fullGeneImage;
    public UISprite fullContainerBg;

    public data.BirdData dogData;

    public UILabel emptyContainerLevel;
    public UILabel emptyContainerLevelNum;
    public UILabel emptySpecieLabel;
    public UILabel fullSpecieLabel;
    public UILabel emptyLevel;
    public UILabel emptyBreedLabel;
    public UILabel emptyDesc;
    public UILabel emptyBreedDesc;
    public UILabel fullContainerLevelValue;
    public UILabel fullContainerLevel;
    public UILabel title;

    public UITexture dogTexture;
    public UIButton removeBtn;

    public UIGrid starGrid;
    public GameObject starPrefab;

    public UIGrid starEmptyGrid;
    public GameObject starEmptyPrefab;

    /// <summary>
    /// Raised by InitImageLoad and consumed by the next Update, which issues the image request
    /// once.
    /// </summary>
    bool downloadImage;
    string downloadImageUrl;

    /// <summary>
    /// Index into the quest's questInputRequirments list that this slot stands for. InitDefaultView
    /// stores it, and the clear methods reuse it.
    /// </summary>
    public int indexRequirment;

    public QuestStoryItem questStoryItem;

    public GameObject requirementsContainer;
    public GameObject requirementLevelGreen;
    public GameObject requirementLevelRed;
    public GameObject requirementDogGreen;
    public GameObject requirementDogRed;
    public GameObject requirementStarGreen;
    public GameObject requirementStarRed;
    public UILabel requirementLevelTextGreen;
    public UILabel requirementLevelTextRed;

    public static readonly string CARD_COMMON = "card_common";
    public static readonly string CARD_UNCOMMON = "card_uncommon";
    public static readonly string CARD_RARE = "card_rare";
    public static readonly string CARD_EPIC = "card_epic";
    public static readonly string CARD_LEGENDARY = "card_legendary";


    void Start()
    {
        // DeselectDogItemByData runs first in every mode. Story and daily modes then rebuild the
        // empty requirement view and free the slot in QuestsManager. Breed mode only hands the dog
        // to QuestsBreedManager, and any other mode does nothing more.
        EventDelegate.Add(removeBtn.onClick, delegate ()
            {
                GameScene.instance.questStoryDialog.DeselectDogItemByData(dogData);
                if (GameScene.instance.questStoryDialog.CurrentMode == QuestStoryDialog.QuestMode.story_quest)
                {
                    ClearStoryQuestItem();
                }
                else if (GameScene.instance.questStoryDialog.CurrentMode == QuestStoryDialog.QuestMode.breed)
                {
                    QuestsBreedManager.GetInstance().RemoveBreedSelectedDogs(dogData);
                }
                else if (GameScene.instance.questStoryDialog.CurrentMode == QuestStoryDialog.QuestMode.daily_story_quest)
                {
                    ClearDailyQuestItem();
                }

            });
    }

    public void ShowRequirementsContainer()
    {
        requirementsContainer.SetActive(true);
    }

    public void HideRequirementsContainer()
    {
        requirementsContainer.SetActive(false);
    }

    public void ShowRequirementLevelGreen()
    {
        // Hiding the red marker first keeps at most one of the level pair visible. The dog and
        // star pairs below follow the same rule.
        HideRequirementLevelRed();
        requirementLevelGreen.SetActive(true);
    }

    public void HideRequirementLevelGreen()
    {
        requirementLevelGreen.SetActive(false);
    }

    public void ShowRequirementLevelRed()
    {
        HideRequirementLevelGreen();
        requirementLevelRed.SetActive(true);
    }

    public void HideRequirementLevelRed()
    {
        requirementLevelRed.SetActive(false);
    }

    public void ShowRequirementDogGreen()
    {
        HideRequirementDogRed();
        requirementDogGreen.SetActive(true);
    }

    public void HideRequirementDogGreen()
    {
        requirementDogGreen.SetActive(false);
    }

    public void ShowRequirementDogRed()
    {
        HideRequirementDogGreen();
        requirementDogRed.SetActive(true);
    }

    public void HideRequirementDogRed()
    {
        requirementDogRed.SetActive(false);
    }

    public void ShowRequirementStarGreen()
    {
        HideRequirementStarRed();
        requirementStarGreen.SetActive(true);
    }

    public void HideRequirementStarGreen()
    {
        requirementStarGreen.SetActive(false);
    }

    public void ShowRequirementStarRed()
    {
        HideRequirementStarGreen();
        requirementStarRed.SetActive(true);
    }

    public void HideRequirementStarRed()
    {
        requirementStarRed.SetActive(false);
    }

    public void ClearStoryQuestItem()
    {
        // ClearCurrentSlot receives the dog still held in dogData, since this method does not
        // reset it, along with the same indexRequirment used for the view.
        InitDefaultView(QuestsManager.GetInstance().GetStoryQuestData(), indexRequirment);
        QuestsManager.GetInstance().ClearCurrentSlot(dogData, indexRequirment);
        isSelected = false;
    }

    public void ClearDailyQuestItem()
    {
        // Same steps as the story version, but against the daily quest data and its slot.
        InitDefaultView(QuestsManager.GetInstance().GetDailyQuestData(), indexRequirment);
        QuestsManager.GetInstance().ClearCurrentDailyQuestSlot(dogData, indexRequirment);
        isSelected = false;
    }

    public void ResetViews()
    {
        EmptyContainer.SetActive(false);
        FullContainer.SetActive(false);
        EmptyBreedContainer.SetActive(false);
    }

    public void InitBreedEmptyView()
    {
        // Unlike InitDefaultView, this reads no requirement data, and it sets dogData to null.
        ResetViews();
        EmptyBreedContainer.SetActive(true);
        isSelected = false;
        dogData = null;
    }

    public void InitDefaultView(data.QuestData questData, int rIndex)
    {
        ResetViews();
        EmptyContainer.SetActive(true);

        emptyContainerLevel.text = StringsConstants.LEVEL;
        // rIndex must be a valid index into questInputRequirments. The level, gene name, empty
        // stars and gene icon all come from that one requirement.
        emptyContainerLevelNum.text = questData.questInputRequirments[rIndex].level + "";
        // The species name is looked up in the shop catalogue by the requirement's gene id.
        emptySpecieLabel.text = manager.ShopDataManager.GetInstance().GetDogByGeneId(questData.questInputRequirments[rIndex].geneId).geneName;

        CreateEmptyStarView(questData.questInputRequirments[rIndex].rarityId);

        emptyLevel.text = StringsConstants.EMPTY_LABEL;
        emptyBreedLabel.text = StringsConstants.EMPTY_LABEL;
        emptyDesc.text = StringsConstants.SELECT_DOG;
        emptyBreedDesc.text = StringsConstants.SELECT_DOG;

        SetEmptyGeneImage(questData.questInputRequirments[rIndex].geneId);
        isSelected = false;
        // Stored last so later clears address the same requirement slot.
        indexRequirment = rIndex;
    }

    public void InitFullView(data.BirdData dogData, bool isQuest)
    {
        // Selection state and dogData are set before the view is built, so InitImageLoad below
        // reads this dog.
        isSelected = true;
        this.dogData = dogData;

        ResetViews();
        FullContainer.SetActive(true);

        fullContainerLevel.text = dogData.level + "\n" + StringsConstants.LEVEL;
        fullContainerLevelValue.text = dogData.level + "";
        fullContainerLevel.text = StringsConstants.LEVEL;

        emptySpecieLabel.text = dogData.geneName;
        fullSpecieLabel.text = dogData.geneName;
        title.text = dogData.name;

        SetFullGeneImage(dogData);

        CreateStarView(dogData);

        InitImageLoad();
        SetCardDynamicBgColorByRarityId(dogData);

        removeBtn.gameObject.SetActive(true);

        requirementLevelTextGreen.text = StringsConstants.LV;
        requirementLevelTextRed.text = StringsConstants.LV;

        // Quest slots show the requirement markers; otherwise the whole container is hidden.
        if (isQuest)
        {
            ShowRequirementsContainer();
        }
        else
        {
            HideRequirementsContainer();
        }
    }

    public void SetCardDynamicBgColorByRarityId(data.BirdData birdData)
    {
        // Rarity ids 1 to 5 pick the large card sprites; other ids keep the current background.
        if (birdData.rarityID == 1)
        {
            fullContainerBg.spriteName = CARD_COMMON;
        }
        else if (birdData.rarityID == 2)
        {
            fullContainerBg.spriteName = CARD_UNCOMMON; ;
        }
        if (birdData.rarityID == 3)
        {
            fullContainerBg.spriteName = CARD_RARE;
        }
        if (birdData.rarityID == 4)
        {
            fullContainerBg.spriteName = CARD_EPIC;
        }
        if (birdData.rarityID == 5)
        {
            fullContainerBg.spriteName = CARD_LEGENDARY;
        }
    }

    public void SetFullGeneImage(data.BirdData birdData)
    {
        fullGeneImage.spriteName = "gene_" + birdData.geneId;
    }

    public void SetEmptyGeneImage(int geneId)
    {
        emptyGeneImage.spriteName = "gene_" + geneId;
    }

    public void CreateEmptyStarView(int rarityID)
    {
        ClearEmptyStarView();

        // Draws rarityID hollow stars for the requirement; for example, rarity 4 gives four.
        for (var i = 0; i < rarityID; i++)
            CreateEmptyStarItem();
    }

    public void CreateEmptyStarItem()
    {
        try
        {
            // Added with NGUITools.AddChild, without the 65% rescale that QuestStoryItem applies
            // to its stars.
            NGUITools.AddChild(starEmptyGrid.gameObject, starEmptyPrefab);
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.Log(ex.Message);
            UnityEngine.Debug.Log(ex.StackTrace);
            // Logged and rethrown, so a failed add skips the grid reposition.
            throw ex;
        }
        starEmptyGrid.Reposition();
    }

    public void ClearEmptyStarView()
    {
        // Relies on NGUITools.Destroy removing the child from the grid immediately; otherwise
        // childCount would never drop.
        while (starEmptyGrid.transform.childCount > 0)
        {
            NGUITools.Destroy(starEmptyGrid.transform.GetChild(0).gameObject);
        }
    }

    public void CreateStarView(data.BirdData petData)
    {
        ClearStarView();

        for (var i = 0; i < petData.rarityID; i++)
            CreateStarItem();
    }

    public void CreateStarItem()
    {
        try
        {
            NGUITools.AddChild(starGrid.gameObject, starPrefab);
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.Log(ex.Message);
            UnityEngine.Debug.Log(ex.StackTrace);
            throw ex;
        }
        starGrid.Reposition();
    }

    public void ClearStarView()
    {
        while (starGrid.transform.childCount > 0)
        {
            NGUITools.Destroy(starGrid.transform.GetChild(0).gameObject);
        }
    }

    public void ImgDownloadComplete(string path)
    {
        if (dogTexture == null)
        {
            // Falls back to a UITexture on this object; without one, the image is dropped.
            dogTexture = GetComponent<UITexture>();
            if (dogTexture == null)
            {
                return;
            }
        }

        // No file-name check here: whatever cached path the loader reports is applied directly as
        // the main texture.
        dogTexture.mainTexture = loader.DataLoader.getInstance().textures[path];
    }

    public void InitImageLoad()
    {
        downloadImage = true;
        downloadImageUrl = dogData.Url;
        if (dogTexture != null)
        {
            // Clears the old dog's picture while the new one loads.
            dogTexture.mainTexture = null;
        }
    }

    void Update()
    {
        if (downloadImage)
        {
            // Loads the big dog picture by birdId through the Util URL and path helpers, not from
            // dogData.Url. Clearing the flag afterward limits this to one request per
            // InitImageLoad.
            manager.AssetManager.GetInstance().LoadImage(util.Util.getLoadUrlByType("dog_big", dogData.birdId), util.Util.getLoadPathByType("dog_big"), ImgDownloadComplete);
            downloadImage = false;
        }
    }
}
