/*
 * Runs a breeding nest that also has a basket. nestState records whether the nest and the basket
 * are occupied, and Animator states show this on layer 0 (open/closed) and layer 1 (empty/full),
 * with a ready bubble for the basket. Breeding runs from InitDogs through two InNest calls to the
 * close animation, whose completion event hides the dogs and starts the breed. SpinCarousel rolls
 * a reward, ClaimNest sends it to the server, and ClaimNestHandle resets the nest through
 * BirdDownloadSuccess. ClaimBusket and its handlers promote the basket bird, and
 * ChangeStateAfterClaimBusket or ClaimBasketAndCahngeCage clear the basket state.
 */
using System.Collections;
using System.Collections.Generic;
using data;
using manager;
using UnityEngine;
using util;

public class Nest : WallItem
{
    private readonly string ANIM_NAME_OPEN = "open";
    private readonly string ANIM_NAME_CLOSE = "close";
    private readonly string ANIM_NAME_OPENED = "opened";
    private readonly string ANIM_NAME_CLOSED = "closed";
    private readonly string ANIM_NAME_EMPTY = "empty";
    private readonly string ANIM_NAME_FULL = "full";

    /// <summary>
    /// Holds FREE_NEST (1), FULL_NEST (2), FULL_BASKET (3) or FULL_NEST_BASKET (4); ChangeState
    /// merges requests so the nest and the basket can be occupied independently.
    /// </summary>
    public int nestState = FREE_NEST;
    public static readonly int FREE_NEST = 1;
    private int inNestCnt = 0;
    /// <summary>
    /// Arrival slots for the two breeding dogs, filled by InNest; inNestCnt counts the filled
    /// slots, and both are reset together once both dogs arrive or the nest is blocked.
    /// </summary>
    private bool[] inNest = new bool[2];
    public bool cantMoveFlag = false;

   public BirdData firstDogData { get; set; }
   public BirdData secondDogData { get; set; }
   public BirdData basketParrot { get; set; }
    public DogAI firstDog { get; set; }
    public DogAI secondDog { get; set; }

   public static readonly int FULL_NEST = 2;
   public static readonly int FULL_BASKET = 3;
   public static readonly int FULL_NEST_BASKET = 4;

   public bool canShowBubble = true;
   private float oldRadius;
   private float newRadius = 0.01f;

   public GameObject tempNavmesh;
   public NestBubble nestBubble;
   public NestBubble basketBubble;
   public Vector3 nestBubblePos;
   public Vector3 basketBubblePos;
   public Transform firstPosTransform;
   public Transform secondPosTransform;
   /// <summary>
   /// Set when basket bird data or its downloaded resources are in place; cleared whenever the
   /// basket is emptied.
   /// </summary>
   public bool resourcesForBasketParrot = false;

   private void Start()
   {
       base.Start();
       inNestCnt = 0;
       tempNavmesh = GameObject.Find("temp-navmesh");
       // Gives layer 1 full weight so the empty/full basket state shows on top of the open/closed
       // nest state on layer 0.
       GetComponent<Animator>().SetLayerWeight(1, 1);
       GetComponent<Animator>().Play(ANIM_NAME_OPENED, 0);
       GetComponent<Animator>().Play(ANIM_NAME_EMPTY, 1);

       firstPosTransform = transform.FindChild("dog1");
       secondPosTransform = transform.FindChild("dog2");

       BLOCKED_RANGE_OFFSET = 1;
       // Half the horizontal diagonal of the collider bounds plus the offset. For bounds 4 by 3
       // this is sqrt(2*2 + 1.5*1.5) = 2.5, plus 1, giving 3.5.
       blockedRange = Mathf.Sqrt(Mathf.Pow(GetComponent<BoxCollider>().bounds.size.x / 2, 2) + Mathf.Pow(GetComponent<BoxCollider>().bounds.size.z / 2, 2)) + BLOCKED_RANGE_OFFSET;

       initBubbles();
       Vector3 dogPos = transform.FindChild("Camera").localPosition;
       dogPos.x -= 1.5f;
       dogPos.y -= 0.3f;
   }

   private void Update()
   {
       base.Update();

       SetBubbleStates();
   }

