/*
 * Wraps Unity PlayerPrefs behind a table of key strings and matching getter/setter pairs, with a
 * default chosen per getter so that unset keys can be told apart. Booleans are stored as 1/0 ints,
 * Int64 values are stored as decimal strings and parsed on read, and some keys are built by
 * appending an id or a caller's name to a prefix. The object is a lazily created singleton, but
 * almost all state lives in PlayerPrefs, so ClearInstance loses only the two toggle fields. The
 * music and sound toggles also push the new value into SoundManager and mute or unmute live audio.
 */
using UnityEngine;
using System;


namespace manager
{
	public class PreferenceManager
	{
		#region Preference key
		/// <summary>
		/// Despite the name, this key holds the value written by SetScore and read by GetScore.
		/// </summary>
		public static readonly string prefData = "data";
		/// <summary>
		/// Read and written by SetUserId, GetUserID and CheckUserId; it is a different key from
		/// PREFERENCE_USER_ID, which the Socialin getters use.
		/// </summary>
		public static readonly string ID = "userId";
		public static readonly string SHOW_TOO_MANY_BIRD_TYPES_BREED_DIALOG = "show.too.many.bird.types.breed.dialog";

        public static readonly string PREFERENCE_SHOP_ITEMS_VERSION = "preference.shop.items.version";
        public static readonly string PREFERENCE_GOAL_VERSION = "preference.goal.version";
		public static readonly string PREFERENCE_ACHIEVEMENT_VERSION= "preference.achievement.version";
		public static readonly string PREFERENCE_JAST_CONNECTED = "preference.just.connected";
		public static readonly string PREFERENCE_USER_ID = "preference.user.id";
		public static readonly string PREFERENCE_OLD_TUTORIAL_PASSED = "preference.tutorial.passed";
		public static readonly string PREFERENCE_BIRDLAND_USER_ID = "preference.fishadventureseasons.user.id";
		public static readonly string PREFERENCE_HAS_NAME = "preference.has.name";
		public static readonly string PREFERENCE_SHOW_GOOGLE_PLUS_RESTORE_DIALOG = "preference.show.google.plus.restore.dialog";
		public static readonly string PREFERENCE_SHOW_GOOGLE_PLUS_CONNECT_DIALOG = "preference.show.google.plus.connect.dialog";
		public static readonly string PREFERENCE_UNLOCKED_GOODS_SYNCHED = "preference.unlocked.connected";
		public static readonly string PREFERENCE_MUSIC = "preference.music";
		public static readonly string PREFERENCE_SOUND = "preference.sound";
		public static readonly string PREFERENCE_LAST_PLAY_TIME = "preference.last.play.time";
		public static readonly string PREFERENCE_PLAY_START_TIME = "preference.play.start.time";
		/// <summary>
		/// Used as a prefix: a dot and the ad id are appended, so adId 3 gives
		/// "preference.interstatial.ad.count.3".
		/// </summary>
		public static readonly string PREFERENCE_INTERSTATIAL_AD_COUNT = "preference.interstatial.ad.count";
		public static readonly string PREFERENCE_INTERSTATIAL_AD_SERVED = "preference.interstatial.ad.served";
		public static readonly string PREFERENCE_COINS = "preference.coins";
		public static readonly string PREFERENCE_FEATHER = "preference.feather";
		public static readonly string PREFERENCE_EXPERIENCE = "preference.experience";
		public static readonly string PREFERENCE_FOOD = "preference.food";
		public static readonly string PREFERENCE_FIRST_BREED_SPIN = "preference.first.spin";
		public static readonly string PREFERENCE_NOTIFICATION_ENABLED = "preference.notification.enabled";
        public static readonly string PREFERENCE_LAST_NEWS_DATE = "preference.last.news.date";
		/// <summary>
		/// Used as a prefix with the friend id appended and no separator, so id "42" gives
		/// "preference.visited.friend42".
		/// </summary>
		public static readonly string PREFERENCE_VISITED_FRIEND = "preference.visited.friend";
		public static readonly string PREFERENCE_REMOVED_FRIENDS = "preference.removed.friend";
		public static readonly string PREFERENCE_LAST_REMOVED_TIME = "preference.removed.time";
		public static readonly string PREFERENCE_VIDEO_JSON = "preference.video.json";
		public static readonly string PREFERENCE_QUALITY = "preference.quality";
		public static readonly string PREFERENCE_QUALITY_BY_USER = "preference.quality.by.user";
		public static readonly string PREFERENCE_QUALITY_COUNT = "preference.quality.count";
		public static readonly string PREFERENCE_LATER_BUTTON_HIDE_COUNT = "preference.later.count";
		public static readonly string PREFERENCE_APPPAUSED_TIME = "preference.appPaused.time";
        public static readonly string PREFERENCE_CROSS_BREED_COUNT = "preference.cross.breed.count";
		public static readonly string PREFERENCE_CROSS_BREED_GOT_SHEPHARD = "preference.cross.breed.got.shephard";
		public static readonly string PREFERENCE_DIALOG_QUEUE = "preference.dialogQueue";
		public static readonly string PREFERENCE_IS_TUTORIAL_PASSED = "preference.is.tutorial.passed";
		public static readonly string PREFERENCE_TUTORIAL_STEP_INDEX = "preference.tutorial.step.index";
		public static readonly string PREFERENCE_TUTORIAL_REWARD_COUNT = "preference.tutorial.reward.count";
		public static readonly string PREFERENCE_MUSTE_SHOW_PROLOGE_DIALOG = "preference.prologueDialog";
		
