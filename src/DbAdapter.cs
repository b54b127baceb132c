/*
 * Caches goals in a dictionary keyed by Id and stores them as a text file with one line per goal,
 * fields joined by the separator. The dictionary starts null and is filled from the file by the
 * first call to getAllGoals, GetAllGoals or getNotSynchedClaimedGoals; later calls only read the
 * dictionary. CreateOrUpdateGoal writes the file at once, while DeleteGoal only sets dataChanged
 * and leaves the write to the next SaveFile, LastSaveFile or CreateOrUpdateGoal call.
 * ClearInstance and ClearGoals reset this state.
 */
using System;
using System.Collections.Generic;
using System.IO;

public class DbAdapter {

	private bool isInitialized;
	private string connection;

	//------------------------------------------------------
	//	SINGLETONE
	//------------------------------------------------------
	private static DbAdapter instance;
	//Save the file every 3 seconds
	private static readonly long SAVE_FILE_TIME_MILLISECONDS = 3000;
    /// <summary>
    /// Joins fields on write and is passed to the GoalData parsing constructor on read, so both
    /// sides must use the same value.
    /// </summary>
    private static readonly string GOAL_DATA_SEPARATOR = "@@@";
    //current list of gaols
    private IDictionary<Int64, data.GoalData> goalsToWrite = null;
    /// <summary>
    /// Set for the duration of a write; a SaveFile call that finds it set returns without writing.
    /// </summary>
    private bool isSaving;
    /// <summary>
    /// Start does not create it; LastSaveFile calls Dispose on it, so it must hold a timer before
    /// that call.
    /// </summary>
    public System.Threading.Timer timer;

    /// <summary>
    /// Public, so outside code can force or cancel the next write; SaveFile writes only while it is
    /// true and clears it after the write returns.
    /// </summary>
    public bool dataChanged { get; set; }

	/// <summary>
	/// The first call, or the first after ClearInstance, builds an adapter whose constructor
	/// creates the goal folder and whose cache is still null.
	/// </summary>
	public static DbAdapter GetInstance() {
		if (instance == null) {
			instance = new DbAdapter ();
		}
		return instance;
	}

	private DbAdapter() {
        Start();
	}