    public void initBubbles()
    {
        // Both bubbles are created together only when neither exists, so a later call never
        // duplicates them. They are parented to the UI camera and start hidden.
        if (nestBubble == null && basketBubble == null)
        {
            nestBubble = (Instantiate(Resources.Load("Prefabs/Nest Bubble")) as GameObject).GetComponent<NestBubble>();
            basketBubble = (Instantiate(Resources.Load("Prefabs/Nest Bubble")) as GameObject).GetComponent<NestBubble>();
            nestBubble.transform.parent = InputController.GetInstance().uiCamera.transform;
            basketBubble.transform.parent = InputController.GetInstance().uiCamera.transform;
            nestBubble.HideBubble();
            basketBubble.HideBubble();   
        }
    }


   public void SetBubbleStates()
   {
       // These child positions are read again on every call, and Update calls this each frame, so
       // the bubble positions follow the nest's current placement.
       nestBubblePos = transform.FindChild("TopPosition").transform.position;
       basketBubblePos = transform.FindChild("BasketPosition").transform.position;

       // The basket bubble can appear only in dog house view, in interaction mode and at or above
       // the breed unlock level; otherwise both bubbles are hidden. The nest bubble is only ever
       // hidden here.
       if (Global.currentViewMode == Consts.DOG_HOUSE_MODE && GameModeManager.instance.IsInteractionMode() && DataManager.GetInstanse().userData.level >= DataManager.GetInstanse().userData.configData.breedUnlockLevel)
       {
           // With a bird in the basket, the ready bubble shows once the bird's age change timer is
           // at or below zero, and stays hidden while time remains.
           if (nestState == FULL_BASKET && basketParrot != null)
           {
               if (basketParrot.ageChangeTimeSeconds > 0)
               {
                   basketBubble.HideBubble();
               }
               else
               {
                   basketBubble.ShowReadyBasket(basketBubblePos);
               }
           }
           else if (nestState == FULL_NEST_BASKET && basketParrot != null)
           {
               if (basketParrot.ageChangeTimeSeconds > 0)
               {
                   basketBubble.HideBubble();
               }
               else
               {
                   basketBubble.ShowReadyBasket(basketBubblePos);
               }
           }
           else
           {
               basketBubble.HideBubble();
           }
       }
       else
       {
           nestBubble.HideBubble();
           basketBubble.HideBubble();
       }
   }

    public void InitBasket(int state, Egg eggAI)
   {
       // Takes the bird data from the egg and marks the basket resources as present, then merges
       // the requested state.
       basketParrot = eggAI.dogData;
       resourcesForBasketParrot = true;
       ChangeState(state);
   }

   public void InitNest(int state,List<BirdData> bDogs)
    {
        // Only empty slots are filled, so a repeated call keeps the existing pair; an empty slot
        // needs that index in bDogs. The live dog objects come from the breed manager, but only
        // when it still holds them.
        if (firstDogData == null)
        {
            firstDogData = bDogs[0];
            if (QuestsBreedManager.GetInstance().firstDog != null)
            {
                firstDog = QuestsBreedManager.GetInstance().firstDog.GetComponent<DogAI>();   
            }
        }
        if (secondDogData == null)
        {
            secondDogData = bDogs[1];
            
            if (QuestsBreedManager.GetInstance().secondDog != null)
            {
                secondDog = QuestsBreedManager.GetInstance().secondDog.GetComponent<DogAI>();   
            }
        }

        GetComponent<Animator>().Play(ANIM_NAME_CLOSED, 0);

        ChangeState(state);
    }

   /// <summary>
   /// Merges a request into the current state. Freeing the nest while the basket is full leaves
   /// FULL_BASKET, and filling either part while the other is full gives FULL_NEST_BASKET. For
   /// example, FULL_BASKET plus a FULL_NEST request becomes FULL_NEST_BASKET, with layer 1 set to
   /// full.
   /// </summary>
   public void ChangeState(int state)
    {
        if (state == Nest.FREE_NEST)
        {
            if (nestState == FULL_NEST_BASKET)
            {
                // The basket stays occupied, so layer 1 keeps its full animation.
                nestState = FULL_BASKET;
            }
            else
            {
                nestState = FREE_NEST;
                GetComponent<Animator>().Play(ANIM_NAME_EMPTY, 1);
            }
        }
        else if (state == Nest.FULL_NEST)
        {
            if (nestState == Nest.FULL_BASKET)
            {
                nestState = FULL_NEST_BASKET;
                GetComponent<Animator>().Play(ANIM_NAME_FULL, 1);
            }
            else
            {
                nestState = Nest.FULL_NEST;
                GetComponent<Animator>().Play(ANIM_NAME_EMPTY, 1);
            }
        }
        else if (state == Nest.FULL_BASKET)
        {
            if (nestState == Nest.FULL_NEST)
            {
                nestState = FULL_NEST_BASKET;
            }
            else
            {
                nestState = FULL_BASKET;
            }
            GetComponent<Animator>().Play(ANIM_NAME_FULL, 1);
        }
        else if (state == FULL_NEST_BASKET)
        {
            nestState = FULL_NEST_BASKET;
            GetComponent<Animator>().Play(ANIM_NAME_FULL, 1);
        }
    }