		public static readonly string PREFERENCE_SHOW_QUEST_BUTTON = "preference.show.quest.button";
		
		public static readonly string CAROUSEL_REWARD_DOG_ID = "carousel.reward.dog.id";
		public static readonly string CAROUSEL_REWARD_COUNT = "carousel.reward.count";
		#endregion
		private static PreferenceManager instance;
		/// <summary>
		/// Last value chosen by ToggleSound and ToggleMusic, 1 for on and 0 for off; these fields
		/// are not reloaded from PlayerPrefs.
		/// </summary>
		public int isPlaySound;
		public int isPlayMusic;
		/// <summary>
		/// Created on first use; after ClearInstance the next call builds a new object, and the
		/// stored preferences are untouched.
		/// </summary>
		public static PreferenceManager getInstance(){
			if (instance == null) {
				instance = new PreferenceManager();
			}
			return instance;
		}
		
		public static void ClearInstance()
		{
		    instance = null;
		}
		/// <summary>
		/// Returns with nothing changed when music is null. The live mute state is not read to
		/// decide the new value; the stored flag is flipped instead.
		/// </summary>
		public void ToggleMusic(AudioSource music, AudioSource dialogMusic){
			if(music == null){
				return;
			}

            isPlayMusic = music.isPlaying ? 1 : 0;

			// Anything other than 1, including an unset key (which reads as 0), becomes 1, and 1
			// becomes 0. For example, stored 1 writes 0 and mutes.
			if (GetMusic() != 1) {
				isPlayMusic = 1;
			} else {
				isPlayMusic = 0;
			}

            SoundManager.getInstance().muteMuisc = isPlayMusic;

            PlayerPrefs.SetInt(PREFERENCE_MUSIC, isPlayMusic);
			// Re-reads the value just written: 1 unmutes the music and SoundManager's current
			// dialog track, 0 mutes both; the dialog track is skipped when it is null.
			if (GetMusic() == 1) {
				music.mute = false;

                if (SoundManager.getInstance().currentDialogMusic != null)
                {
                    SoundManager.getInstance().currentDialogMusic.mute = false;
                }
			} else {
				music.mute = true;

                if (SoundManager.getInstance().currentDialogMusic != null)
                {
                    SoundManager.getInstance().currentDialogMusic.mute = true;
                }
			}
		}
		
		public void ToggleSound(){
			// Flips the stored flag the same way ToggleMusic does, so an unset key turns sound on
			// at the first toggle.
			if (GetSound() != 1) {
				isPlaySound = 1;
			} else {
				isPlaySound = 0;
			}
            SoundManager.getInstance().muteSound = isPlaySound;
            PlayerPrefs.SetInt(PREFERENCE_SOUND, isPlaySound);
			// After the write, 0 calls MuteSounds and 1 calls UnMuteSounds.
			if (GetSound() != 1) {
				SoundManager.getInstance().MuteSounds();
			} else {
				SoundManager.getInstance().UnMuteSounds();
			}
		}
		