	// Defining table names of the database
	public static readonly string KEY_THEME_ROW_ID = "_id";
	public static readonly string KEY_THEME_HAS_THEME = "has_theme";
	public static readonly string KEY_GOALS_ROW_ID = "_id";
	public static readonly string KEY_GOALS_TITLE = "title";
	public static readonly string KEY_GOALS_DESCRIPTION = "description";
	public static readonly string KEY_GOALS_VALUE = "value";
	public static readonly string KEY_GOALS_COUNT = "count";
	public static readonly string KEY_GOALS_TYPE = "type";
	public static readonly string KEY_GOALS_REWARD = "reward";
	public static readonly string KEY_GOALS_IMG_URL = "img_url";
	public static readonly string KEY_GOALS_MAX_LEVEL = "max_level";
	public static readonly string KEY_GOALS_POSITION = "position";
	public static readonly string KEY_GOALS_MIN_LEVEL = "min_level";
	public static readonly string KEY_GOALS_CAGE = "cage";
	public static readonly string KEY_GOALS_HINT = "hint";
	public static readonly string KEY_GOALS_RELEASED = "released";
	public static readonly string KEY_GOALS_STATISTICS = "statistics";
	public static readonly string KEY_GOALS_CUR_COUNT = "cur_count";
	public static readonly string KEY_GOALS_STATUS = "status";
	public static readonly string KEY_GOALS_SYNCED = "synched";
	public static readonly string KEY_WALLPAPER_FLAG_ISCHANGED = "ischanged";
	public static readonly string KEY_WALLPAPER_FLAG_ISWALLPAPERSET = "iswallpaperset";
	public static readonly string KEY_COLLECTIONS_ROW_ID = "_id";
	public static readonly string KEY_COLLECTIONS_NAME = "name";
	public static readonly string KEY_COLLECTIONS_PRICE = "price";
	public static readonly string KEY_COLLECTIONS_POSITION = "position";
	public static readonly string KEY_COLLECTIONS_MIN_LEVEL = "min_level";
	public static readonly string KEY_COLLECTIONS_MAX_LEVEL = "max_level";
	public static readonly string KEY_COLLECTIONS_REWARD = "reward";
	public static readonly string KEY_COLLECTIONS_IMG_URL = "img_url";
	public static readonly string KEY_COLLECTIONS_RELEASED = "released";
	public static readonly string KEY_COLLECTIONS_CLAIMED_COUNT = "claimed_count";
	public static readonly string KEY_COLLECTIONS_SYNCED = "synched";
	public static readonly string KEY_COLLECTION_ITEMS_ROW_ID = "_id";
	public static readonly string KEY_COLLECTION_ITEMS_NAME = "name";
	public static readonly string KEY_COLLECTION_ITEMS_PRICE = "price";
	public static readonly string KEY_COLLECTION_ITEMS_COLLECTION_ID = "collection_id";
	public static readonly string KEY_COLLECTION_ITEMS_IMG_URL = "img_url";
	public static readonly string KEY_COLLECTION_ITEMS_RELEASED = "released";
	public static readonly string KEY_COLLECTION_ITEMS_COUNT = "count";
	public static readonly string KEY_COLLECTION_ITEMS_MAX_COUNT = "max_count";
	public static readonly string KEY_COLLECTION_ITEMS_SYNCED = "synched";
	public static readonly string KEY_COLLECTION_ITEMS_POSITION = "position";
	public static readonly string KEY_COLLECTION_ITEMS_PROBABILITY = "probability";
	public static readonly string KEY_ROULETTE_GOODS_ROW_ID = "_id";
	public static readonly string KEY_ROULETTE_GOODS_GOOD_ID = "good_id";
	public static readonly string KEY_ROULETTE_GOODS_TYPE = "type";
	public static readonly string KEY_ROULETTE_GOODS_COUNT = "count";
	public static readonly string KEY_ROULETTE_GOODS_PROBABILITY = "probability";
	public static readonly string KEY_ROULETTE_GOODS_SYNCED = "synched";
	public static readonly string KEY_UNLOCKED_GOODS_ROW_ID = "_id";
	public static readonly string KEY_UNLOCKED_GOODS_GOOD_ID = "good_id";
	public static readonly string KEY_UNLOCKED_GOODS_TYPE = "type";
	public static readonly string KEY_NOTIFICATIONS_ROWID = "_id";
	public static readonly string KEY_NOTIFICATIONS_NAME = "name";
	public static readonly string KEY_NOTIFICATIONS_MESSAGE = "message";
	public static readonly string KEY_TAKENCANDY_OWNER_ID = "vase_owner_id";
	public static readonly string KEY_TAKENCANDY_DATE_TAKEN = "date_taken";
	public static readonly string KEY_CHRISTMASTOY_OWNER_ID = "bag_owner_id";
	public static readonly string KEY_CHRISTMASTOY_DATE_TAKEN = "date_taken";
	public static readonly string KEY_SENTGIFTS_ROWID = "_id";
	public static readonly string KEY_SENTGIFTS_RECEIVER_ID = "receiver_id";
	public static readonly string KEY_SENTGIFTS_DATE_SENT = "date_sent";
	public static readonly string KEY_SENTEASTEREGGS_RECEIVER_ID = "receiver_id";
	public static readonly string KEY_SENTEASTEREGGS_DATE_SENT = "date_sent";