   /// <summary>
   /// Restores the Animator from nestState: every occupied state plays closed on layer 0, and
   /// basket states also play full on layer 1. FREE_NEST changes nothing.
   /// </summary>
   public override void SetItemState()
   {
       if (nestState == FULL_NEST)
           GetComponent<Animator>().Play(ANIM_NAME_CLOSED, 0);

       if (nestState == FULL_NEST_BASKET || nestState == FULL_BASKET)
       {
           GetComponent<Animator>().Play(ANIM_NAME_CLOSED, 0);
           GetComponent<Animator>().Play(ANIM_NAME_FULL, 1);
       }
   }

    public void SpinCarousel()
    {
        int count = 1;
        // Breeding points choose the roulette tier. The parents' genes give the child gene, which
        // is the key for both the allowed-rarity table and the carousel card list.
        int points = QuestsBreedManager.GetInstance().CalculateBreedingPoint();
        int usedRepresentativeIndex = Util.GetRouletteTireIndexByPoints(points);
        List<BirdData> breedSelectedDogs = QuestsBreedManager.GetInstance().breedSelectedDogs;

        int childGeneId = int.Parse(Util.GetChildGeneIdByParentsGenes(breedSelectedDogs[0].geneId, breedSelectedDogs[1].geneId));
        
        Dictionary<int, RouletteData.RouletteProbs> rarityProbsDictionary;
        UserData userData = DataManager.GetInstanse().userData;
        // The probability table depends on the player's level band: up to the low maximum, up to
        // the middle maximum, or above both.
        if (userData.level <= userData.configData.rouletteRarityPercentLowMaxLevel)
        {
            rarityProbsDictionary = userData.configData.rouletteDataList[usedRepresentativeIndex].rarity_percent_low_levels;
        } 
        else if (userData.level <= userData.configData.rouletteRarityPercentMiddleMaxLevel)
        {
            rarityProbsDictionary = userData.configData.rouletteDataList[usedRepresentativeIndex].rarity_percent_middle_levels;
        }
        else
        {
            rarityProbsDictionary = userData.configData.rouletteDataList[usedRepresentativeIndex].rarity_percent_high_levels;
        }

        // With int arguments this draws a whole number from 0 to 100 inclusive.
        float randomNumber = UnityEngine.Random.Range(0, 101);
        float currentPercent = 100;
        int rarity = 0;
        // Rarities are tried from 1 upward, and each probability is subtracted from 100 until the
        // roll reaches what remains. With probabilities 70, 25 and 5 the thresholds are 30, 5 and
        // 0, so a roll of 40 gives rarity 1 and a roll of 10 gives rarity 2. If the probabilities
        // sum below 100 and the roll stays under the last threshold, rarity stays 0 and count
        // stays 1.
        for (int i = 1; i <= rarityProbsDictionary.Count; i++)
        {
            currentPercent -= rarityProbsDictionary[i].probability;
            if (randomNumber >= currentPercent)
            {
                rarity = i;
                // A rarity that the child gene does not allow is lowered by one step, and the
                // lowered value is not checked again.
                if (!DataManager.GetInstanse().userData.configData.creaturesGeneRarity[childGeneId].Contains(rarity))
                    rarity--;

                count = rarityProbsDictionary[i].count;
                break;
            }
        }
        
        IList<CarouselCardData> carouselData = DataManager.GetInstanse().userData.configData.carouselDataList[childGeneId + string.Empty];
        List<int> carouselDataIndexes = new List<int>();

        for (int i = 0; i < carouselData.Count; i++)
        {
            carouselDataIndexes.Add(i);
        }

        Debug.Log("rarity = " + rarity);
        
        int dogId = -1;

        int randomIterations = 0;
        // Draws card indexes at random without replacement until a card matches the rarity. dogId
        // stays -1 if none matches, and the loop stops after at most 64 draws.
        while (carouselDataIndexes.Count > 0)
        {
            randomIterations++;
            int index = Random.Range(0, carouselDataIndexes.Count);
            if (carouselData[carouselDataIndexes[index]].rarity == rarity)
            {
                dogId = carouselData[carouselDataIndexes[index]].dogId;
                break;
            }
            carouselDataIndexes.RemoveAt(index);
            if (randomIterations > 63)
            {
                break;
            }
        }
        Debug.Log("inertial motor dog id = " + dogId);

        // The result is handed over through static fields on CreateCarousel, which are set before
        // the carousel popup is shown.
        CreateCarousel.geneId = childGeneId + string.Empty;
        CreateCarousel.dogId = dogId;
        CreateCarousel.rewardCount = count;
        DialogManager.GetInstance().ShowCarouselPopupDialog();
    }