		public void SetAppPausedTime (string time){
			PlayerPrefs.SetString (PREFERENCE_APPPAUSED_TIME, time);
		}
		
		public string GetAppPausedTime () {
			return PlayerPrefs.GetString(PREFERENCE_APPPAUSED_TIME);
		}
		
		public void SetQualityByUser (){
			// Only ever writes 1; within this class only DeleteAll clears it back to the default
			// of 0.
			PlayerPrefs.SetInt (PREFERENCE_QUALITY_BY_USER, 1);
		}
		
		public int GetQualityByUser () {
			return PlayerPrefs.GetInt(PREFERENCE_QUALITY_BY_USER, 0);
		}
		
		public void SetQualityCnt (int count){
			PlayerPrefs.SetInt (PREFERENCE_QUALITY_COUNT, count);
		}
		
		public int GetQualityCnt () {
			return PlayerPrefs.GetInt(PREFERENCE_QUALITY_COUNT);
		}
		
		public void SetLaterCnt (int count){
			PlayerPrefs.SetInt (PREFERENCE_LATER_BUTTON_HIDE_COUNT, count);
		}
		
		public int GetLaterCnt () {
			return PlayerPrefs.GetInt(PREFERENCE_LATER_BUTTON_HIDE_COUNT);
		}
		
		
		
		public void SetQuality (string quality){
			PlayerPrefs.SetString (PREFERENCE_QUALITY, quality);
		}
		
		public string GetQuality () {
			return PlayerPrefs.GetString(PREFERENCE_QUALITY);
		}
		
		public int  GetMusic(){
			// An unset key reads as 0, which the toggle methods treat as off.
			return PlayerPrefs.GetInt(PREFERENCE_MUSIC);
		}
		
		public void SetMusic(int val){
			PlayerPrefs.SetInt(PREFERENCE_MUSIC, val);
		}
		
		public int  GetSound(){
			return PlayerPrefs.GetInt(PREFERENCE_SOUND);
		}

		
		public void SetVisitedFriend(string id, string val){
			// One key per friend id; GetVisitedFriend returns empty for a friend never stored.
			PlayerPrefs.SetString(PREFERENCE_VISITED_FRIEND+id, val);
		}
		
		public string GetVisitedFriend(string id){
			return PlayerPrefs.GetString(PREFERENCE_VISITED_FRIEND+id, string.Empty);
		}
		
		public void SetSound(int val){
			PlayerPrefs.SetInt(PREFERENCE_SOUND, val);
		}
		
		public static void SetUserId(string userId){
			PlayerPrefs.SetString(ID, userId);
		}
		
		public static string GetUserID(){
			return PlayerPrefs.GetString(ID);
		}
		
		public static bool CheckUserId(){
            // An absent key and a stored empty string both count as no user id.
            return PlayerPrefs.GetString(ID, string.Empty) != string.Empty;
        }
		
		public int IsShowTooManyTypeBirdBreedDialog()
		{
			// Defaults to 1, so the dialog counts as enabled until a value is stored.
			return PlayerPrefs.GetInt (SHOW_TOO_MANY_BIRD_TYPES_BREED_DIALOG, 1);
		}

		
		public void SetShowTooManyTypeBirdBreedDialog(int val)
		{
			PlayerPrefs.SetInt (SHOW_TOO_MANY_BIRD_TYPES_BREED_DIALOG,val);
		}
		
		public void SetScore (int value)
		{
			PlayerPrefs.SetInt (prefData, value);
		}
		
		public int GetScore ()
		{
			return PlayerPrefs.GetInt (prefData);
		}
		
		public void DeleteAll(){
			// Removes every PlayerPrefs key, not only those declared here, including composed
			// per-friend and per-ad keys and tutorial keys named by callers.
			PlayerPrefs.DeleteAll ();
		}
		
		public bool isUnlockedGoodSynched()
		{
			return false;
		}
		
		public bool isRouletteGoodsSynched()
		{
			return false;
		}

		
		public int GetShopItemsVersion(){
			// -1 means no version has been stored, as distinct from a stored 0.
			return PlayerPrefs.GetInt(PREFERENCE_SHOP_ITEMS_VERSION, -1);
		}
		
