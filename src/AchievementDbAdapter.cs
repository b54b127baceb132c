/*
 * Keeps every achievement in an in-memory dictionary keyed by id and mirrors it to a text file,
 * one line per achievement with fields joined by the separator. The dictionary starts as null and
 * is filled from the file by whichever of the three read methods runs first; later reads only walk
 * the dictionary. CreateOrUpdateAchievement and DeleteGoal change the dictionary and set
 * dataChanged, and a timer started by the constructor writes the whole dictionary back every three
 * seconds while that flag is set. Both writers use the dictionary directly, so a read method has
 * to run before either of them.
 */
using System;
using System.Collections.Generic;
using System.IO;

public class AchievementDbAdapter {
	//------------------------------------------------------
	//	SINGLETONE
	//------------------------------------------------------
	private static AchievementDbAdapter instance;
	//Timer for saving the file to proroding situations when app crashes
	private System.Threading.Timer timer;
	//Save the file every 3 seconds
	private static readonly long SAVE_FILE_TIME_MILLISECONDS = 3000;
	/// <summary>
	/// Joins fields when writing and is passed to the AchievementData parsing constructor when
	/// reading, so both sides have to use the same value for a saved file to load back.
	/// </summary>
	private static readonly string ACHIEVEMENT_DATA_SEPARATOR = "@@@";
	//All user achievements
	private IDictionary<Int64, data.AchievementData> achievmentsToWrite = null;
	//Guards achievmentsToWrite and dataChanged between the timer thread and callers
	private readonly object cacheLock = new object();

	/// <summary>
	/// The first call builds the instance, and the constructor's Start call also creates the data
	/// folder and starts the save timer.
	/// </summary>
	public static AchievementDbAdapter GetInstance() {
		if (instance == null) {
			instance = new AchievementDbAdapter ();
		}
		return instance;
	}

	private AchievementDbAdapter() {
		Start ();
	}

	public void Start() {
		//Create all Data directories if it is absent
		if(!Directory.Exists(util.UtilConstants.ACHIEVEMENT_DATA_PATH)) {
			Directory.CreateDirectory(util.UtilConstants.ACHIEVEMENT_DATA_PATH);
		}
		// First tick after 3000 ms, then every 3000 ms; System.Threading.Timer runs SaveFile on a
		// thread-pool thread, which is why the cache is guarded by cacheLock.
		timer = new System.Threading.Timer(new System.Threading.TimerCallback(SaveFile), null, SAVE_FILE_TIME_MILLISECONDS, SAVE_FILE_TIME_MILLISECONDS);
	}

	private bool dataChanged;
	private bool isSaving;
	private void SaveFile(object state) {
		lock(cacheLock) {
		// Nothing is written until a change sets dataChanged, so ticks before the first load never
		// touch the still-null dictionary; a tick that finds isSaving set skips the write.
		if(dataChanged && !isSaving) {
			isSaving = true;
			IList<string> lines = new List<string>();
			// The whole file is rewritten from the full set on each save, one line per
			// achievement, rather than appended to.
			foreach(long achievementId in achievmentsToWrite.Keys) {
                data.AchievementData achievement = achievmentsToWrite[achievementId];
				lines.Add(achievement.ConvertDataToString(ACHIEVEMENT_DATA_SEPARATOR));
			}
			util.Util.WriteLinesToFile(util.UtilConstants.ACHIEVEMENT_DATA_FILE_PATH, lines);
			dataChanged = false;
			isSaving = false;
		}
		}
	}

	public Int64 CreateOrUpdateAchievement(data.AchievementData data) {
		lock(cacheLock) {
		// An existing id has its stored object replaced by the one passed in, and a new id is
		// added; the file catches up on a later timer tick, not in this call.
		if(achievmentsToWrite.ContainsKey(data.id)) {
			achievmentsToWrite[data.id] = data;
		} else {
			achievmentsToWrite.Add(data.id, data);
		}
		dataChanged = true;
		}
		return data.id;
	}

	public bool DeleteGoal(Int64 id) {
		lock(cacheLock) {
		// Dictionary.Remove ignores an absent id, yet the flag is still set and true is still
		// returned, so the file is rewritten on the next tick even when nothing was removed.
		achievmentsToWrite.Remove(id);
		dataChanged = true;
		}
		return true;
	}