    public void ClaimNest(int dogId, int rewardCount = 1)
    {
        // Everything here except clearing the saved carousel reward needs exactly two selected
        // dogs. The reward card dialog is queued before the server request is sent, and
        // ClaimNestHandle finishes the claim on success.
        if (QuestsBreedManager.GetInstance().breedSelectedDogs.Count == 2)
        {
            HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
            requestObject.onSuccess += ClaimNestHandle;
            DialogManager.GetInstance().ShowLoadingScreen();

            int crossType = getCrossTypeBreedNumber(firstDogData.geneId, secondDogData.geneId);

            // The bird id is mapped to its shop card, whose count is set to rewardCount before it
            // is wrapped as the single reward.
            CardData carCardData = ShopDataManager.GetInstance().GetCardById(ShopDataManager.GetInstance().GetBirdById(dogId + string.Empty).CardId).Clone();

            carCardData.count = rewardCount;
            RewardData rewardData = new RewardData(carCardData);
            List<RewardData> rewardDatas = new List<RewardData>();
            rewardDatas.Add(rewardData);
            DialogManager.GetInstance().ShowCardDialog(rewardDatas, Dialog.MODE_TYPE_QUEUE_LAST);

            BirdData firstDog = QuestsBreedManager.GetInstance().breedSelectedDogs[0];
            BirdData secondDog = QuestsBreedManager.GetInstance().breedSelectedDogs[1];
            ShopBirdData resultBreedBird = ShopDataManager.GetInstance().GetDogByCardId(carCardData.id);
            
            AnalyticsManager.instance.LogCreaturesBreedEventEnd(firstDog, secondDog, itemData.itemId, resultBreedBird.BirdId, carCardData);

            HttpClientManager.getInstance().ClaimBreed(firstDogData.userBirdId, secondDogData.userBirdId, crossType, PreferenceManager.getInstance().CheckIfGotShephardFromCrossBreed(), itemData.userItemId, requestObject);
        }
        // The saved carousel reward id and count are cleared even when no claim is sent.
        PreferenceManager.getInstance().ClearCarouselRewardDogID();
        PreferenceManager.getInstance().ClearCarouselRewardCount();
    }

    /// <summary>
    /// For gene ids 3 and 4 in either order, a stored count of 2 or less is sent raised by one; in
    /// every other case the stored count is sent unchanged. A stored 2 gives 3, and a stored 3 also
    /// gives 3.
    /// </summary>
    private int getCrossTypeBreedNumber(int firstDogGeneId, int secondDogGeneId)
    {
       int mixedSpecieType = 3;
       int poodleSpecieType = 4;
       if ((firstDogGeneId == poodleSpecieType && secondDogGeneId == mixedSpecieType) ||
           (firstDogGeneId == mixedSpecieType && secondDogGeneId == poodleSpecieType))
       {
           if (PreferenceManager.getInstance().GetCrossTypeBreedCount() <= 2)
           {
              return PreferenceManager.getInstance().GetCrossTypeBreedCount() + 1; 
           }
       }
       return PreferenceManager.getInstance().GetCrossTypeBreedCount();
    }