		public void SetShopItemsVersion(int value){
			PlayerPrefs.SetInt(PREFERENCE_SHOP_ITEMS_VERSION, value);
		}
		
		public void SetSocialinUserId(string val){
			PlayerPrefs.SetString(PREFERENCE_USER_ID, val);
		}
		
		public string GetSocialinUserId(){
			// Returns the string "-1" when no id is stored.
			return PlayerPrefs.GetString(PREFERENCE_USER_ID, "-1");
		}
		

		
		public int GetGoalVersion(){
			return PlayerPrefs.GetInt(PREFERENCE_GOAL_VERSION, -1);
		}
		
		public void SetGoalVersion(int value){
			PlayerPrefs.SetInt(PREFERENCE_GOAL_VERSION, value);
		}
		
		
		public int GetRemovedFriendsCount(){
			return PlayerPrefs.GetInt(PREFERENCE_REMOVED_FRIENDS, 0);
		}
		
		public void SetRemovedFriendsCount(int val){
			PlayerPrefs.SetInt(PREFERENCE_REMOVED_FRIENDS, val);
		}
		
		public Int64 GetLastRemovedTime(){
			// Kept as a string because PlayerPrefs has no 64-bit integer type. Absent reads as
			// "0"; a stored value that is not a whole number makes Int64.Parse throw.
			return Int64.Parse(PlayerPrefs.GetString(PREFERENCE_LAST_REMOVED_TIME, "0"));
		}
		
		public void SetLastRemovedTime(Int64 val){
			PlayerPrefs.SetString(PREFERENCE_LAST_REMOVED_TIME, val.ToString());
		}
		
		// Achievements
		
		public int GetAchievementVersion(){
			return PlayerPrefs.GetInt(PREFERENCE_ACHIEVEMENT_VERSION, -1);
		}
		
		public void SetAchievementVersion(int value){
			PlayerPrefs.SetInt(PREFERENCE_ACHIEVEMENT_VERSION, value);
		}
		
		public int getFreeBreedSpinCount () {
			// Defaults to 1 when never written.
			return PlayerPrefs.GetInt(PREFERENCE_FIRST_BREED_SPIN, 1);
		}
		
		public void SetFreetBreedSpeenCount (int value) {
			PlayerPrefs.SetInt(PREFERENCE_FIRST_BREED_SPIN, value);
		}
		
		
		public bool IsJustConnected(){
			// The -1 default makes an unset key read as false; only a stored positive value is
			// true.
			return PlayerPrefs.GetInt(PREFERENCE_JAST_CONNECTED, -1) > 0;
		}
		
		public void SetJustConnected(bool value){
			int val = value ? 1 : 0;
			PlayerPrefs.SetInt(PREFERENCE_JAST_CONNECTED, val);
		}
		
		public bool IsOldTutorialPassed(){
			return true;
		}
		
		public void SetOldTutorialPassed(bool isPassed){
			if(isPassed){
				PlayerPrefs.SetInt(PREFERENCE_OLD_TUTORIAL_PASSED, 1);
			} else {
				PlayerPrefs.SetInt(PREFERENCE_OLD_TUTORIAL_PASSED, 0);
			}
		}
		
		
		public bool IsNotificationsEnabled(){
			// Enabled unless a value other than 1 is stored, so an unset key means enabled.
			if (PlayerPrefs.GetInt(PREFERENCE_NOTIFICATION_ENABLED, 1) == 1){
                return true;
            }
			return false;
		}
		
		public void SetNotificationsEnabled(bool enabled){
			if(enabled){
				PlayerPrefs.SetInt(PREFERENCE_NOTIFICATION_ENABLED, 1);
			}else{
				PlayerPrefs.SetInt(PREFERENCE_NOTIFICATION_ENABLED, 0);
			}
		}
		
		public void SetUnlockedGoodSynched(bool value)
		{
			if (value)
			{
                PlayerPrefs.SetInt(PREFERENCE_UNLOCKED_GOODS_SYNCHED, 1);
			}
			else
			{
                PlayerPrefs.SetInt(PREFERENCE_UNLOCKED_GOODS_SYNCHED, 0);
			}
		}
		
