using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using data;
using manager;
using util;

/// <summary>
/// Central store of the player's data: the user record with its cages, the scene objects of the
/// current cage, the loaded resource paths and animations. Queries answer from the cages held in
/// userData.
/// </summary>
public class DataManager
{
    private static DataManager instance = null;

    public UserData userData;
    public GlobalScene scene;
    public bool cageInited;

    public List<GameObject> itemObjects = new List<GameObject>();
    public List<GameObject> birdObjects = new List<GameObject>();
    public Dictionary<string, GameObject> background = new Dictionary<string, GameObject>();
    public Dictionary<string, UnityEngine.Object[]> anim = new Dictionary<string, UnityEngine.Object[]>();
    public Dictionary<string, Texture2D> birdsTextureList = new Dictionary<string, Texture2D>();
    public Dictionary<string, Texture2D> itemsTextureList = new Dictionary<string, Texture2D>();

    public string birdPackPath;
    public string birdXmlPath;
    public string itemPackPath;
    public string itemXmlPath;
    public string backGroundId;
    public string backgroundPath;

    // keys of the "events" object that the server may add to any reply
    public static readonly string EVENT_HALLOWEEN = "halloween";
    public static readonly string EVENT_CHRISTMAS = "christmas";
    public static readonly string EVENT_EASTER = "easter";

    private DataManager()
    {
    }

    public static DataManager GetInstanse()
    {
        if (instance == null)
        {
            instance = new DataManager();
        }
        return instance;
    }

    public static void ClearInstance()
    {
        instance = null;
    }

    /// <summary>
    /// Resets the user record in place, so userData stays usable for the restore that follows.
    /// </summary>
    public void clearUserData()
    {
        userData.clear();
    }

    /// <summary>
    /// The user's own current cage, by the curCage index; null when there is no such cage.
    /// </summary>
    public CageData GetUserCurCage()
    {
        if (userData == null || userData.curCage < 0 || userData.curCage >= userData.cages.Count)
        {
            return null;
        }
        return userData.cages[userData.curCage];
    }

    public CageData GetCageByUserCageId(string userCageId)
    {
        return userData.getCageDataByUserCageId(userCageId);
    }

