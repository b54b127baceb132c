/*
 * Card for one dog in the quest selection lists. Init fills in level, training points, gene icon,
 * rarity background and star row, then wires the card click and the location button. Image loading
 * is deferred: InitImageLoad raises a flag and records the expected URL, the next Update requests
 * the image, and ImgDownloadComplete applies it only if the returned file name matches.
 * CheckPetStatus switches the card to a greyed, non-clickable state when the dog is busy and shows
 * the reason.
 */
using System;
using UnityEngine;
using DG.Tweening;
using System.IO;

public class QuestStoryItem : MonoBehaviour
{
    public UIButton locationButton;
    public UILabel dogPoint;
    public UISprite bg;
    public UISprite geneImage;
    public UISprite checkedImage;
    public UITexture dogImage;
    public UILabel level;
    /// <summary>
    /// Set by InitImageLoad and consumed by Update, so each Init issues one image request on the
    /// following frame.
    /// </summary>
    bool downloadImage;
    string downloadImageUrl;
    
    public data.BirdData dogData;

    public UIGrid starGrid;
    public GameObject starPrefab;

    public GameObject disabledContainer;
    public UILabel disabledText;

    public static readonly string CARD_COMMON = "card_common_mini";
    public static readonly string CARD_UNCOMMON = "card_uncommon_mini";
    public static readonly string CARD_RARE = "card_rare_mini";
    public static readonly string CARD_EPIC = "card_epic_mini";
    public static readonly string CARD_LEGENDARY = "card_legendary_mini";

    public static readonly string CARD_COMMON_DISABLED = "card_common_mini_disabled";
    public static readonly string CARD_UNCOMMON_DISABLED = "card_uncommon_mini_disabled";
    public static readonly string CARD_RARE_DISABLED = "card_rare_mini_disabled";
    public static readonly string CARD_EPIC_DISABLED = "card_epic_mini_disabled";
    public static readonly string CARD_LEGENDARY_DISABLED = "card_legendary_mini_disabled";

    void Start()
    {
    }

    public void Init(data.BirdData data)
    {
        dogData = data;

        level.text = data.level + "";
        dogPoint.text = data.trainPoint + "";
        
        SetGeneImage(data);
        InitImageLoad();
        SetCardDynamicBgColorByRarityId(data);
        CreateStarView(data);
        
        // The card click goes to the first component found on the same object, checked in this
        // order: QuestStoryDogItem, QuestBreedItem, DailyQuestItem. If none is present the click
        // does nothing. The lookup runs at click time, not at Init.
        EventDelegate.Add(GetComponent<UIButton>().onClick, delegate ()
           {
               if (GetComponent<QuestStoryDogItem>() != null)
               {
                   GetComponent<QuestStoryDogItem>().OnItemChange(dogData);
               }
               else if (GetComponent<QuestBreedItem>() != null)
               {
                   GetComponent<QuestBreedItem>().OnItemChange(dogData);
               }
               else if (GetComponent<DailyQuestItem>() != null)
               {
                   GetComponent<DailyQuestItem>().OnItemChange(dogData);
               }
           });


        // Cleared before adding, so repeated Init calls on a reused card leave one location
        // handler, bound to the latest data.
        locationButton.onClick.Clear();
        EventDelegate.Add(locationButton.onClick, delegate ()
          {
              GoToCage(data);
          });

        // Run last so the disabled state and disabled sprite override the normal background set
        // above.
        CheckPetStatus(data);
    }

    public void GoToCage(data.BirdData data)
    {
        if (GameScene.instance.questStoryDialog != null)
        {
            GameScene.instance.questStoryDialog.Hide();
        }

        // Cage ids are compared as strings. If the dog is in another cage, the code flags the dog
        // info dialog for reopening, stores the selected bird id and switches cage. If it is in
        // the same cage, the code finds the dog's DogAI in the scene and shows its info dialog
        // directly.
        if (!data.cageId.ToString().Equals(DataManager.GetInstanse().userData.cageData.userCageId))
        {
            DogInfoNewDialog.reopenFlag = true;
            QuestStoryDialog.selectedUserBirdId = data.userBirdId;
            GameScene.instance.setCage(null, data.cageId.ToString());
        }
        else
        {
            DogAI dogSc = GameScene.instance.getBirdById(data.userBirdId).GetComponent<DogAI>();
            GameScene.instance.dogInfoNewDialog.Show(dogSc);
        }
    }

    public void CheckPetStatus(data.BirdData dogData)
    {
        // The order of these checks sets priority: a dog that is both in a quest and breeding
        // shows the in-quest text.
        if (dogData.inQuest)
        {
            ShowDisabledContainer(dogData);
            SetDisabledText(StringsConstants.IN_QUEST);
        }
        else if (dogData.inDailyQuest)
        {
            ShowDisabledContainer(dogData);
            SetDisabledText(StringsConstants.IN_DAILY_QUEST);
        }
        else if (dogData.isBreeding)
        {
            ShowDisabledContainer(dogData);
            SetDisabledText(StringsConstants.IS_BREEDING);
        }
        else if (dogData.isBusket)
        {
            ShowDisabledContainer(dogData);
            SetDisabledText(StringsConstants.NURTURING);
        }
        else
        {
            HideDisabledContainer();
        }
    }