		public string GetBirdlandUserId()
		{
			return PlayerPrefs.GetString(PREFERENCE_BIRDLAND_USER_ID, null);
		}
		
		public void SetBirdlandUserId(string id)
		{
			PlayerPrefs.SetString(PREFERENCE_BIRDLAND_USER_ID, id);
		}
		
		public bool HasName()
		{
			// An unset key defaults to 0, which reads as false.
			return PlayerPrefs.GetInt(PREFERENCE_HAS_NAME,0) > 0;
		}
		
		public void SetHasName(bool val)
		{
			if(val)
			{
                PlayerPrefs.SetInt(PREFERENCE_HAS_NAME, 1);
			}
			else
			{
                PlayerPrefs.SetInt(PREFERENCE_HAS_NAME, 0);
			}
		}
		
		public bool IsGooglePlusRestoreDialogViewed()
		{
			return PlayerPrefs.GetInt(PREFERENCE_SHOW_GOOGLE_PLUS_RESTORE_DIALOG, 0) > 0;
		}
		
		public void SetGooglePlusRestoreDialogViewed(bool value)
		{
			int val = value ? 1 : 0;
			PlayerPrefs.SetInt(PREFERENCE_SHOW_GOOGLE_PLUS_RESTORE_DIALOG, val);
		}
		
		public bool IsGooglePlusConnectDialogViewed()
		{
			return PlayerPrefs.GetInt(PREFERENCE_SHOW_GOOGLE_PLUS_CONNECT_DIALOG, 0) > 0;
		}
		
		public void SetGooglePlusConnectDialogViewed(bool value)
		{
			int val = value ? 1 : 0;
			PlayerPrefs.SetInt(PREFERENCE_SHOW_GOOGLE_PLUS_CONNECT_DIALOG, val);
		}
		
		
		public Int64 GetLastPlayTime()
		{
			return Int64.Parse(PlayerPrefs.GetString(PREFERENCE_LAST_PLAY_TIME, "0"));
		}
		
		public void SetLastPlayTime(Int64 value)
		{
			PlayerPrefs.SetString(PREFERENCE_LAST_PLAY_TIME, value.ToString());
		}
		
		public Int64 GetPlayStartTime()
		{
			return Int64.Parse(PlayerPrefs.GetString(PREFERENCE_PLAY_START_TIME, "0"));
		}
		
		public void SetPlayStartTime(Int64 value)
		{
			PlayerPrefs.SetString(PREFERENCE_PLAY_START_TIME, value.ToString());
		}
		
		public int GetInterstatialAdCount(int adId)
		{
			// Reads the per-ad key built as prefix, dot, ad id; an unseen ad reads 0.
			return PlayerPrefs.GetInt(PREFERENCE_INTERSTATIAL_AD_COUNT + "." + adId, 0);
		}
		
		public void SetInterstatialAdCount(int adId, int count)
		{
			PlayerPrefs.SetInt(PREFERENCE_INTERSTATIAL_AD_COUNT + "." + adId, count);
		}
		
		public void SetInterstatialAdServed(int adId, bool value)
		{
			int val = value ? 1 : 0;
			// Writes to its own per-ad key, e.g. adId 7 goes to the served prefix followed by
			// ".7".
			PlayerPrefs.SetInt(PREFERENCE_INTERSTATIAL_AD_SERVED + "." + adId, val);
		}
		
		
		public int  getCoins(){
			// -1 is the same sentinel that ClearUserData writes, so -1 means no saved balance
			// whether the key is absent or was cleared.
			return PlayerPrefs.GetInt(PREFERENCE_COINS, -1);
		}
		
		public int getFeather(){
			return PlayerPrefs.GetInt(PREFERENCE_FEATHER,-1);
		}
		
		public string getExperience(){
			// Returned as the raw stored string; callers receive "-1" when it is unset or cleared.
			return PlayerPrefs.GetString(PREFERENCE_EXPERIENCE, "-1");	
		}
		
		/// <summary>
		/// ClearUserData and saveUserData write this key as a string, so it is read as a string
		/// and parsed to an int. "-1" means unset.
		/// </summary>
		public int GetFood(){
			// Int.Parse throws if the stored string is not a whole number.
			return int.Parse(PlayerPrefs.GetString(PREFERENCE_FOOD, "-1"));
		}
		
