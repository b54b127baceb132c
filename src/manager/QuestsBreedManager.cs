/*
 * Selects two birds for breeding in a quest dialog, brings both into the user's first cage
 * (cages[0]), walks them to a nest and sends the breed request. A lazily created singleton holds
 * the shared state: the selected BirdData list, the nest, the firstDog/secondDog objects and the
 * breedingIsStarted flag. A one-second timer created in the constructor counts down nest
 * cooldowns. On the same tick, once both pet objects exist and breedingIsStarted is set, it hands
 * them to DogsReadyToBreed. When the current cage is not the first cage, the code requests the
 * first cage's info and polls cageInited with a 0.3-second timer before going on with
 * BirdDownloadSuccess or SpeedUp. Network callbacks run their work on the main thread through
 * RunOnMainThread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using data;
using UnityEngine;
using util;

namespace manager
{
    public class QuestsBreedManager
    {
        /// <summary>
        /// Invoked with the BirdData once its resources are ready and AddPetByData has built its
        /// GameObject.
        /// </summary>
        public delegate void BirdResourcesDownloadCompleted(BirdData birdData);

        /// <summary>
        /// The single shared instance. ClearInstance drops it, so the next GetInstance call builds
        /// a fresh manager and registers a fresh manager timer.
        /// </summary>
        private static QuestsBreedManager instance;
        /// <summary>
        /// Sum of the selected birds' train points, rewritten by CalculateBreedingPoint.
        /// SetChildGeneAndRouletteTile uses it to pick a roulette tier.
        /// </summary>
        public int trainPoint = 0;
        /// <summary>
        /// The 0.3-second poll timer created for each cage switch. TimerComplete removes it from
        /// the scene once cageInited is seen.
        /// </summary>
        private Timer timer;
        /// <summary>
        /// Counts selected birds that are not yet in place. InitBreeding and BirdDownloadSuccess
        /// increment it for each missing bird, and SwitchDogCageHandle decrements it and switches
        /// cage when it reaches exactly 0.
        /// </summary>
        private int changedCageParrot = 0;
        private bool fromFirstCage;
        /// <summary>
        /// Chooses the TimerComplete branch: true runs SpeedUp after the switch, false runs
        /// BirdDownloadSuccess. The flag is reset as soon as it is consumed.
        /// </summary>
        private bool claimBreedFromOtherCage;
        private Timer managerTimer;
        private bool firstDogContains = true;
        private bool secondDogContains = true;
        /// <summary>
        /// Shared list of bird/cage dictionaries appended to by AddPetMultipleCage. InitBreeding
        /// clears it, so entries accumulate only between clears.
        /// </summary>
        private IList petsJson = new ArrayList();
        /// <summary>
        /// Nest item data keyed by string. Each manager tick lowers every entry's
        /// remainingCoolDownTime, but InitBreeding only examines the first entry it enumerates.
        /// </summary>
        public Dictionary<string, ItemData> nestsDatas = new Dictionary<string, ItemData>();
        /// <summary>
        /// Most methods index entries 0 and 1 directly, so they assume exactly two birds are
        /// selected.
        /// </summary>
        public List<BirdData> breedSelectedDogs = new List<BirdData>();
        /// <summary>
        /// Overrides a bird's own oldCageId in BackToOldCage, keyed by userBirdId. The entry is
        /// removed once it has been used.
        /// </summary>
        private Dictionary<string, int> bufferOldCageIds = new Dictionary<string, int>();


        private QuestsBreedManager()
        {
            // Registered with the scene's updateables as soon as the singleton is first built, so
            // GameScene.instance must already exist before the first GetInstance call. The timer
            // drives ManagerTimerComplete.
            managerTimer = new Timer(1.0f, true, true);
            managerTimer.completeTimerHandler += new TimerCompleteHandler(ManagerTimerComplete);
            GameScene.instance.AddUpdateable(managerTimer);
        }

        public Nest nest { get; set; }

        public GameObject firstDog { get; set; }

        public GameObject secondDog { get; set; }

        public bool breedingIsStarted { get; set; }

        public static QuestsBreedManager GetInstance()
        {
            if (instance == null)
            {
                instance = new QuestsBreedManager();
            }
            return instance;
        }

        public static void ClearInstance()
        {
            instance = null;
        }

        /// <summary>
        /// Polled every 0.3 seconds after a cage switch and does nothing until cageInited becomes
        /// true. It resets the flag first, so a later tick that fires before the timer is removed
        /// does not dispatch again. The timer is then removed, so the follow-up action runs once
        /// per switch.
        /// </summary>
        public void TimerComplete()
        {
            if (DataManager.GetInstanse().cageInited)
            {
                DataManager.GetInstanse().cageInited = false;
                if (!claimBreedFromOtherCage)
                {
                    GameScene.instance.RunOnMainThread(delegate()
                    {
                        this.BirdDownloadSuccess();
                    });
                }
                else
                {
                    claimBreedFromOtherCage = false;
                    GameScene.instance.RunOnMainThread(delegate()
                    {
                        this.SpeedUp();
                    });
                }
                GameScene.instance.RemoveUpdateable(timer);
            }
        }

        /// <summary>
        /// The break at the end of the loop body means only the first enumerated nest entry decides
        /// the outcome. With an empty nestsDatas nothing happens and no toast is shown.
        /// </summary>
        public void InitBreeding()
        {
            foreach (KeyValuePair<string, ItemData> pair in nestsDatas)
            {
                if (pair.Value.remainingCoolDownTime <= 0)
                {
                    // A full nest, with or without a basket, blocks a new breed even when the
                    // cooldown has run out.
                    if (GetInstance().nest.nestState == Nest.FULL_NEST || GetInstance().nest.nestState == Nest.FULL_NEST_BASKET)
                    {
                        Util.ShowToastMassage(StringsConstants.nestIsFull,
                            Color.white, UtilConstants.TOAST_TIME);
                        return;
                    }

                    firstDogContains = true;
                    secondDogContains = true;

                    if (breedSelectedDogs.Count == 2)
                    {
                        // Starts preloading the child carousel images for this pair before the
                        // birds are positioned.
                        LoadImagesForCarousel();
                        // Arms ManagerTimerComplete, which waits until firstDog and secondDog are
                        // both non-null before moving them to the nest.
                        breedingIsStarted = true;
                        // The current cage is the first cage, so the birds already in the scene
                        // can be used directly.
                        if (DataManager.GetInstanse().GetUserCurCage().userCageId.Equals(DataManager.GetInstanse().userData.cages[0].userCageId))
                        {
                            fromFirstCage = true;
                            firstDog = GameScene.instance.getBirdById(breedSelectedDogs[0].userBirdId);
                            secondDog = GameScene.instance.getBirdById(breedSelectedDogs[1].userBirdId);
                            // Any bird missing from the scene is counted and downloaded.
                            // AddPetByData later assigns the missing object. Example: first found
                            // and second missing gives changedCageParrot 1 and one download.
                            if (firstDog == null || secondDog == null)
                            {
                                changedCageParrot = 0;
                                if (firstDog == null)
                                {
                                    changedCageParrot++;
                                }
                                if (secondDog == null)
                                {
                                    changedCageParrot++;
                                }

                                petsJson.Clear();

                                if (firstDog == null)
                                {
                                    DownloadPetResource(breedSelectedDogs[0], PetAdded);
                                }
                                if (secondDog == null)
                                {
                                    DownloadPetResource(breedSelectedDogs[1], PetAdded);
                                }
                            }
                        }
                        else
                        {
                            // Not in the first cage: the poll timer is started before SwitchCage,
                            // so TimerComplete calls BirdDownloadSuccess once the first cage has
                            // initialized.
                            timer = new Timer(0.3f, true, true);
                            timer.completeTimerHandler += new TimerCompleteHandler(TimerComplete);
                            GameScene.instance.AddUpdateable(timer);
                            fromFirstCage = false;
                            changedCageParrot = 0;
                            SwitchCage();
                        }
                    }
                    else
                    {
                        Util.ShowToastMassage(StringsConstants.selectBirdsToBreed,
                            Color.white, UtilConstants.TOAST_TIME);
                    }
                }
                else
                {
                    Util.ShowToastMassage(StringsConstants.breeding_is_blocked,
                        Color.white, UtilConstants.TOAST_TIME);
                }
                break;
            }
        }

        /// <summary>
        /// If the bundle under the "dog" key for the bird's bundleName is already loaded, the pet
        /// is created and onComplete fires synchronously. Otherwise both run later from the
        /// download callback. An exception thrown by the download call itself is only logged. In
        /// that case no pet is assigned, so ManagerTimerComplete never proceeds with that pair.
        /// </summary>
        public void DownloadPetResource(object data, BirdResourcesDownloadCompleted onComplete)
        {
            BirdData birdData = (BirdData)data;
            var key = Util.getBundleKey("dog", birdData.bundleName);

            if (AssetBundleManager.GetInstance().loadedObjectRefs.ContainsKey(key))
            {
                AddPetByData(birdData);
                if (onComplete != null)
                {
                    onComplete(birdData);
                }
            }
            else
            {
                try
                {
                    loader.DataLoader.getInstance().DownloadBirdAssetBundle(birdData, () =>
                        {
                            AddPetByData(birdData);
                            if (onComplete != null)
                            {
                                onComplete(birdData);
                            }
                        }
                        );
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }

            }

        }

        /// <summary>
        /// Builds the scene object for a bird and assigns it to firstDog or secondDog by matching
        /// userBirdId against both selected entries. This needs breedSelectedDogs to hold two
        /// entries.
        /// </summary>
        public void AddPetByData(object data)
        {
            BirdData birdData = (BirdData)data;
            GameObject pet = null;
            texturePacker.TextureAtlas shadowAtlas = null;
            IList<texturePacker.AtlasRegion> shadowTextureRegions = null;
            // Train points are recomputed before the object is built from this data.
            birdData.CalculateTrainPoint();

            // A bird that is not an egg gets a full creature from the bundle, which is activated
            // here. An egg gets a bare GameObject carrying an Egg component bound to the data.
            if (birdData.age != BirdData.egg)
            {
                pet = AssetBundleManager.GetInstance().createDog(birdData, false);
                pet.SetActive(true);
            }
            else
            {
                pet = new GameObject();
                Egg eggPet = pet.AddComponent<Egg>();
                eggPet.dogData = birdData;
            }

            if (breedSelectedDogs[0].userBirdId.Equals(birdData.userBirdId))
            {
                firstDog = pet;
            }

            if (breedSelectedDogs[1].userBirdId.Equals(birdData.userBirdId))
            {
                secondDog = pet;
            }
        }

        /// <summary>
        /// Appends one dictionary with keys user_parrot_id, user_cage_id and old_cage_id to the
        /// shared petsJson. It returns that same list, so the result holds every entry added since
        /// the last clear.
        /// </summary>
        private IList AddPetMultipleCage(string petId, string cageId, int oldCageId)
        {
            IDictionary petCageDic = new Hashtable();
            petCageDic.Add("user_parrot_id", petId);
            petCageDic.Add("user_cage_id", cageId);
            petCageDic.Add("old_cage_id", oldCageId);
            petsJson.Add(petCageDic);
            return petsJson;
        }

        /// <summary>
        /// Handles a response whose "user_parrot_ids" value must be a List&lt;object&gt;. In the
        /// first cage, each id's data is taken out of DataManager and re-added to the scene with a
        /// resource download. In any other cage, the data is moved to cage index 0 instead.
        /// </summary>
        private void SwitchDogCageHandle(object jsonObject)
        {
            GameScene.instance.RunOnMainThread(delegate()
            {
                IDictionary result = (IDictionary)jsonObject;
                IList<object> dogIdsList = (List<object>)result["user_parrot_ids"];
                BirdData birdData = null;
                if (DataManager.GetInstanse().GetUserCurCage().userCageId.Equals(DataManager.GetInstanse().userData.cages[0].userCageId))
                {
                    for (int i = 0; i < dogIdsList.Count; i++)
                    {
                        birdData = DataManager.GetInstanse().RemoveDogByUserDogId(dogIdsList[i].ToString());
                        GameScene.instance.AddBirdByDataWithResourceDownload(birdData, PetAdded, false);
                    }
                }
                else
                {
                    for (int i = 0; i < dogIdsList.Count; i++)
                    {
                        changedCageParrot--;
                        birdData = DataManager.GetInstanse().RemoveDogByUserDogId(dogIdsList[i].ToString());
                        DataManager.GetInstanse().AddDogDataByCageIndex(birdData, 0);
                        // The switch happens only when the counter lands exactly on 0. Example:
                        // starting at 2 with two ids gives 1 and then 0, so there is one
                        // SwitchCage call.
                        if (changedCageParrot == 0)
                        {
                            SwitchCage();
                        }
                    }
                }
            });

        }

        /// <summary>
        /// Used for claim and speed-up when the user is not in the first cage. The flag set here
        /// makes TimerComplete call SpeedUp after the first cage loads.
        /// </summary>
        public void SwitchCageForClaimBreed()
        {
            try
            {
                claimBreedFromOtherCage = true;
                // Cleared before the request so that polling waits for the newly requested cage
                // rather than acting on an earlier true value.
                DataManager.GetInstanse().cageInited = false;
                DialogManager.GetInstance().ShowLoadingBlackScreen();
                GameScene.instance.cageSetUserCageId = DataManager.GetInstanse().userData.cages[0].userCageId;
                HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
                requestObject.onSuccess += new HttpClientManager.RequestOnSuccess(SwitchCageForClaimBreedSuccess);
                HttpClientManager.getInstance().SetSyncUserCageId(DataManager.GetInstanse().userData.cages[0].userCageId);
                HttpClientManager.getInstance().getCageInfo(requestObject);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Registers the poll timer before handing the response to the scene, so polling is already
        /// running whenever cageInited becomes true.
        /// </summary>
        public void SwitchCageForClaimBreedSuccess(object jsonObject)
        {
            timer = new Timer(0.3f, true, true);
            timer.completeTimerHandler += new TimerCompleteHandler(TimerComplete);
            GameScene.instance.AddUpdateable(timer);
            GameScene.instance.getCageInfoSuccess(jsonObject);
        }

        /// <summary>
        /// Same request as SwitchCageForClaimBreed but without the claim flag. InitBreeding creates
        /// the poll timer itself before calling this method.
        /// </summary>
        public void SwitchCage()
        {
            try
            {
                DataManager.GetInstanse().cageInited = false;
                DialogManager.GetInstance().ShowLoadingBlackScreen();
                GameScene.instance.cageSetUserCageId = DataManager.GetInstanse().userData.cages[0].userCageId;
                HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
                requestObject.onSuccess += new HttpClientManager.RequestOnSuccess(GetCageInfoSuccess);
                HttpClientManager.getInstance().SetSyncUserCageId(DataManager.GetInstanse().userData.cages[0].userCageId);
                HttpClientManager.getInstance().getCageInfo(requestObject);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        public void GetCageInfoSuccess(object jsonObject)
        {
            GameScene.instance.getCageInfoSuccess(jsonObject);
        }

        /// <summary>
        /// Intentionally empty completion passed to downloads, whose useful work happens in
        /// AddPetByData.
        /// </summary>
        public void PetAdded(BirdData dogData)
        {
        }

        /// <summary>
        /// Runs after the switch to the first cage. Each selected bird not listed in cage index 0
        /// is counted and downloaded. A bird already present is looked up in the scene and
        /// reactivated.
        /// </summary>
        public void BirdDownloadSuccess()
        {
            if (!DataManager.GetInstanse().CheckCageContainsDog(breedSelectedDogs[0].userBirdId, 0))
            {
                changedCageParrot++;
                DownloadPetResource(breedSelectedDogs[0], PetAdded);
            }
            else
            {
                firstDog = GameScene.instance.getBirdById(breedSelectedDogs[0].userBirdId);
                firstDog.SetActive(true);
            }

            if (!DataManager.GetInstanse().CheckCageContainsDog(breedSelectedDogs[1].userBirdId, 0))
            {
                changedCageParrot++;
                DownloadPetResource(breedSelectedDogs[1], PetAdded);
            }
            else
            {
                secondDog = GameScene.instance.getBirdById(breedSelectedDogs[1].userBirdId);
                secondDog.SetActive(true);
            }
        }

        /// <summary>
        /// breedingIsStarted is cleared first, so the manager timer does not retry next tick even
        /// if the birds refuse the interruption.
        /// </summary>
        private void DogsReadyToBreed(GameObject firstDog, GameObject secondDog)
        {
            breedingIsStarted = false;
            if (firstDog != null && secondDog != null)
            {
                // Both birds must accept their BreedInterruption, otherwise neither is moved and
                // the nest is flagged as unable to move.
                if (firstDog.GetComponent<DogAI>().CanInterrupt(firstDog.GetComponent<DogAI>().GetInterruptionByType<BreedInterruption>(), -1) &&
                    secondDog.GetComponent<DogAI>().CanInterrupt(secondDog.GetComponent<DogAI>().GetInterruptionByType<BreedInterruption>(), -1))
                {
                    //stop claim for breeder dogs
                    if (firstDog.GetComponent<CurrencyCollector>() != null)
                    {
                        // Claims and blocks any currency collector on each breeder before it
                        // leaves for the nest.
                        firstDog.GetComponent<CurrencyCollector>().ClaimAndBlock();
                    }
                    if (secondDog.GetComponent<CurrencyCollector>() != null)
                    {
                        secondDog.GetComponent<CurrencyCollector>().ClaimAndBlock();
                    }

                    nest.InitDogs(firstDog.GetComponent<DogAI>(), secondDog.GetComponent<DogAI>());

                    Transform firstTargetPosition, secondTargetPosition;
                    // If either nest position is missing, both birds walk to the nest's own
                    // transform.
                    if (nest.firstPosTransform != null && nest.secondPosTransform != null)
                    {
                        firstTargetPosition = nest.firstPosTransform;
                        secondTargetPosition = nest.secondPosTransform;
                    }
                    else
                    {
                        firstTargetPosition = secondTargetPosition = nest.transform;
                    }

                    firstDog.GetComponent<DogAI>().Interrupt(firstDog.GetComponent<DogAI>().GetInterruptionByType<BreedInterruption>(),
                            new ActionParameters().Append(ActionParametersKeys.targetTransform, firstTargetPosition));

                    secondDog.GetComponent<DogAI>().Interrupt(secondDog.GetComponent<DogAI>().GetInterruptionByType<BreedInterruption>(),
                            new ActionParameters().Append(ActionParametersKeys.targetTransform, secondTargetPosition));

                    GameModeManager.instance.SetBreedMode();
                }
                else
                {
                    GetInstance().nest.cantMoveFlag = true;
                    Util.ShowToastMassage(StringsConstants.nestBlocked,
                        Color.white, UtilConstants.TOAST_TIME);
                }
            }
        }

        /// <summary>
        /// Sends the breed request with a random gender and name. The goal progress below is
        /// recorded at once, without waiting for the response.
        /// </summary>
        public void StartBreed()
        {
            HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
            requestObject.onSuccess += new HttpClientManager.RequestOnSuccess(BreedHandle);
            // Random.Range with int arguments excludes the upper bound, so the +1 makes male a
            // possible result.
            int gender = UnityEngine.Random.Range(BirdData.female, BirdData.male + 1);
            string name;
            if (gender == BirdData.male)
            {
                name = Util.GetRandomMaleName();
            }
            else
            {
                name = Util.GetRandomFemaleName();
            }
            int breedType = 0;
            HttpClientManager.getInstance().BreedBirds(breedSelectedDogs[0].userBirdId,
                breedSelectedDogs[1].userBirdId,
                name, gender.ToString(), breedType, requestObject);

            // goal
            GoalManager.getInstance().HandleGoal((int)Goal.GoalCriteria.BREED, 0);
            // The first parent's specie string is parsed with Int32.Parse, which throws if it is
            // not an integer.
            GoalManager.getInstance().HandleGoal((int)Goal.GoalCriteria.BREED_SPECIE, 0,
                                Int32.Parse(breedSelectedDogs[0].specie), string.Empty);
            GoalManager.getInstance().HandleGoal((int)Goal.GoalCriteria.BREED_GENEID, 0,
                                breedSelectedDogs[0].geneId, breedSelectedDogs[1].geneId.ToString());
        }

        /// <summary>
        /// Applies the successful breed on the main thread. The tutorial events fire only in
        /// tutorial mode.
        /// </summary>
        private void BreedHandle(object jsonObject)
        {
            GameScene.instance.RunOnMainThread(delegate()
            {
            if (InputController.instance.isTutorialMode)
            {
                EventManager.TriggerEvent(TutorialManager.BREED_STARTED);
                EventManager.TriggerEvent(TutorialManager.DOGS_BREED);
                PreferenceManager.getInstance().SetTutorialFirstBreed(true);
            }

            // The breed duration is the sum of both parents' periods, for example 3600 + 1800 =
            // 5400. It is written to the selected data and to the nest's dog data.
            int breedTime = breedSelectedDogs[0].breedPeriod + breedSelectedDogs[1].breedPeriod;

            breedSelectedDogs[0].breedTime = breedTime;
            breedSelectedDogs[1].breedTime = breedTime;

            if (nest.firstDog != null)
            {
                nest.firstDog.dogData.breedTime = breedTime;
            }

            if (nest.secondDog != null)
            {
                nest.secondDog.dogData.breedTime = breedTime;
            }

            string childGeneId = Util.GetChildGeneIdByParentsGenes(breedSelectedDogs[0].geneId, breedSelectedDogs[1].geneId);

            AnalyticsManager.instance.LogCreaturesBreedEvent(breedSelectedDogs[0], breedSelectedDogs[1], nest.itemData.itemId, childGeneId);

            // The nest is marked full here, which makes InitBreeding and both clear methods leave
            // the selection alone.
            nest.ChangeState(Nest.FULL_NEST);

            GameModeManager.instance.SetInteractionMode();

            // Updating Currencies
            GameScene.instance.petStatsUpdater();
            });
        }

        /// <summary>
        /// Adds the bird without a duplicate or count check, refreshes the dialog and the point
        /// total, and computes the child preview once two birds are selected.
        /// </summary>
        public void AddToBreedSelectedDogs(BirdData dogData, QuestStoryItem questStoryItem)
        {
            breedSelectedDogs.Add(dogData);
            GameScene.instance.questStoryDialog.SelectDogForBreed(dogData, questStoryItem);

            CalculateBreedingPoint();
            GameScene.instance.questStoryDialog.SetBreedPointsText(trainPoint);

            if (breedSelectedDogs.Count == 2)
            {
                SetChildGeneAndRouletteTile();
            }
        }

        /// <summary>
        /// The left slot is checked before the right, so only one dialog slot is cleared.
        /// List.Remove drops only the first equal entry.
        /// </summary>
        public void RemoveBreedSelectedDogs(BirdData dogData)
        {
            if (GameScene.instance.questStoryDialog.selectedBreedLeft.dogData != null &&
                GameScene.instance.questStoryDialog.selectedBreedLeft.dogData.Equals(dogData))
            {
                GameScene.instance.questStoryDialog.selectedBreedLeft.InitBreedEmptyView();
                GameScene.instance.questStoryDialog.breedFirstGeneImage.spriteName = string.Empty;
            }
            else if (GameScene.instance.questStoryDialog.selectedBreedRight.dogData != null &&
                GameScene.instance.questStoryDialog.selectedBreedRight.dogData.Equals(dogData))
            {
                GameScene.instance.questStoryDialog.selectedBreedRight.InitBreedEmptyView();
                GameScene.instance.questStoryDialog.breedSecondGeneImage.spriteName = string.Empty;
            }

            breedSelectedDogs.Remove(dogData);
            CalculateBreedingPoint();

            GameScene.instance.questStoryDialog.ResetBreedInfo();

            GameScene.instance.questStoryDialog.SetBreedPointsText(trainPoint);
        }

        /// <summary>
        /// Each bird's value is cast to int before it is added, so any fractional part is dropped
        /// per bird. An empty selection gives 0.
        /// </summary>
        public int CalculateBreedingPoint()
        {
            trainPoint = 0;
            for (int i = 0; i < breedSelectedDogs.Count; i++)
            {
                trainPoint += (int)breedSelectedDogs[i].trainPoint;
            }
            return trainPoint;
        }

        /// <summary>
        /// Builds "TierName: GeneName" from the roulette tier for trainPoint and the child gene id,
        /// which is parsed and used as an index into geneIdNames. The parse and the lookup both
        /// need exactly two selected birds.
        /// </summary>
        public string SetChildGeneAndRouletteTile()
        {
            string result = string.Empty;
            List<RouletteData> tireDataList = DataManager.GetInstanse().userData.configData.rouletteDataList;
            int tireDataListIndex = Util.GetRouletteTireIndexByPoints(trainPoint);
            result += tireDataList[tireDataListIndex].name;
            int childDataIndex = Int32.Parse(Util.
                GetChildGeneIdByParentsGenes(breedSelectedDogs[0].geneId, breedSelectedDogs[1].geneId));
            result = result + ": " + DataManager.GetInstanse().userData.configData.geneIdNames[childDataIndex];

            //Child data
            GameScene.instance.questStoryDialog.SetBreedGeneTextAndImage(result, childDataIndex);

            //Child next data
            if (tireDataListIndex < (tireDataList.Count - 1))
            {
                string moreFor = (tireDataList[tireDataListIndex + 1].point - trainPoint) +
                    StringsConstants.MORE_FOR + tireDataList[tireDataListIndex + 1].name;
                GameScene.instance.questStoryDialog.SetBreedMoreText(moreFor);
                GameScene.instance.questStoryDialog.breedresultContainer.gameObject.SetActive(true);
            }
            return result;
        }

        /// <summary>
        /// The feather cost depends on the nest's first bird's remaining breedTime. Outside the
        /// first cage, the claim-flagged switch leads TimerComplete to call SpeedUp once the cage
        /// has loaded.
        /// </summary>
        public void SpeedUpBreedClick()
        {
            int speedFeather = Util.CalculateSpeedUpFeatherBasedOnRemainingTime(nest.firstDogData.breedTime);

            if (DataManager.GetInstanse().userData.feather >= speedFeather)
            {
                if (DataManager.GetInstanse().GetUserCurCage().userCageId.Equals(DataManager.GetInstanse().userData.cages[0].userCageId))
                {
                    SpeedUp();
                }
                else
                {
                    SwitchCageForClaimBreed();
                }
            }
            else
            {
                DialogManager.GetInstance().ShowBuyFeatherDialog();
            }
        }

        /// <summary>
        /// The cost is recomputed here because time may pass during a cage switch. The analytics
        /// log and DoAction both use this fresh value before the completion dialog opens.
        /// </summary>
        private void SpeedUp()
        {
            int speedFeather = Util.CalculateSpeedUpFeatherBasedOnRemainingTime(nest.firstDogData.breedTime);

            AnalyticsManager.instance.LogSpeedUpEvent(AnalyticsManager.EVENT_BREED_SPEED_UP,
                                speedFeather,
                                nest.firstDogData.breedTime);
            // Action Manager
            ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_BREED_CLAIM, speedFeather, false);

            DialogManager.GetInstance().ShowBreedCompleteDialog(nest);
        }

        /// <summary>
        /// Outside the first cage this goes through the claim switch, which ends in SpeedUp. That
        /// path runs the ACTION_BREED_CLAIM action before showing the same dialog.
        /// </summary>
        public void ClaimBreed()
        {
            if (DataManager.GetInstanse().GetUserCurCage().userCageId.Equals(DataManager.GetInstanse().userData.cages[0].userCageId))
            {
                DialogManager.GetInstance().ShowBreedCompleteDialog(nest);
            }
            else
            {
                SwitchCageForClaimBreed();
            }
        }

        /// <summary>
        ///  This Method Clear Breed Selected Dogs When Nest Is Not Full.
        ///  User Can Close QSD.
        /// </summary>
        public void ClearForBreedingTab()
        {
            // Unlike ClearBreedSelectedDogs, this leaves each bird's isBreeding flag as it is.
            if (GetInstance().nest.nestState != Nest.FULL_NEST &&
                GetInstance().nest.nestState != Nest.FULL_NEST_BASKET)
            {
                breedSelectedDogs.Clear();
            }
        }

        /// <summary>
        /// This Method Clear Breed Selected Dogs When Nest Is Not Full.
        /// User Can Return To World From InteractionsMode
        /// </summary>
        public void ClearBreedSelectedDogs()
        {
            // Resets isBreeding on every selected bird before emptying the list.
            if (GetInstance().nest.nestState != Nest.FULL_NEST &&
                GetInstance().nest.nestState != Nest.FULL_NEST_BASKET)
            {
                for (int i = 0; i < breedSelectedDogs.Count; i++)
                {
                    breedSelectedDogs[i].isBreeding = false;
                }
                breedSelectedDogs.Clear();
            }
        }

        /// <summary>
        /// Moves each returned bird out of the scene and back into the data of its old cage. A
        /// buffered cage id takes precedence over the bird's own value.
        /// </summary>
        private void BackToOldCage(object jsonObject)
        {
            GameScene.instance.RunOnMainThread(delegate()
            {
                IDictionary result = (IDictionary)jsonObject;
                IList<object> dogIdsList = (List<object>)result["user_parrot_ids"];

                for (int i = 0; i < dogIdsList.Count; i++)
                {
                    BirdData birdData = GameScene.instance.RemoveBirdById(dogIdsList[i]);
                    if (bufferOldCageIds.ContainsKey(birdData.userBirdId))
                    {
                        birdData.oldCageId = bufferOldCageIds[birdData.userBirdId];
                    }
                    // The cage is looked up before oldCageId is zeroed, since zeroing first would
                    // lose the target cage.
                    CageData cageData = DataManager.GetInstanse().GetCageByUserCageId(birdData.oldCageId.ToString());
                    birdData.oldCageId = 0;
                    bufferOldCageIds.Remove(birdData.userBirdId);
                    cageData.birdDataList.Add(birdData);
                }
            });
        }

        /// <summary>
        /// Runs every second. The birds are activated before DogsReadyToBreed and the cooldown
        /// countdown runs on every tick.
        /// </summary>
        private void ManagerTimerComplete()
        {
            if (breedingIsStarted && firstDog != null && secondDog != null)
            {
                firstDog.SetActive(true);
                secondDog.SetActive(true);
                DogsReadyToBreed(firstDog, secondDog);
            }

            SetNextBreedTimer();
        }

        /// <summary>
        /// Lowers every nest's cooldown by one per call, stopping at 0. Each nest's value is pushed
        /// to whichever dialogs are open, so with several nests the last one enumerated is what
        /// stays shown.
        /// </summary>
        public void SetNextBreedTimer()
        {
            foreach (KeyValuePair<string, ItemData> pair in nestsDatas)
            {
                if (pair.Value.remainingCoolDownTime > 0)
                {
                    pair.Value.remainingCoolDownTime--;
                }

                if (GameScene.instance.questStoryDialog.IsOpen)
                {
                    GameScene.instance.questStoryDialog.SetNextBreedTimer((long)pair.Value.remainingCoolDownTime);
                }
                if (GameScene.instance.nestPropetiesDialogScript.IsOpen)
                {
                    GameScene.instance.nestPropetiesDialogScript.
                        SetNextBreedTimerLabel((long)pair.Value.remainingCoolDownTime);
                }
            }
        }

        /// <summary>
        /// Restores a pair that is already breeding. Any list without exactly two entries is
        /// ignored. The caller's list becomes the selection itself.
        /// </summary>
        public void SetBreedSelectedDogs(List<BirdData> bDogs)
        {
            if (bDogs.Count == 2)
            {
                breedSelectedDogs = bDogs;
                if (breedSelectedDogs.Count > 0 && nest != null)
                {
                    GameObject go = null;
                    DogAI ai = null;
                    for (int i = 0; i < breedSelectedDogs.Count; i++)
                    {
                        go = GameScene.instance.getBirdById(breedSelectedDogs[i].userBirdId);
                        if (go != null)
                        {
                            // Each found object fills the first empty slot of firstDog and
                            // secondDog and is set to its breed action. An already assigned pair
                            // keeps its objects.
                            if (firstDog == null)
                            {
                                firstDog = go;
                                ai = firstDog.GetComponent<DogAI>();
                                ai.SetAction(ai.GetInterruptionByType<BreedInterruption>());
                            }
                            else if (secondDog == null)
                            {
                                secondDog = go;
                                ai = secondDog.GetComponent<DogAI>();
                                ai.SetAction(ai.GetInterruptionByType<BreedInterruption>());
                            }
                        }
                    }
                    // Marks the nest full with this pair.
                    nest.InitNest(Nest.FULL_NEST, breedSelectedDogs);
                }

                LoadImagesForCarousel();
            }
        }

        /// <summary>
        /// The parsed child gene id, turned back into a string, is the key into carouselDataList. A
        /// "dog_big" image is requested for each card with no completion callback.
        /// </summary>
        public void LoadImagesForCarousel()
        {
            if (breedSelectedDogs.Count == 2)
            {
                int childGeneId = Int32.Parse(
                    Util.GetChildGeneIdByParentsGenes(breedSelectedDogs[0].geneId, breedSelectedDogs[1].geneId));

                IList<CarouselCardData> childDatas = DataManager.GetInstanse().userData.
                    configData.carouselDataList[childGeneId + string.Empty];

                for (int i = 0; i < childDatas.Count; i++)
                {
                    AssetManager.GetInstance().LoadImage(
                        Util.getLoadUrlByType("dog_big", childDatas[i].dogId + string.Empty),
                        Util.getLoadPathByType("dog_big"), null);
                }
            }
        }
    }
}