    private void ClaimNestHandle(object jsonObject)
    {
       // The work is posted to GameScene's main-thread runner because it touches Unity objects and
       // the item data.
       GameScene.instance.RunOnMainThread(delegate
        {
            IDictionary json = (IDictionary) jsonObject;
            // The cooldown is looked up with the usage count before the increment below, so it
            // reflects earlier uses. A positive cooldown schedules a breeding-available
            // notification after that many seconds.
            ItemCoolDownDurationData nestCoolDownDurationTime = DataManager.GetInstanse().GetNestDurationCoolDownData(itemData.itemId, itemData.currentUsageCount);
            itemData.remainingCoolDownTime = nestCoolDownDurationTime.coolDownDurationTime;
            if (itemData.remainingCoolDownTime > 0)
            {
                NotificationManager.instance.SendScheduleNotification((int) itemData.remainingCoolDownTime, string.Empty,
                    StringsConstants.BREEDING_AVAILABLE_NOTIFICCATION, NotificationManager.BREEDING_AVAILABLE_NOTIFICCATION);
            }
            BirdDownloadSuccess();

            EventManager.TriggerEvent(TutorialManager.CARD_GIVEN);

            // The cross-type count and the shepherd flag are stored only when the response carries
            // those keys.
            if (json.Contains("cross_type_breed_number"))
            {
                PreferenceManager.getInstance().SetCrossTypeBreedCount(Util.OptInt(json, "cross_type_breed_number"));
            }
            if (json.Contains("got_shephard_from_cross_breed"))
            {
                PreferenceManager.getInstance().SetGotShephardFromCrossBreed(true);
            }
            
            // The incremented usage count is written back into the breed manager's nest data under
            // this item's user id.
            itemData.currentUsageCount++;
            QuestsBreedManager.GetInstance().nestsDatas[itemData.userItemId] = itemData;
        });
    }

    public void BirdDownloadSuccess()
    {
        // The order matters: SetDogsActive needs firstDog and secondDog, and breedTime is reset on
        // both data objects before all four references are cleared.
        tempNavmesh.SetActive(true);
        GetComponent<Animator>().Play(ANIM_NAME_OPEN, 0);
        SetDogsActive(true);
        firstDogData.breedTime = 0;
        secondDogData.breedTime = 0;
        firstDogData = null;
        secondDogData = null;
        firstDog = null;
        secondDog = null;
        DialogManager.GetInstance().HideLoadingScreen();
        ChangeState(Nest.FREE_NEST);
        GameScene.instance.petStatsUpdater();
        GoalManager.getInstance().HandleGoal(48, 0, 0, string.Empty);
        QuestsBreedManager.GetInstance().ClearBreedSelectedDogs();
    }

   public void InitBasketParrot(BirdData birdData)
    {
        basketParrot = birdData;
        // The basket bird's age timer starts from its egg period, and SetBubbleStates keeps the
        // ready bubble hidden until the timer runs out.
        basketParrot.ageChangeTimeSeconds = basketParrot.eggPeriod;
        DialogManager.GetInstance().HideLoadingScreen();
        GameScene.instance.petStatsUpdater();
    }

    public void BirdFromShopDownloadSuccess(BirdData birdData)
    {
        resourcesForBasketParrot = true;
        DialogManager.GetInstance().HideLoadingScreen();
    }

    /// <summary>
    /// Returns true when the basket is not occupied, that is, when nestState is FREE_NEST or
    /// FULL_NEST.
    /// </summary>
    public bool CheckBucketFullness()
    {
        bool flag = false;
        if (nestState != FULL_BASKET && nestState != FULL_NEST_BASKET)
        {
            flag = true;
        }
        return flag;
    }

    public void SpeedUpBreed()
    {
        SpinCarousel();
    }

    public void SpeedUpBusket()
    {
        ClaimBusket();
    }

   /// <summary>
   /// Promotes the basket bird to teenage with its teen period as the next timer, then clears the
   /// basket so that FULL_NEST_BASKET falls back to FULL_NEST and FULL_BASKET to FREE_NEST.
   /// </summary>
   public void ClaimBasketAndCahngeCage()
   {
       basketParrot.isBusket = false;
       basketParrot.age = BirdData.teenage;
       basketParrot.ageChangeTimeSeconds = basketParrot.teenPeriod;
       resourcesForBasketParrot = false;
       basketParrot = null;
       if (nestState == FULL_NEST_BASKET)
       {
           ChangeState(FULL_NEST);
       }
       else if (nestState == FULL_BASKET)
       {
           ChangeState(FREE_NEST);
       }
   }