		public void ClearUserData(){
			// Sentinels are written instead of deleting the keys. Each key keeps the type its
			// getter reads (int for coins and feather, string for experience and food); writing
			// the other type would make the getter fall back to its default.
			PlayerPrefs.SetInt(PREFERENCE_COINS, -1);
			PlayerPrefs.SetInt(PREFERENCE_FEATHER,-1);
			PlayerPrefs.SetString(PREFERENCE_EXPERIENCE, "-1");
			PlayerPrefs.SetString(PREFERENCE_FOOD, "-1");
		}
		
		public void saveUserData(bool saveExp, bool saveMoney, bool saveFeather, bool food, bool bone) {
			// Returns before writing anything when there is no DataManager instance.
			if(DataManager.GetInstanse() == null){
				return;
			}
			data.UserData ud = DataManager.GetInstanse().userData;
			
			// Each flag writes only its own value from the current user data; SetUserId at the end
			// runs whatever flags are passed.
			if(saveMoney){
				PlayerPrefs.SetInt(PREFERENCE_COINS, ud.coin);
			}
			if(saveFeather){
				PlayerPrefs.SetInt(PREFERENCE_FEATHER, ud.feather);
			}
			if(saveExp){
				PlayerPrefs.SetString(PREFERENCE_EXPERIENCE, ud.experience.ToString());
			}
			if(food){
				PlayerPrefs.SetString(PREFERENCE_FOOD, ud.food.ToString());
			}
			if(bone){
				PlayerPrefs.SetString(PREFERENCE_FOOD, ud.bone.ToString());
			}
			SetUserId(ud.id);
		}
		
		public void SetLastNewsReleasedDate(Int64 value)
		{
			PlayerPrefs.SetString(PREFERENCE_LAST_NEWS_DATE, value.ToString());
		}
		
		public Int64 GetPLastNewsReleaseedDate()
		{
			return Int64.Parse(PlayerPrefs.GetString(PREFERENCE_LAST_NEWS_DATE, "0"));
		}
		
		public void SetFirstVideoTimeAndCount (string json)
		{
			PlayerPrefs.SetString(PREFERENCE_VIDEO_JSON, json);
		}
		
		public string GetFirstVideoTimeAndCount ()
		{
			return PlayerPrefs.GetString(PREFERENCE_VIDEO_JSON);
		}
		
		public void SetAdCountByName (string adName, int count)
		{
			// The caller's name is the whole key, with no prefix, so it must not match any other
			// key stored in PlayerPrefs.
			PlayerPrefs.SetInt(adName, count);
		}
		
		public int GetAdCountByName (string adName)
		{
			return PlayerPrefs.GetInt(adName, 0);
		}
		
		public void SetCrossTypeBreedCount(int value)
		{
			PlayerPrefs.SetInt(PREFERENCE_CROSS_BREED_COUNT, value);
		}
		
		public int GetCrossTypeBreedCount()
		{
			return PlayerPrefs.GetInt(PREFERENCE_CROSS_BREED_COUNT, 0);
		}
		
		public bool CheckIfGotShephardFromCrossBreed()
		{
			return PlayerPrefs.GetInt(PREFERENCE_CROSS_BREED_GOT_SHEPHARD, -1) > 0;
		}
		
		public void SetGotShephardFromCrossBreed(bool value)
		{
			int val = value ? 1 : 0;
			PlayerPrefs.SetInt(PREFERENCE_CROSS_BREED_GOT_SHEPHARD, val);
		}
		
		public void SaveRewardsList(string rewardsList){
			PlayerPrefs.SetString(PREFERENCE_DIALOG_QUEUE, rewardsList);
		}
		
		public string GetRewardsList() {
			return PlayerPrefs.GetString(PREFERENCE_DIALOG_QUEUE);
		}
		
		public void CleareRewards() {
			// Writes an empty string rather than deleting the key; GetRewardsList returns empty
			// either way.
			PlayerPrefs.SetString(PREFERENCE_DIALOG_QUEUE, string.Empty);
		}
		
		public bool MusteShowPrologeDialog() {
			// True while the key is unset or 0; SetPrologDialogPassed(true) writes 1 and turns it
			// off.
			return PlayerPrefs.GetInt(PREFERENCE_MUSTE_SHOW_PROLOGE_DIALOG, 0) == 0;
		}
		