	/**
	 * Gets all not claimed achievements for the user's level, grouped by id
	 * 
	 * @return {@link IDictionary<Int64, List<data.AchievementData>>} active achievements
	 */
	public IDictionary<Int64, List<data.AchievementData>> GetAllActiveAchievements() {
		// Stays null when there are no achievements at all, so callers get null for an empty file
		// or cache but an empty map when achievements exist and all are filtered out.
		IDictionary<Int64, List<data.AchievementData>> achievementMap = null;
		List<data.AchievementData> sameIdAchievementList = null;

		if(achievmentsToWrite == null) {
			achievmentsToWrite = new Dictionary<Int64, data.AchievementData>();
			IList<string> lines = util.Util.ReadLinesFromFile(util.UtilConstants.ACHIEVEMENT_DATA_FILE_PATH);
			for(int i = 0; i < lines.Count; i++) {
				int userLevel = DataManager.GetInstanse().userData.level;
				if(achievementMap == null) {
					achievementMap = new Dictionary<Int64, List<data.AchievementData>>();
				}
                data.AchievementData achievement = new data.AchievementData(lines[i], ACHIEVEMENT_DATA_SEPARATOR);
                // Kept only when minLevel is at or below the user's level and status is not
                // STATUS_CLAIMED: at level 5, an unclaimed entry with minLevel 3 is kept and one
                // with minLevel 7 is skipped. Ids are unique keys, so each returned list holds
                // exactly one achievement.
                if(!achievementMap.ContainsKey(achievement.id) && (achievement.minLevel <= userLevel)) {
                    if(!achievement.status.Equals(data.AchievementData.STATUS_CLAIMED)) {
                        sameIdAchievementList = new List<data.AchievementData>();
                        achievementMap.Add(achievement.id, sameIdAchievementList);
                    }
                }
				// Every line goes into the cache, filtered or not; Dictionary.Add throws on a
				// repeated id, so each id may appear on only one line of the file.
				achievmentsToWrite.Add(achievement.id, achievement);
					if(achievement.minLevel <= userLevel) {
                        if(!achievement.status.Equals(data.AchievementData.STATUS_CLAIMED)) {
                            sameIdAchievementList.Add(achievement);
                        }
					}
			}
		} else {
			foreach(long achievementId in achievmentsToWrite.Keys) {
				if(achievementMap == null) {
					achievementMap = new Dictionary<Int64, List<data.AchievementData>>();
				}
                data.AchievementData achievement = achievmentsToWrite[achievementId];
				int userLevel = DataManager.GetInstanse().userData.level;
				if(!achievementMap.ContainsKey(achievement.id) && (achievement.minLevel <=userLevel)) {
                    if(!achievement.status.Equals(data.AchievementData.STATUS_CLAIMED)) {
                        sameIdAchievementList = new List<data.AchievementData>();
                        achievementMap.Add(achievement.id, sameIdAchievementList);
                    }
				}	
				if(achievement.minLevel <= userLevel) {
                    if(!achievement.status.Equals(data.AchievementData.STATUS_CLAIMED)) {
					    sameIdAchievementList.Add(achievement);
                    }
				}
			}

		}
		return achievementMap;
	}

	/**
	 * Gets all achievements, grouped by id
	 * 
	 * @return {@link IDictionary<Int64, List<data.AchievementData>>} all achievements
	 */
	public IDictionary<Int64, List<data.AchievementData>> GetAllAchievements() {
		// Same loading rule as GetAllActiveAchievements without level or status filtering; null
		// when there are no achievements, and one achievement per list.
		IDictionary<Int64, List<data.AchievementData>> achievementMap = null;
		List<data.AchievementData> sameIdAchievementList = null;
		
		if(achievmentsToWrite == null) {
			achievmentsToWrite = new Dictionary<Int64, data.AchievementData>();
			IList<string> lines = util.Util.ReadLinesFromFile(util.UtilConstants.ACHIEVEMENT_DATA_FILE_PATH);
			for(int i = 0; i < lines.Count; i++) {
				if(achievementMap == null) {
					achievementMap = new Dictionary<Int64, List<data.AchievementData>>();
				}
                data.AchievementData data = new data.AchievementData(lines[i], ACHIEVEMENT_DATA_SEPARATOR);
				if(!achievementMap.ContainsKey(data.id)) {
					sameIdAchievementList = new List<data.AchievementData>();
					achievementMap.Add(data.id, sameIdAchievementList);
				}
				achievmentsToWrite.Add(data.id, data);
				sameIdAchievementList.Add(data);
			}
		} else {
			foreach(long achievementId in achievmentsToWrite.Keys) {
				if(achievementMap == null) {
					achievementMap = new Dictionary<Int64, List<data.AchievementData>>();
				}
                data.AchievementData data = achievmentsToWrite[achievementId];
				if(!achievementMap.ContainsKey(data.id)) {
					sameIdAchievementList = new List<data.AchievementData>();
					achievementMap.Add(data.id, sameIdAchievementList);
				}	
				sameIdAchievementList.Add(data);
			}			
		}
		return achievementMap;
	}
	
	/**
	 * Gets list of all achievements which were claimed but not sent to server
	 * 
	 * @return {@link List<data.AchievementData>} achievements
	 */
	public List<data.AchievementData> getNotSynchedClaimedAchievements() {
		List<data.AchievementData> achievements = null;
		
		if(achievmentsToWrite == null) {
			achievmentsToWrite = new Dictionary<Int64, data.AchievementData>();
			IList<string> lines = util.Util.ReadLinesFromFile(util.UtilConstants.ACHIEVEMENT_DATA_FILE_PATH);
			for(int i = 0; i < lines.Count; i++) {
				if(achievements == null) {
					achievements = new List<data.AchievementData>();
				}
                data.AchievementData achievement = new data.AchievementData(lines[i], ACHIEVEMENT_DATA_SEPARATOR);
				achievmentsToWrite.Add(achievement.id, achievement);
                // Picks claimed achievements whose synced field is 0. Returns null when there are
                // no achievements, and an empty list when some exist but none match.
                if (achievement.status.Equals(data.AchievementData.STATUS_CLAIMED) && achievement.synced == 0)
                {
                    achievements.Add(achievement);
				}
			}
		} else {
			foreach(long achievementId in achievmentsToWrite.Keys) {
				if(achievements == null) {
					achievements = new List<data.AchievementData>();
				}
                data.AchievementData achievement = achievmentsToWrite[achievementId];
                if (achievement.status.Equals(data.AchievementData.STATUS_CLAIMED) && achievement.synced == 0)
                {
					achievements.Add(achievement);
				}
			}			
		}
		return achievements;
	}

	public void ClearAchievments() {
		// Deletes the data folder and every file in it; the cached dictionary, dataChanged and the
		// timer are left as they are.
		Directory.Delete(util.UtilConstants.ACHIEVEMENT_DATA_PATH, true);
	}
}