    /// <summary>
    /// The upgrade step of the given level for the room type cageId, or null when config has none.
    /// </summary>
    public CageUpgrade GetCageUpgradeData(int level, int cageId)
    {
        List<CageLevelData> cageLevels = userData.configData.cageLevelsList;
        for (int i = 0; i < cageLevels.Count; i++)
        {
            if (cageLevels[i].cageId != cageId) continue;
            for (int j = 0; j < cageLevels[i].cageUpgradeList.Count; j++)
            {
                if (cageLevels[i].cageUpgradeList[j].level == level)
                {
                    return cageLevels[i].cageUpgradeList[j];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Number of cages whose level is at least the given level.
    /// </summary>
    public int GetCagesCountByCurrentLevel(int level)
    {
        int count = 0;
        for (int i = 0; i < userData.cages.Count; i++)
        {
            if (userData.cages[i].level >= level) count++;
        }
        return count;
    }

    /// <summary>
    /// The nest's cooldown entry for its usage count: the last entry whose min_count it has reached.
    /// </summary>
    public ItemCoolDownDurationData GetNestDurationCoolDownData(string itemId, int usageCount)
    {
        ItemCoolDownDurationData result = null;
        List<ItemCoolDownDurationData> list;
        if (userData.configData.nestsDurationCoolDownDatas.TryGetValue(itemId, out list))
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (usageCount >= list[i].minCount) result = list[i];
            }
        }
        return result;
    }

    /// <summary>
    /// Every pet of every cage, eggs included, in cage order.
    /// </summary>
    private List<BirdData> GetDogsOfAllCages()
    {
        List<BirdData> dogs = new List<BirdData>();
        for (int i = 0; i < userData.cages.Count; i++)
        {
            if (userData.cages[i].birdDataList != null)
            {
                dogs.AddRange(userData.cages[i].birdDataList);
            }
        }
        return dogs;
    }

    /// <summary>
    /// A new list of the hatched pets of all cages; the caller may sort it.
    /// </summary>
    public List<BirdData> GetAllDogs()
    {
        List<BirdData> dogs = GetDogsOfAllCages();
        dogs.RemoveAll(dog => dog.age == BirdData.egg);
        return dogs;
    }

    public BirdData GetDogDataByUserBirdIdFromAllList(string userBirdId)
    {
        List<BirdData> dogs = GetDogsOfAllCages();
        for (int i = 0; i < dogs.Count; i++)
        {
            if (dogs[i].userBirdId.Equals(userBirdId)) return dogs[i];
        }
        return null;
    }

    public List<BirdData> GetDogsListByGeneId(int geneId)
    {
        List<BirdData> dogs = GetAllDogs();
        dogs.RemoveAll(dog => dog.geneId != geneId);
        return dogs;
    }

    /// <summary>
    /// Hatched pets with this pet id in all cages.
    /// </summary>
    public int GetDogsCountByID(string birdId)
    {
        int count = 0;
        for (int i = 0; i < userData.cages.Count; i++)
        {
            if (userData.cages[i].birdDataList != null)
            {
                count += userData.cages[i].getBirdCountById(birdId);
            }
        }
        return count;
    }

    public int GetDogsCountByCardID(int cardId)
    {
        return GetDogsOfAllCages().FindAll(dog => dog.cardId == cardId).Count;
    }

    public int GetDogsCountByRarity(int rarity)
    {
        return GetAllDogs().FindAll(dog => dog.rarityID == rarity).Count;
    }

    /// <summary>
    /// Hatched pets of the gene whose pet level is at least the given level.
    /// </summary>
    public int GetDogsCountByLevelAndGeneId(int geneId, int level)
    {
        int count = 0;
        List<BirdData> dogs = GetDogsListByGeneId(geneId);
        for (int i = 0; i < dogs.Count; i++)
        {
            int dogLevel;
            if (int.TryParse(dogs[i].level, out dogLevel) && dogLevel >= level) count++;
        }
        return count;
    }

    /// <summary>
    /// The pets marked as breeding, at most two, from all cages: the pair of a breed in progress.
    /// </summary>
    public List<BirdData> GetTwoDogsFromAllCagesInBreed()
    {
        List<BirdData> dogs = GetDogsOfAllCages().FindAll(dog => dog.isBreeding);
        if (dogs.Count > 2)
        {
            dogs.RemoveRange(2, dogs.Count - 2);
        }
        return dogs;
    }

    public bool CheckCageContainsDog(string userBirdId, int cageIndex)
    {
        CageData cage = userData.cages[cageIndex];
        return cage.birdDataList != null && cage.GetBirdDataByUserBirdId(userBirdId) != null;
    }

    /// <summary>
    /// Takes the pet out of the cage that holds it and returns it; null when no cage has it.
    /// </summary>
    public BirdData RemoveDogByUserDogId(string userBirdId)
    {
        for (int i = 0; i < userData.cages.Count; i++)
        {
            if (userData.cages[i].birdDataList == null) continue;
            BirdData dog = userData.cages[i].GetBirdDataByUserBirdId(userBirdId);
            if (dog != null)
            {
                userData.cages[i].birdDataList.Remove(dog);
                return dog;
            }
        }
        return null;
    }

    public void AddDogDataByCageIndex(BirdData birdData, int cageIndex)
    {
        userData.cages[cageIndex].addBirdData(birdData);
    }

    /// <summary>
    /// Shows the daily reward dialog when the day named by lastClaimedRewardDay is still to be
    /// claimed ("0" or null once claimed). The dialog itself grants the reward.
    /// </summary>
    public void GiveDailyReward()
    {
        string day = userData.lastClaimedRewardDay;
        if (day == null || day.Equals("0") || !userData.dailyRewards.ContainsKey(day))
        {
            return;
        }
        DialogManager.GetInstance().ShowRewardDialog(GameScene.instance.dailyRewardDialog, Dialog.MODE_TYPE_QUEUE_LAST,
            userData.dailyRewardsList, false);
    }

    /// <summary>
    /// Seasonal events switched by the server in any reply: each key present (1 on, 0 off)
    /// overrides the config flag; absent keys leave it as it is.
    /// </summary>
    public void HandleEvents(IDictionary events)
    {
        if (userData == null || userData.configData == null) return;
        ConfigData config = userData.configData;
        config.enableHalloween = Util.OptInt(events, EVENT_HALLOWEEN, config.enableHalloween ? 1 : 0) == 1;
        config.enableChristmas = Util.OptInt(events, EVENT_CHRISTMAS, config.enableChristmas ? 1 : 0) == 1;
        config.enableEaster = Util.OptInt(events, EVENT_EASTER, config.enableEaster ? 1 : 0) == 1;
    }
}