	// Defining database name
	private static readonly string CREATE_GOALS = "create table if not exists goals (_id integer primary key, title text, description text, value integer, count integer not null, type integer not null, reward text not null, img_url text, max_level integer not null, position integer not null, min_level integer not null, cage integer, hint text, released integer, statistics text, cur_count integer default 0, status integer, synched integer default 0);";
	private static readonly string CREATE_COLLECTIONS = "create table collection (_id integer primary key, name text, price integer, reward text not null, img_url text,released integer, claimed_count integer default 0, position integer, min_level integer not null, max_level integer not null, synched integer default 0);";
	private static readonly string CREATE_COLLECTION_ITEMS = "create table collection_item (_id integer primary key, name text, price integer, collection_id integer not null, img_url text,released integer, count integer default 0, max_count integer, position integer, probability integer, synched integer default 0);";
	private static readonly string CREATE_NOTIFICATIONS = "create table notification (_id integer primary key, name text, message text);";
	private static readonly string CREATE_SENT_GIFTS = "create table sent_gift (_id integer primary key, receiver_id text, date_sent integer);";
	private static readonly string CREATE_SENT_EASTER_EGGS = "create table sent_easter_eggs (receiver_id text primary key, date_sent integer);";
	private static readonly string CREATE_UNLOCKED_GOODS = "create table unlocked_good (_id integer primary key, good_id integer, type text);";
	private static readonly string CREATE_ROULETTE_GOODS = "create table roulette_good (_id integer primary key, good_id integer, type text, probability integer, count integer, synched integer default 0);";
	private static readonly string CREATE_TAKEN_CANDY = "create table taken_candy (vase_owner_id text primary key, date_taken integer);";
	private static readonly string CREATE_CHRISTMAS_TOY = "create table christmas_toy (bag_owner_id text primary key, date_taken integer);";
	private static readonly string DATABASE_NAME = "data";
	private static readonly string TABLE_GOALS = "goals";
	private static readonly string TABLE_COLLECTIONS = "collection";
	private static readonly string TABLE_COLLECTION_ITEMS = "collection_item";
	private static readonly string TABLE_WALLPAPER = "wallpaper";
	private static readonly string TABLE_SENT_GIFTS = "sent_gift";
	private static readonly string TABLE_SENT_EASTER_EGGS = "sent_easter_eggs";
	private static readonly string TABLE_UNLOCKED_GOODS = "unlocked_good";
	private static readonly string TABLE_ROULETTE_GOOD = "roulette_good";
	private static readonly string TABLE_TAKEN_CANDY = "taken_candy";
	private static readonly string TABLE_TAKEN_TOY = "christmas_toy";
	private static readonly string TABLE_NOTIFICATIONS = "notification";
	/// <summary>
	/// Static readonly fields are set in textual order, so TABLE_WALLPAPER and the two wallpaper
	/// column names above already hold their values when this string is built.
	/// </summary>
	private static readonly string CREATE_WALLPAPER = "create table " + TABLE_WALLPAPER + " (" + KEY_WALLPAPER_FLAG_ISCHANGED + " integer, " + KEY_WALLPAPER_FLAG_ISWALLPAPERSET + " integer);";
	private static int DATABASE_VERSION = 15;

	/// <summary>
	/// Runs from the constructor and again from ClearGoals; on a fresh instance dataChanged is
	/// false, so the SaveFile call writes nothing.
	/// </summary>
	public void Start() {
		//Create all Data directories if it is absent
		if(!Directory.Exists(util.UtilConstants.GOAL_DATA_PATH)) {
			Directory.CreateDirectory(util.UtilConstants.GOAL_DATA_PATH);
		}
        SaveFile();
    }

	public static void ClearInstance() {
		// The next GetInstance builds a new adapter that reloads from the file; the old object is
		// not saved or disposed here.
		instance = null;
	}

	/// <summary>
	/// Rewrites the whole goal file from the cache; it reads goalsToWrite directly, so a read
	/// method must have loaded the cache whenever dataChanged is true.
	/// </summary>
	public void SaveFile() {
		if(dataChanged && !isSaving) {
			isSaving = true;
			IList<string> lines = new List<string> ();
			foreach(long goalId in goalsToWrite.Keys) {
                data.GoalData goal = goalsToWrite[goalId];
				lines.Add (goal.ConvertDataToString(GOAL_DATA_SEPARATOR));
			}
			util.Util.WriteLinesToFile(util.UtilConstants.GOAL_DATA_FILE_PATH, lines);
			dataChanged = false;
			isSaving = false;
		}
	}

    public void LastSaveFile()
    {
        // Disposes the timer first, then saves any pending change with one last SaveFile call.
        timer.Dispose();
        SaveFile();
    }

	private void OpenDB() {
	}


	public void CreateTables() {
	}

	/// <summary>
	/// Saves right away, together with any earlier change that has not been saved yet.
	/// </summary>
	public void CreateOrUpdateGoal(data.GoalData data) {
		// Replaces the stored GoalData for an existing Id or adds a new one; the cache must
		// already be loaded by a read method.
		if(goalsToWrite.ContainsKey(data.Id)) {
			goalsToWrite[data.Id] = data;
		} else {
			goalsToWrite.Add(data.Id, data);
		}
		dataChanged = true;
		SaveFile();
	}

	public bool DeleteGoal(Int64 id) {
		// Only marks the change, so the file still lists this goal until a later save. Remove
		// ignores an absent Id, and true is returned either way.
		goalsToWrite.Remove(id);
		dataChanged = true;
		return true;
	}