   public void ClaimBusket()
   {
       DialogManager.GetInstance().ShowLoadingScreen();
       HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
       requestObject.onSuccess += ClaimBusketHandle;
       // The claim runs on the server, and ClaimBusketHandle continues on success; the loading
       // screen is hidden only in the download callback.
       HttpClientManager.getInstance().ClaimBusket(basketParrot.userBirdId, requestObject);
   }

   private void ClaimBusketHandle(object jsonObject)
   {
       GameScene.instance.RunOnMainThread(delegate
        {
            basketParrot.isBusket = false;
            basketParrot.age = BirdData.teenage;
            basketParrot.ageChangeTimeSeconds = basketParrot.teenPeriod;
            // The bird is added again with a resource download, and
            // ClaimBusketBirdResourceDownloaded is passed as its callback.
            GameScene.instance.AddBirdByDataWithResourceDownload(basketParrot, ClaimBusketBirdResourceDownloaded, false);
            EventManager.TriggerEvent(TutorialManager.CARD_SPEEDUP);
        });
   }

   public void ClaimBusketBirdResourceDownloaded(BirdData birdData)
   {
       // Removes the list entry and the scene object under the basket bird's user id, then reports
       // goals. specie and birdId go through int.Parse, which throws if either is not a number.
       GameScene.instance.RemoveBirdFromListById(basketParrot.userBirdId);
       GameScene.instance.RemoveBirdObjectByBirdId(basketParrot.userBirdId);
       GoalManager.getInstance().HandleGoal(10, 0, int.Parse(basketParrot.specie), string.Empty);
       GoalManager.getInstance().HandleGoal(1, 0, int.Parse(basketParrot.birdId), string.Empty);
       GoalManager.getInstance().HandleGoal(39, 0, basketParrot.geneId, string.Empty);
       GameScene.instance.PrepareForBirth();
       DialogManager.GetInstance().HideLoadingScreen();
   }
   /// <summary>
   /// The same basket reset as ClaimBasketAndCahngeCage but without changing the bird's age,
   /// followed by a pet stats refresh.
   /// </summary>
   public void ChangeStateAfterClaimBusket()
   {
       resourcesForBasketParrot = false;
       basketParrot = null;
       if (nestState == FULL_NEST_BASKET)
       {
           ChangeState(FULL_NEST);
       }
       else if(nestState == FULL_BASKET)
       {
           ChangeState(FREE_NEST);
       }
       
       GameScene.instance.petStatsUpdater();
   }

    /// <summary>
    /// Hiding (false) needs both dogs set: a dog no longer in the scene's bird list is destroyed
    /// and its reference cleared, and any other dog is just deactivated. Showing (true) completes
    /// each present dog's BreedInterruption action instead. In both cases, any remaining dog not
    /// flagged onlyDogObject restarts currency collection.
    /// </summary>
    public void SetDogsActive(bool flag)
    {
        if (!flag)
        {
            if (GameScene.instance.getBirdById(firstDog.dogData.userBirdId) == null)
            {
                Destroy(firstDog.gameObject);
                firstDog = null;
            }
            else
            {
                firstDog.gameObject.SetActive(flag);
            }
            if (GameScene.instance.getBirdById(secondDog.dogData.userBirdId) == null)
            {
                Destroy(secondDog.gameObject);
                secondDog = null;
            }
            else
            {
                secondDog.gameObject.SetActive(flag);
            }
        }
        else
        {
            if (firstDog != null)
            {
                firstDog.GetCurActionByType<BreedInterruption>().ActionComplete(false, true);   
            }
            if (secondDog != null)
            {
                secondDog.GetCurActionByType<BreedInterruption>().ActionComplete(false, true);
            }
        }

       if (firstDog != null && !firstDog.gameObject.GetComponent<DogAI>().dogData.onlyDogObject)
       {
           firstDog.gameObject.GetComponent<CurrencyCollector>().ClaimAndStart();   
       }
       
       if (secondDog != null && !secondDog.gameObject.GetComponent<DogAI>().dogData.onlyDogObject)
       {
           secondDog.gameObject.GetComponent<CurrencyCollector>().ClaimAndStart();
       }
    }
    /// <summary>
    /// In dog house view this opens the nest selector; in any other view it only shows a toast.
    /// </summary>
    public override void Interact()
    {
        base.Interact();

        if (Global.currentViewMode == Consts.DOG_HOUSE_MODE)
        {
            GameScene.instance.initNestSelector();
        }
        else
        {
            Util.ShowToastMassage(StringsConstants.cantSeeFriendsNest, Color.white, UtilConstants.TOAST_TIME);        
        }
    }