		public void SetPrologDialogPassed(bool value) {
			PlayerPrefs.SetInt(PREFERENCE_MUSTE_SHOW_PROLOGE_DIALOG, value ? 1 : 0);
		}
		
		
		public bool IsTutorialPassed() {
			// Unset or 0 reads as not passed; any other stored int counts as passed.
			return (PlayerPrefs.GetInt(PREFERENCE_IS_TUTORIAL_PASSED, 0) == 0 ? false : true);
		}
		
		public void SetTutorialPassed(bool value) {
			PlayerPrefs.SetInt(PREFERENCE_IS_TUTORIAL_PASSED, value ? 1 : 0);
		}
		
		public int GetTutorialStepIndex() {
			return PlayerPrefs.GetInt(PREFERENCE_TUTORIAL_STEP_INDEX, 0);
		}
		
		public void SetTutorialStepIndex(int index) {
			PlayerPrefs.SetInt(PREFERENCE_TUTORIAL_STEP_INDEX, index);
		}
		
		public bool IsTutorialRewardReceived(string rewardName) {
			// The reward name is used directly as the key, the same way SetTutorialRequirement
			// uses its requirement name, so equal strings share one flag. Only exactly 1 counts as
			// received.
			return PlayerPrefs.GetInt(rewardName, 0) == 1 ? true : false;
		}
		
		public void SetTutorialRewardReceived(string rewardName) {
			PlayerPrefs.SetInt(rewardName, 1);
		}
		
		public void SetTutorialRequirement(string requirement) {
			PlayerPrefs.SetInt(requirement, 1);
		}
		
		public bool IsTutorialRequirement(string requirement) {
			return PlayerPrefs.GetInt(requirement, 0) == 1 ? true : false;
		}
		
		public bool IsTutorialFirstBreed() {
			// A literal key that is not in the key table; unset reads 0, so it is false.
			return PlayerPrefs.GetInt("tutorial_first_breed") == 1 ? true : false;
		}
		
		public void SetTutorialFirstBreed(bool isBreed) {
			PlayerPrefs.SetInt("tutorial_first_breed", isBreed ? 1 : 0);
		}
		
		public bool IsTutorialFirstQuestFail() {
			return PlayerPrefs.GetInt("tutorial_first_quest_fail") == 1 ? true : false;
		}
		
		public void SetTutorialFirstQuestFail(bool isFail) {
			PlayerPrefs.SetInt("tutorial_first_quest_fail", isFail ? 1 : 0);
		}
		
		public void SetShowQuestButton(bool showQuestButton)
		{
			PlayerPrefs.SetInt(PREFERENCE_SHOW_QUEST_BUTTON, showQuestButton ? 1 : 0);
		}
		
		public bool GetShowQuestButton()
		{
			// An unset key reads 0, so the button is hidden by default.
			return PlayerPrefs.GetInt(PREFERENCE_SHOW_QUEST_BUTTON) == 1 ? true : false;
		}
		
		public void SetCarouselRewardDogID(int dogID)
		{
			PlayerPrefs.SetInt(CAROUSEL_REWARD_DOG_ID, dogID);
		}
		
		public int GetCarouselRewardDogID()
		{
			return PlayerPrefs.GetInt(CAROUSEL_REWARD_DOG_ID, -1);// -1 means reward dialog isn't shown
		}
		
		public void ClearCarouselRewardDogID()
		{
			// The key is deleted rather than set, so GetCarouselRewardDogID falls back to its -1
			// default.
			PlayerPrefs.DeleteKey(CAROUSEL_REWARD_DOG_ID);
		}
		
		public void SetCarouselRewardCount(int count)
		{
			PlayerPrefs.SetInt(CAROUSEL_REWARD_COUNT, count);
		}
		
		public int GetCarouselRewardCount()
		{
			return PlayerPrefs.GetInt(CAROUSEL_REWARD_COUNT, -1);// -1 means reward dialog isn't shown
		}
		
		public void ClearCarouselRewardCount()
		{
			// Deleting the key returns GetCarouselRewardCount to its -1 default.
			PlayerPrefs.DeleteKey(CAROUSEL_REWARD_COUNT);
		}
	}
}
