/*
 * Builds and animates a stack of reward cards from a list of RewardData, lets the player remove
 * them one by one, and hides itself when the last one is removed. InitRewardView clears the grid,
 * creates one PackRewardItem per reward (a card reward gets one item per counted copy), fans the
 * stack out with iTween and enlarges the front item. RemoveRewardItem tweens the removed item away
 * and destroys it, then slides the remaining items back. When the lowest-index remaining item
 * finishes that slide, it shows its buttons or its "already have" panel. A separate card view
 * fills name, gene sprite, rarity background and one star per rarity level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using manager;
using data;
using UnityEngine;

public class CardDialog : Dialog
{
    public UISprite rewardImage;
    public UISprite rewardCountImage;
    public UISprite cardBg;
    public UISprite darkRoundBg;
    public UILabel rewardCount;

    public GameObject SimpleRewardContainer;
    public GameObject CardContainer;
    /// <summary>
    /// Background sprite names for rarity ids 1 to 5, picked by SetCardDynamicBgColorByRarityId.
    /// </summary>
    public static readonly string CARD_COMMON = "card_common";
    public static readonly string CARD_UNCOMMON = "card_uncommon";
    public static readonly string CARD_RARE = "card_rare";
    public static readonly string CARD_EPIC = "card_epic";
    public static readonly string CARD_LEGENDARY = "card_legendary";
    public static readonly string EXP_IMAGE = "exp";
    public static readonly string COIN_IMAGE = "coin";
    public static readonly string DIAMOND_IMAGE = "feather";
    public static readonly string FOOD_IMAGE = "hungerIcon";
    public static readonly string BONE_IMAGE = "bone";
 

    public UITexture cardTexture;
    public UILabel dogName;
    public UISprite dogGeneImage;
    public UILabel dogSpecie;
    public UIGrid starGrid;
    public GameObject starPrefab;

    public UILabel failedLabel;
    public data.CardData curCardData { get; set; }


    public GameObject gridView;
    public GameObject rewardItemPrefab;
    /// <summary>
    /// Items currently in the grid, in creation order, so entry 0 is the front card. Its count
    /// decides whether a removal animates or hides the whole dialog.
    /// </summary>
    private List<PackRewardItem> rewardItemList = new List<PackRewardItem>();

    /// <summary>
    /// Static, so it is shared by every instance. It is set true on Show and again each time a
    /// remaining item finishes its reverse slide.
    /// </summary>
    public static bool isCanClick = true;

    public override string openDialogSoundName { get { return SoundManager.REWARD_DIALOG_SOUND; } set { } }

    // Use this for initialization
    void Start()
    {
        // Clicking the dark background hides the dialog, and Hide also empties the grid and the
        // item list.
        UIButton button = darkRoundBg.GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, Hide);

    }

    public override void InitDialogMode()
    {
        // Rewards are not given on open. The force-show and queue-last modes are registered with
        // the base Dialog.
        instantlyGiveReward = false;
        dialogModes.Add(Dialog.MODE_TYPE_FORCE_SHOW);
        dialogModes.Add(Dialog.MODE_TYPE_QUEUE_LAST);
    }

    public override void Show()
    {
        base.Show();
        // Set after base.Show so the value is in place for the rest of this open.
        dontCloseInBack = true;

        isCanClick = true;
    }

    public override void InitRewardView(List<RewardData> listData)
    {
        // The stored list is modified later: CreateRewardsList overwrites card counts with 1, and
        // RemoveRewardItem removes entries.
        rewardDataList = listData;

        ResetContainers();

        // In tutorial mode, the first reward's container is checked for one specific goal id, and
        // only then is the tutorial event fired. Indexing entry 0 requires a non-empty list.
        if (InputController.instance.isTutorialMode)
        {
            GoalData goalData = (listData[0].containerData as GoalData);
            if (goalData != null && goalData.Id == 89)
            {
                EventManager.TriggerEvent(TutorialManager.DOGS_ABLE_TO_QUEST_ACTION_EVENT);
            }
        }
        // Clearing first keeps items from an earlier open out of the new stack and out of
        // rewardItemList.
        ClearRewardView();

        CreateRewardsList();

        AnimateCards();
        // This counts RewardData entries, not items. A single card reward with count 3 creates
        // three items but skips the scale-up.
        if (rewardDataList.Count > 1)
        {
            ScaleUpFirstCard();
        }

    }

    public void SetTitle(string title)
    {
        failedLabel.text = title;
    }

    public void RemoveCardSound()
    {
        // The AudioSource is taken from the main camera only the first time it is needed, then
        // reused.
        if (clickSoundSource == null)
        {
            clickSoundSource = Camera.main.GetComponent<AudioSource>();
        }
        
        SoundManager.getInstance().playSound(SoundManager.ROOM_TRANSITION_SOUND, clickSoundSource, false);

    }

    public void RemoveRewardItem(PackRewardItem packRewardItem)
    {
        RemoveCardSound();

        // The last remaining item is not animated away. The dialog hides instead, and Hide
        // destroys it along with the list.
        if (rewardItemList.Count == 1)
        {
            Hide();
        }

        else
        {
            // The item leaves the list before AnimateCardsReverse runs, so only the remaining
            // items are re-laid out. Its RewardData is also dropped from rewardDataList.
            rewardItemList.Remove(packRewardItem);
            AnimateToTopBeforePackItemDestroy(packRewardItem);
            AnimateCardsReverse(packRewardItem);
            rewardDataList.Remove(packRewardItem.rewardData);
        }
    }


    public void AnimateToTopBeforePackItemDestroy(PackRewardItem packRewardItem)
    {
        Hashtable hash = new Hashtable();
        // The removed card moves to (30, 100) over 0.8 s. The completion callback on this dialog
        // receives the item so that it can be destroyed.
        hash.Add("x", 30);
        hash.Add("y", 100);
        hash.Add("easetype", iTween.EaseType.easeInOutCubic);
        hash.Add("time", .8f);

        hash.Add("oncomplete", "OnCardToTopComplete");
        hash.Add("onCompleteTarget", this.gameObject);
        hash.Add("onstarttarget", this.gameObject);
        hash.Add("oncompleteparams", packRewardItem);

        iTween.MoveTo(packRewardItem.gameObject, hash);

    }

    public void OnCardToTopComplete(PackRewardItem packRewardItem)
    {
        // Runs after the move-away tween, so the item stays visible until the animation ends.
        NGUITools.Destroy(packRewardItem.gameObject);
    }

    public void AnimateCardsReverse(PackRewardItem packRewardItem)
    {
        // Each remaining item at list position i rotates to -15*i degrees, moves 0.2 left and
        // grows by 0.1 in each axis. Durations shrink with i: for i = 2 the rotation is -30°, the
        // move takes 0.28 s and the scale takes 0.08 s.
        for (int i = 0; i < rewardItemList.Count; i++)
        {
            GameObject obj = rewardItemList[i].gameObject;
            GameObject tempGb = rewardItemList[i].gameObject;
            Vector2 endPos = new Vector2(tempGb.transform.position.x - .2f, tempGb.transform.position.y);

            Hashtable hash = new Hashtable();
            hash.Add("rotation", new Vector3(0, 0, -(i * 15)));
            hash.Add("easetype", iTween.EaseType.easeInOutCubic);
            hash.Add("time", .3f);
            iTween.RotateTo(obj, hash);

            Hashtable hash2 = new Hashtable();
            hash2.Add("x", endPos.x);
            hash2.Add("y", endPos.y);
            hash2.Add("easetype", iTween.EaseType.easeInOutCubic);
            hash2.Add("time", .3f - i * 0.01f);

            // Each remaining item's move calls OnCardReverseComplete, so that method runs once per
            // remaining item.
            hash2.Add("oncomplete", "OnCardReverseComplete");
            hash2.Add("onCompleteTarget", this.gameObject);
            hash2.Add("onstarttarget", this.gameObject);
            hash2.Add("oncompleteparams", rewardItemList[i]);

            iTween.MoveTo(obj, hash2);

            Hashtable hash3 = new Hashtable();
            hash3.Add("scale", new Vector3(obj.transform.localScale.x + .1f, obj.transform.localScale.y + .1f, obj.transform.localScale.z + .1f));
            hash3.Add("easetype", iTween.EaseType.easeInOutCubic);
            hash3.Add("time", .1f - i * 0.01f);

            iTween.ScaleTo(obj, hash3);
        }

    }

    public void OnCardReverseComplete(PackRewardItem packRewardItem)
    {
        // Only the item holding the smallest index, the new front card, gets its panel. isCanClick
        // is still reset on every call.
        if (GetMinIndexFromPackItemsList() == packRewardItem.index)
        {
            if (packRewardItem.rewardData.type.Equals(RewardManager.TYPE_CARD))
            {

                // A locked pet with zero owned copies shows the buttons. An unlocked pet shows the
                // "already have" panel. A locked pet with copies owned shows neither.
                if (!DataManager.GetInstanse().userData.CheckIfPetIsUnlocked(packRewardItem.curShopDogData.BirdId))
                {
                    if (DataManager.GetInstanse().GetDogsCountByID(packRewardItem.curShopDogData.BirdId) == 0)
                    {
                        packRewardItem.InvokeButtonsContainer(packRewardItem.curShopDogData);
                    }
                }
                else
                {
                    packRewardItem.ShowAlreadyHaveDogContainer();
                }

            }

        }
        isCanClick = true;
    }

    public int GetMinIndexFromPackItemsList()
    {
        // Returns 0 for an empty list, otherwise the smallest index: for indexes [3, 2, 4] the
        // result is 2.
        int minIndex = 0;
        for (int i = 0; i < rewardItemList.Count; i++)
        {
            if (i == 0)
            {
                minIndex = rewardItemList[i].index;
            }

            if (rewardItemList[i].index < minIndex)
            {
                minIndex = rewardItemList[i].index;
            }

        }
        return minIndex;
    }
    public void ScaleUpFirstCard()
    {
        // Only position 0 is acted on. It grows by 0.1 over 0.15 s after a 0.15 s delay, and a
        // card reward also gets the same button or "already have" choice as elsewhere.
        for (int i = 0; i < rewardItemList.Count; i++)
        {
            if (i == 0)
            {
                GameObject obj = rewardItemList[i].gameObject;

                Hashtable hash = new Hashtable();
                hash.Add("scale", new Vector3(obj.transform.localScale.x + .1f, obj.transform.localScale.y + .1f, obj.transform.localScale.z + .1f));
                hash.Add("easetype", iTween.EaseType.linear);
                hash.Add("time", .15f);
                hash.Add("delay", .15f);
                hash.Add("loopType", iTween.LoopType.none);
                iTween.ScaleTo(obj, hash);

                if (rewardItemList[i].rewardData.type.Equals(RewardManager.TYPE_CARD))
                {

                    if (!DataManager.GetInstanse().userData.CheckIfPetIsUnlocked(rewardItemList[i].curShopDogData.BirdId))
                    {
                        if (DataManager.GetInstanse().GetDogsCountByID(rewardItemList[i].curShopDogData.BirdId) == 0)
                        {
                            rewardItemList[i].ShowButtonsContainer();
                        }
                    }
                    else
                    {
                        rewardItemList[i].ShowAlreadyHaveDogContainer();
                    }
                }
            }

        }
    }


    public void AnimateCards()
    {
        // Starts at 1 so the front card stays in place. Item i moves right by 0.2*i, rotates to
        // -10*i degrees and shrinks by 0.1*i. For i = 3 that is +0.6, -30° and -0.3 scale, with
        // 0.13 s time and 0.13 s delay.
        for (int i = 1; i < rewardItemList.Count; i++)
        {
            GameObject obj = rewardItemList[i].gameObject;
            GameObject tempGb = rewardItemList[i].gameObject;

            Vector2 endPos = new Vector2(tempGb.transform.position.x + (i) * .2f, tempGb.transform.position.y);

            Hashtable hash = new Hashtable();
            hash.Add("rotation", new Vector3(0, 0, -(i * 10)));
            hash.Add("easetype", iTween.EaseType.linear);
            hash.Add("time", .3f);
            iTween.RotateTo(obj, hash);

            Hashtable hash2 = new Hashtable();
            hash2.Add("x", endPos.x);
            hash2.Add("y", endPos.y);
            hash2.Add("easetype", iTween.EaseType.linear);
            hash2.Add("time", .1f + i * .01f);
            hash2.Add("delay", .1f + i * .01f);
            iTween.MoveTo(obj, hash2);

            Hashtable hash3 = new Hashtable();
            hash3.Add("scale", new Vector3(obj.transform.localScale.x - i * .1f, obj.transform.localScale.y - i * .1f, obj.transform.localScale.z - i * .1f));
            hash3.Add("easetype", iTween.EaseType.linear);
            hash3.Add("time", .1f + i * .01f);

            iTween.ScaleTo(obj, hash3);
        }
    }


    public void CreateRewardsList()
    {
        // A card entry becomes one item per copy. All copies share the same RewardData, whose
        // count is set to 1, and they get indexes i+1 to i+count. Other entries use index i. With
        // a card of count 2 at entry 0 and a non-card at entry 1, the indexes are 1, 2 and 1.
        for (int i = 0; i < rewardDataList.Count; i++)
        {
            if (rewardDataList[i].type.Equals(RewardManager.TYPE_CARD))
            {
                int count = rewardDataList[i].valueObject.count;
                for (int j = 1; j <= count; j++)
                {
                    rewardDataList[i].valueObject.count = 1;
                    CreateRewardItem(rewardDataList[i], i + j);
                }
            }
            else
            {
                CreateRewardItem(rewardDataList[i], i);
            }

        }
    }

    public void ClearRewardView()
    {
        rewardItemList.Clear();
        // The loop ends only because each destroyed child leaves the grid right away, dropping
        // childCount.
        while (gridView.transform.childCount > 0)
        {
            NGUITools.Destroy(gridView.transform.GetChild(0).gameObject);
        }
    }

    public void CreateRewardItem(RewardData data, int index)
    {
        try
        {
            Camera cam = InputController.GetInstance().uiCamera;
            PackRewardItem packRewardItem = NGUITools.AddChild(gridView, rewardItemPrefab).GetComponent<PackRewardItem>();
            Vector2 position = new Vector2(Screen.width / 2, Screen.height / 2);
            position = cam.ScreenToWorldPoint(position);


            // Lowers panel depth and sorting order by index-1, so later items draw behind earlier
            // ones. Index 1 keeps the prefab values, index 3 sits two below, and index 0 sits one
            // above.
            packRewardItem.GetComponent<UIPanel>().depth = packRewardItem.GetComponent<UIPanel>().depth - (index - 1);
            packRewardItem.GetComponent<UIPanel>().sortingOrder = packRewardItem.GetComponent<UIPanel>().sortingOrder - (index - 1);

            packRewardItem.Init(data, index);
            rewardItemList.Add(packRewardItem);

            // Only the item with index 1 shows its buttons immediately. The rest wait until they
            // become the front card during removal.
            if (packRewardItem.rewardData.type.Equals(RewardManager.TYPE_CARD) && index == 1)
            {

                if (!DataManager.GetInstanse().userData.CheckIfPetIsUnlocked(packRewardItem.curShopDogData.BirdId))
                {
                    if (DataManager.GetInstanse().GetDogsCountByID(packRewardItem.curShopDogData.BirdId) == 0)
                    {
                        packRewardItem.ShowButtonsContainer();
                    }
                }
                else
                {
                    packRewardItem.ShowAlreadyHaveDogContainer();
                }
            }

        }
        catch (Exception ex)
        {
            // The error is logged with its stack trace and then rethrown, so a failed item still
            // aborts the caller.
            Debug.Log(ex.Message);
            Debug.Log(ex.StackTrace);


            throw ex;
        }

    }


    /// <summary>
    /// Builds a single item from CardData through PackRewardItem's other Init overload. There is no
    /// depth adjustment, and the button or "already have" choice always runs.
    /// </summary>
    public void CreateCardRewardItem(CardData cardData)
    {
        try
        {
            Camera cam = InputController.GetInstance().uiCamera;
            PackRewardItem packRewardItem = NGUITools.AddChild(gridView, rewardItemPrefab).GetComponent<PackRewardItem>();

            Vector2 position = new Vector2(Screen.width / 2, Screen.height / 2);
            position = cam.ScreenToWorldPoint(position);
            packRewardItem.Init(cardData);
            rewardItemList.Add(packRewardItem);

            if (!DataManager.GetInstanse().userData.CheckIfPetIsUnlocked(packRewardItem.curShopDogData.BirdId))
            {
                if (DataManager.GetInstanse().GetDogsCountByID(packRewardItem.curShopDogData.BirdId) == 0)
                {
                    packRewardItem.ShowButtonsContainer();
                }
            }
            else
            {
                packRewardItem.ShowAlreadyHaveDogContainer();
            }

        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
            Debug.Log(ex.StackTrace);
            throw ex;
        }

    }


    public void ShowCardContainer(ShopBirdData shopDogData)
    {
        // Both containers are hidden first, so only the card view ends up visible.
        ResetContainers();
        CardContainer.SetActive(true);

        dogName.text = shopDogData.Title;
        dogSpecie.text = shopDogData.specieName;
        SetFullGeneImage(shopDogData);
        CreateStarView(shopDogData);
        SetCardDynamicBgColorByRarityId(shopDogData);
    }

    public void SetCardDynamicBgColorByRarityId(ShopBirdData shopDogData)
    {
        // Rarity ids 1 to 5 each select a sprite. Any other id leaves the previous background
        // sprite in place.
        if (shopDogData.RarityId == 1)
        {
            cardBg.spriteName = CARD_COMMON;
        }
        else if (shopDogData.RarityId == 2)
        {
            cardBg.spriteName = CARD_UNCOMMON;
        }
        if (shopDogData.RarityId == 3)
        {
            cardBg.spriteName = CARD_RARE;
        }
        if (shopDogData.RarityId == 4)
        {
            cardBg.spriteName = CARD_EPIC;
        }
        if (shopDogData.RarityId == 5)
        {
            cardBg.spriteName = CARD_LEGENDARY;
        }
    }

    public void CreateStarView(ShopBirdData shopDogData)
    {
        ClearStarView();
        // One star per rarity point: RarityId 3 gives three stars, and 0 or less gives none.
        for (int i = 0; i < shopDogData.RarityId; i++)
        {
            CreateStarItem();
        }
    }


    public void CreateStarItem()
    {
        try
        {

            NGUITools.AddChild(starGrid.gameObject, starPrefab);
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
            Debug.Log(ex.StackTrace);
            throw ex;
        }
        // The grid is repositioned after each star, so the layout stays current as stars are
        // added.
        starGrid.Reposition();
    }

    public void ClearStarView()
    {
        while (starGrid.transform.childCount > 0)
        {
            NGUITools.Destroy(starGrid.transform.GetChild(0).gameObject);
        }
    }


    public void SetFullGeneImage(ShopBirdData shopDogData)
    {
        // The sprite name is "gene_" followed by the gene id, for example "gene_4" for id 4.
        dogGeneImage.spriteName = "gene_" + shopDogData.geneId;

    }



    public void HideCardContainer()
    {
        CardContainer.SetActive(false);
    }

    public void ShowSimpleRewardContainer()
    {
        ResetContainers();
        SimpleRewardContainer.SetActive(true);

    }

    public void HideSimpleRewardContainer()
    {
        SimpleRewardContainer.SetActive(false);

    }

    public void ResetContainers()
    {
        HideCardContainer();
        HideSimpleRewardContainer();
    }

    public override void Hide()
    {
        // After the base hide, all card items are destroyed and the item list is emptied.
        base.Hide();

        ClearRewardView();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