   /// <summary>
   /// Stores the pair and their data, clears canShowBubble and disables the temporary navmesh. A
   /// positive breedTime on the first dog schedules a completion notification after that many
   /// seconds.
   /// </summary>
   public void InitDogs(DogAI fDog, DogAI sDog)
    {
        firstDog = fDog;
        secondDog = sDog;
        firstDogData = fDog.dogData;
        secondDogData = sDog.dogData;
        canShowBubble = false;
        tempNavmesh.SetActive(false);

        if (firstDogData.breedTime > 0)
        {
            NotificationManager.instance.SendScheduleNotification((int)firstDogData.breedTime, string.Empty,
                string.Format(StringsConstants.BREEDING_COMLETED_NOTIFICCATION, firstDogData.name, secondDogData.name),
                NotificationManager.BREEDING_COMLETED_NOTIFICCATION);
        }
    }

    /// <summary>
    /// Receives the name of the finished animation. "open" allows the bubble again; "close" hides
    /// the dogs, restores the temporary navmesh and starts the breed in the breed manager.
    /// </summary>
    public void AnimationCompleteEvent(string animName)
    {
        if (animName.Equals(ANIM_NAME_OPEN))
        {
            canShowBubble = true;
        }
        else if (animName.Equals(ANIM_NAME_CLOSE))
        {
            SetDogsActive(false);
            tempNavmesh.SetActive(true);
            QuestsBreedManager.GetInstance().StartBreed();
        }
    }

    /// <summary>
    /// Aborts a breed in progress: it resets the arrival slots, stops both dogs' actions, shows a
    /// toast and returns to interaction mode.
    /// </summary>
    public void Blocked()
    {
        cantMoveFlag = true;
        canShowBubble = true;
        inNest[0] = false;
        inNest[1] = false;
        inNestCnt = 0;

        Util.ShowToastMassage(StringsConstants.nestBlocked, Color.white, UtilConstants.TOAST_TIME);
        DogActionComplete(firstDog);
        DogActionComplete(secondDog);
        GameModeManager.instance.SetInteractionMode();
    }

   /// <summary>
   /// A null dog is ignored. If the dog's body-layer action is a BreedInterruption, it is marked
   /// unable to move and completed; otherwise the interruption on the dog's global action is
   /// cancelled.
   /// </summary>
   public void DogActionComplete(DogAI dog)
   {
       if (dog != null)
       {
           BreedInterruption breedInt = dog.GetCurActionByType<BreedInterruption>(dog.locomotion.body_layer) as BreedInterruption;
           if (breedInt != null)
           {
               breedInt.cannotMove = true;
               breedInt.ActionComplete(false, true);
           }
           else
           {
               dog.GetCurGlobalAction().CancelInterruption();
           }
       }
   }

   /// <summary>
   /// Each call records one dog's arrival in the first empty slot. When both slots are filled, UI
   /// touches are enabled again, both dogs' breed actions start, the slots reset and the close
   /// animation plays, and its completion event continues the breed.
   /// </summary>
   public void InNest()
    {
        for (int i = 0; i < inNest.Length; i++)
        {
            if (!inNest[i])
            {
                inNest[i] = true;
                inNestCnt++;
                break;
            }
        }

        if (inNestCnt == inNest.Length)
        {
            InputController.GetInstance().EnableUITouches();

            BreedInterruption breedInt = firstDog.GetCurActionByType<BreedInterruption>(firstDog.locomotion.body_layer) as BreedInterruption;
            if(breedInt != null)
                breedInt.StartBreed();

            breedInt = secondDog.GetCurActionByType<BreedInterruption>(secondDog.locomotion.body_layer) as BreedInterruption;
            if (breedInt != null)
                breedInt.StartBreed();

            inNest[0] = false;
            inNest[1] = false;
            inNestCnt = 0;

            GetComponent<Animator>().Play(ANIM_NAME_CLOSE, 0);
        }
    }

    /// <summary>
    /// The bubbles sit under the UI camera rather than under the nest, so they are destroyed here
    /// directly. Only nestBubble is tested because initBubbles creates both bubbles together.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (nestBubble != null)
        {
            DestroyImmediate(nestBubble.gameObject);
            DestroyImmediate(basketBubble.gameObject);
        }
    }
}