    public void ShowDisabledContainer(data.BirdData dogData)
    {
        // Only daily-quest dogs keep the location button while disabled.
        if (!dogData.inDailyQuest)
        {
            locationButton.gameObject.SetActive(false);
        }
        else
        {
            locationButton.gameObject.SetActive(true);
        }
        disabledContainer.SetActive(true);
        // Turning off the collider stops NGUI from delivering touches, so a busy dog cannot be
        // picked.
        gameObject.GetComponent<BoxCollider>().enabled = false;

        // Rarity ids 1 to 5 map to the disabled sprite variants; any other id leaves the current
        // background.
        if (dogData.rarityID == 1)
        {
            bg.spriteName = CARD_COMMON_DISABLED;
        }
        else if (dogData.rarityID == 2)
        {
            bg.spriteName = CARD_UNCOMMON_DISABLED;
        }
        if (dogData.rarityID == 3)
        {
            bg.spriteName = CARD_RARE_DISABLED;
        }
        if (dogData.rarityID == 4)
        {
            bg.spriteName = CARD_EPIC_DISABLED;
        }
        if (dogData.rarityID == 5)
        {
            bg.spriteName = CARD_LEGENDARY_DISABLED;
        }

    }

    public void HideDisabledContainer()
    {
        // During tutorial mode the location button keeps whatever state it already had.
        if (!InputController.GetInstance().isTutorialMode)
        {
            locationButton.gameObject.SetActive(true);
        }
        disabledContainer.SetActive(false);
        gameObject.GetComponent<BoxCollider>().enabled = true;
    }

    public void SetDisabledText(string text)
    {
        disabledText.text = text;
    }

    public void CreateStarView(data.BirdData petData)
    {
        ClearStarView();

        // One star per rarity step: rarity 3 gives three stars, and zero or a negative value gives
        // none.
        for (var i = 0; i < petData.rarityID; i++)
            CreateStarItem();
    }

    public void CreateStarItem()
    {
        try
        {
            UISprite star = NGUITools.AddChildOriginalScale(starGrid.gameObject, starPrefab).GetComponent<UISprite>();
            // Each star is added at the prefab's own scale, then shrunk to 65%.
            star.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);
        }
        catch (System.Exception ex)
        {
            // The failure is logged with its stack trace and rethrown, so Reposition is skipped
            // for that star.
            UnityEngine.Debug.Log(ex.Message);
            UnityEngine.Debug.Log(ex.StackTrace);
            throw ex;
        }
        starGrid.Reposition();
    }

    public void ClearStarView()
    {
        // The loop relies on NGUITools.Destroy detaching each child immediately, since childCount
        // must fall for it to end.
        while (starGrid.transform.childCount > 0)
        {
            NGUITools.Destroy(starGrid.transform.GetChild(0).gameObject);
        }
    }

    public void SetCardDynamicBgColorByRarityId(data.BirdData birdData)
    {
        // Same 1-to-5 mapping as the disabled variants, using the normal mini card sprites.
        if (birdData.rarityID == 1)
        {
            bg.spriteName = CARD_COMMON;
        }
        else if (birdData.rarityID == 2)
        {
            bg.spriteName = CARD_UNCOMMON; ;
        }
        if (birdData.rarityID == 3)
        {
            bg.spriteName = CARD_RARE;
        }
        if (birdData.rarityID == 4)
        {
            bg.spriteName = CARD_EPIC;
        }
        if (birdData.rarityID == 5)
        {
            bg.spriteName = CARD_LEGENDARY;
        }
    }

    public void ImgDownloadComplete(string path)
    {
        string url = null;//downloaded service URL
        string recivedImage = null;//downloaded service name

        if (downloadImageUrl != null && path != null)
        {
            // Only the final path segment, slash included, is compared. A URL ending in /12.png
            // and a cached path ending in /12.png both yield /12.png and match. A mismatch, such
            // as a load started before the card was re-initialised, is ignored.
            url = downloadImageUrl.Substring(downloadImageUrl.LastIndexOf("/"));
            recivedImage = path.Substring(path.LastIndexOf("/"));
        }

        if (url == null || recivedImage == null || !url.Equals(recivedImage))
        {
            return;
        }

        // The this == null check covers the Unity object already being destroyed when the download
        // ends.
        if (this == null)
        {
            return;
        }
        if (dogImage == null)
        {
            dogImage = GetComponent<UITexture>();
            if (dogImage == null)
            {
                return;
            }
        }

        // A new material masks the downloaded texture with the avatarMask resource. The texture is
        // read from the loader's cache under the reported path.
        Material result = new Material(Shader.Find("Unlit/Transparent Masked"));
        result.SetTexture("_MainTex", loader.DataLoader.getInstance().textures[path]);
        result.SetTexture("_Mask", Resources.Load("avatarMask") as Texture);
        dogImage.material = result;
    }

    public void InitImageLoad()
    {
        downloadImage = true;
        downloadImageUrl = dogData.Url;
        if (dogImage != null)
        {
            // Clears the previous dog's texture so it does not linger while the new image loads.
            dogImage.mainTexture = null;
        }
    }

    public void SetGeneImage(data.BirdData birdData)
    {
        geneImage.spriteName = "gene_" + birdData.geneId;
    }

    void Update()
    {
        if (downloadImage)
        {
            // Uses the dog's own Url and Path. The flag is cleared right after so the request is
            // not repeated every frame.
            manager.AssetManager.GetInstance().LoadImage(dogData.Url, dogData.Path, ImgDownloadComplete);
            downloadImage = false;
        }
    }
}