	/**
	 * Gets list of all goals
	 * 
	 * @return {@link List<data.GoalData>} goals
	 */
	public List<data.GoalData> getAllGoals() {
		// Null when there are no goals, otherwise every cached goal in the dictionary's
		// enumeration order.
		List<data.GoalData> collectionList = null;
		
		if(goalsToWrite == null) {
			goalsToWrite = new Dictionary<Int64, data.GoalData>();
			IList<string> lines = util.Util.ReadLinesFromFile(util.UtilConstants.GOAL_DATA_FILE_PATH);
			for(int i = 0; i < lines.Count; i++) {
				if(collectionList == null) {
					collectionList = new List<data.GoalData>();
				}
				int userLevel = DataManager.GetInstanse().userData.level;
                data.GoalData data = new data.GoalData (lines[i], GOAL_DATA_SEPARATOR);
				// Dictionary.Add throws if two lines carry the same Id, so each Id may appear on
				// only one line.
				goalsToWrite.Add(data.Id, data);
				collectionList.Add(data);
			}
		} else {
			foreach(long goalId in goalsToWrite.Keys) {
				if(collectionList == null) {
					collectionList = new List<data.GoalData>();
				}
                data.GoalData data = goalsToWrite[goalId];
				int userLevel = DataManager.GetInstanse().userData.level;
				collectionList.Add(data);
			}			
		}
		return collectionList;
	}
	
	/**
	 * Gets list of all goals which were claimed but not sent to server
	 * 
	 * @return {@link List<data.GoalData>} goals
	 */
	public List<data.GoalData> getNotSynchedClaimedGoals() {
		List<data.GoalData> goals = null;
		
		if(goalsToWrite == null) {
            goalsToWrite = new Dictionary<Int64, data.GoalData>();
			IList<string> lines = util.Util.ReadLinesFromFile(util.UtilConstants.GOAL_DATA_FILE_PATH);
			for(int i = 0; i < lines.Count; i++) {
				if(goals == null) {
					goals = new List<data.GoalData>();
				}
                data.GoalData goal = new data.GoalData(lines[i], GOAL_DATA_SEPARATOR);
				goalsToWrite.Add(goal.Id, goal);
                // Selects goals whose Status equals STATUS_CLAIMED and whose Synced is 0; null
                // with no goals at all, an empty list when goals exist but none match.
                if (goal.Status.Equals(data.GoalData.STATUS_CLAIMED) && goal.Synced == 0)
                {
                    goals.Add(goal);
                }
			}
		} else {
			foreach(long goalId in goalsToWrite.Keys) {
				if(goals == null) {
					goals = new List<data.GoalData>();
				}
                data.GoalData goal = goalsToWrite[goalId];
                if (goal.Status.Equals(data.GoalData.STATUS_CLAIMED) && goal.Synced == 0)
                {
                    goals.Add(goal);
				}
			}			
		}
		return goals;
	}

    public List<data.GoalData> GetAllGoals()
    {
        // Gives the same result as getAllGoals by the same loading rule; either one can do the
        // first load.
        List<data.GoalData> collectionList = null;

        if (goalsToWrite == null)
        {
            goalsToWrite = new Dictionary<Int64, data.GoalData>();
            IList<string> lines = util.Util.ReadLinesFromFile(util.UtilConstants.GOAL_DATA_FILE_PATH);
            for (int i = 0; i < lines.Count; i++)
            {
                if (collectionList == null)
                {
                    collectionList = new List<data.GoalData>();
                }
                data.GoalData data = new data.GoalData(lines[i], GOAL_DATA_SEPARATOR);
                goalsToWrite.Add(data.Id, data);
                collectionList.Add(data);
            }
        }
        else
        {
            foreach (long goalId in goalsToWrite.Keys)
            {
                if (collectionList == null)
                {
                    collectionList = new List<data.GoalData>();
                }
                data.GoalData data = goalsToWrite[goalId];
                collectionList.Add(data);
            }
        }
        return collectionList;
    }

    /// <summary>
    /// Deletes the folder, empties the cached goals and recreates the folder through Start.
    /// </summary>
    public void ClearGoals() {
		// Passing true removes the folder and every file in it; Directory.Delete throws if the
		// folder is already gone.
		Directory.Delete(util.UtilConstants.GOAL_DATA_PATH, true);
		if(goalsToWrite != null) {
			// The dictionary stays non-null, so later reads take the cached branch and return null
			// instead of reloading the file.
			goalsToWrite.Clear();
		}
        // Start recreates the folder and, if dataChanged is still true, writes the now empty
        // cache.
        Start();
	}
}
