/*
 * Shared helpers: easing curves, app-wide settings, view-mode aliases, and the static Util class.
 * Util reads MiniJSON values tolerantly, formats times and numbers, and builds image URLs and
 * cache folders. It also reads game rules from the current user's ConfigData, finds navmesh and
 * screen-to-world positions, recolours materials, and starts iTween and NGUI animations for coins,
 * paws and toasts. The config lookups read DataManager's user data on every call, and the UI
 * helpers need InputController's uiCamera and GameScene.instance in place.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Security.Cryptography;
using Firebase.Analytics;
using manager;
using UnityEngine.Purchasing;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using data;

namespace util
{
		/// <summary>
		/// Easing curves that clamp the step to 0..1 and map it to a progress value.
		/// </summary>
		public class EaseEffects : MonoBehaviour
		{
				/// <summary>
				/// Exponential ease-out: 0 gives 0 and 0.5 gives 1 - 2^-5 = 0.96875. A step of 1
				/// returns exactly 1, since the formula alone stops just short.
				/// </summary>
				public static float ExpOutEffect (float step)
				{
						if (step > 1) {
								step = 1;
						}
						if (step < 0) {
								step = 0;
						}
						return (step == 1) ? step : 1 - Mathf.Pow (2, -10 * step);
				}
		
				public static float ExpInEffect (float step)
				{
						if (step > 1) {
								step = 1;
						}
						if (step < 0) {
								step = 0;
						}
						return (step == 1) ? step : 1 - Mathf.Pow (2, -10 * step);
				}
		
				/// <summary>
				/// Circular ease-in: 0.6 gives 1 - sqrt(1 - 0.36) = 0.2.
				/// </summary>
				public static float CircleInEffect (float step)
				{
						if (step > 1) {
								step = 1;
						}
						if (step < 0) {
								step = 0;
						}
						return 1 - Mathf.Sqrt (1 - step * step);
				}
		
				/// <summary>
				/// Circular ease-out: 0.4 gives sqrt(1.6 * 0.4) = 0.8.
				/// </summary>
				public static float CircleOutEffect (float step)
				{
						if (step > 1) {
								step = 1;
						}
						if (step < 0) {
								step = 0;
						}
						return Mathf.Sqrt ((2 - step) * step);
				}
		
				/// <summary>
				/// Overshoots before settling: at 0.5, f is 0.5 and the result is 1 - (0.125 - 0.5)
				/// = 1.375. Steps of 0 and 1 give about 0 and 1.
				/// </summary>
				public static float BackOutEffect (float step)
				{
						if (step > 1) {
								step = 1;
						}
						if (step < 0) {
								step = 0;
						}
						float f = 1 - step;
						return 1 - (f * f * f - f * Mathf.Sin (f * Mathf.PI));
				}
		
				public static float ElasticOutEffect (float step)
				{
						if (step > 1) {
								step = 1;
						}
						if (step < 0) {
								step = 0;
						}
						return Mathf.Sin (-20.420353f * (step + 1)) * Mathf.Pow (2, -10 * step) + 1;
				}
		}

		/// <summary>
		/// Static fields shared by the whole app.
		/// </summary>
		public static class Global
		{
				public static string deviceModel;
				public static string osVersion;
				public static long playStartTime;
				public static string themeURL;
				public static ViewMode currentViewMode = ViewMode.viewModeUser;
				public static string sizeString = "medium";
				public static string animQualityString = "high";
				/// <summary>
				/// Computed once, when Global is first used, from the screen as it is at that
				/// moment.
				/// </summary>
				public readonly static float SCREEN_DIAGONAL = Util.GetScreenDiagonal ();
				/// <summary>
				/// The array reference is fixed, but ComputeSize fills its two entries.
				/// </summary>
				public readonly static int[] SIZE = new int[2];
				public static float pixelsToUnits = 100f;
		
				/// <summary>
				/// The aliases share the value 0 with viewModeUser, so comparisons treat them as
				/// one mode, and a switch can list only one of them.
				/// </summary>
				public enum ViewMode
				{
						viewModeUser,
						viewModeFriend,
						viewModeScout,
						// Other names the callers use for the player's own room.
						Local = viewModeUser,
						viewModeHome = viewModeUser,
						viewModeNormal = viewModeUser,
						garden = viewModeUser,
						Clan = viewModeUser
				}

				public static class ViewModes
				{
						public const ViewMode home = ViewMode.viewModeUser;
				}

				public const ViewMode INSPECTION_VIEW = ViewMode.viewModeUser;

				// Goal types as the goal data carries them in "goal_type" (see GoalData.TYPE_*).
				public const int GOAL_TYPE_BIRD_CATCHED = GoalData.TYPE_HAVE_X_BIRD_Y_ID_Z_CAGE;
				public const int GOAL_TYPE_ITEM_SHOP_PLACE = GoalData.TYPE_HAVE_X_ITEM_Y_ID_Z_CAGE;
				public const int GOAL_TYPE_CAGE_WITH_SPECIE_ID = GoalData.TYPE_HAVE_CAGE;
				public const int GOAL_TYPE_DIED = GoalData.TYPE_BREED_EXACT_BIRD;
				public const int GOAL_TYPE_LEVEL_UP = GoalData.TYPE_PASS_LEVEL;
				public const int GOAL_TYPE_HATCHED = GoalData.TYPE_HAVE_X_BIRD_Y_SPECIE_Z_CAGE;
				public const int GOAL_TYPE_ITEM_SHOP_PLACE2 = GoalData.TYPE_HAVE_X_ITEM_Y_CAGE;
				public const int GOAL_TYPE_PLAY_FINN_COUNT = GoalData.TYPE_MINI_GAME;
				public const int GOAL_TYPE_SPEND_COINS = GoalData.TYPE_COIN_SPENDER;
				public const int GOAL_TYPE_FRIENDS_COUNT = GoalData.TYPE_HAVE_X_FRIEND;
				public const int GOAL_TYPE_CLAN_JOIN_CHAT = GoalData.TYPE_JOIN_CHAT_ROOM;
				public const int GOAL_TYPE_COLOR_COUNT_BIRD = GoalData.TYPE_HAVE_X_OF_Y_BIRDS_WITH_W_AMOUNT_OF_COLORS_IN_Z_CAGE;
				public const int GOAL_TYPE_COLORS_BASENAMES_COUNT = GoalData.TYPE_HAVE_X_OF_Y_BIRDS_WITH_W_EXACT_COLORS_IN_Z_CAGE;
				public const int GOAL_TYPE_HATCHED_ADULT_BY_SPECIE = GoalData.TYPE_HAVE_X_ADULT_BIRD_Y_SPECIE_Z_CAGE;
				public const int GOAL_TYPE_BRED_BY_SPECIE = GoalData.TYPE_HAVE_X_BIRD_Y_SPECIE_CAN_BREED_Z_CAGE;
				public const int GOAL_TYPE_REDEEM_CODE = GoalData.TYPE_BUY_X_ITEM_Y_CATEGORY_IN_Z_CAGE;
				public const int GOAL_TYPE_TOY_PLACE = GoalData.TYPE_DECORATE_X_ITEM_Z_CAGE;
				public const int GOAL_TYPE_CUBS_BY_GENE_COUNT = GoalData.TYPE_HAVE_X_DOG_Y_GENE_Z_CAGE;
				public const int GOAL_TYPE_OPEN_PET_PROPERTY = GoalData.TYPE_OPEN_PET_PROPERTY_DIALOG;
				public const int GOAL_TYPE_CLAN_CHAT_TAGGED = GoalData.TYPE_BREED_Y_GENE_X_PAIR_Z_CAGE;
				public const int GOAL_TYPE_DOG_BY_LEVEL_AND_GENE = GoalData.TYPE_LEVELUP_X_PET_Y_GENE_P4_LEVEL;
				public const int GOAL_TYPE_CLAIM_COIN_FROM_CHAR = GoalData.TYPE_CLAIM_X_COIN_Y_GENE;
				public const int GOAL_TYPE_CLAIM_COIN = GoalData.TYPE_CLAIM_X_COIN;
				public const int GOAL_TYPE_SPEND_FOOD = GoalData.TYPE_SPEND_X_FOOD;
				public const int GOAL_TYPE_CLAIM_FOOD = GoalData.TYPE_CLAIM_X_FOOD;
				public const int GOAL_TYPE_INCREASE_CONTRACT_LEVEL = GoalData.TYPE_UPGRADE_OVEN_X_LEVEL;
				public const int GOAL_TYPE_CAGES_COUNT_BY_LEVEL = GoalData.TYPE_HAVE_X_ROOM_Y_LEVEL;
				public const int GOAL_TYPE_CONQUER_LOCATION = GoalData.TYPE_COMPLETE_Y_CHAPTER;
				public const int GOAL_TYPE_SPEND_BONES = GoalData.TYPE_SPEND_X_BONES;
				public const int GOAL_TYPE_USE_CARD = GoalData.TYPE_USE_X_CARD_FOR_UPGRADE;
				public const int GOAL_TYPE_USE_CARD_WITH_GENE = GoalData.TYPE_USE_X_CARD_FOR_Y_GENE_UPGRADE;
				public const int GOAL_TYPE_BUY_CARD = GoalData.TYPE_BUY_X_CARD;
				public const int GOAL_TYPE_BUY_CARD_WITH_GENE = GoalData.TYPE_BUY_X_CARD_FOR_Y_GENE;
				public const int GOAL_TYPE_NURTURE_CARD = GoalData.TYPE_NURTURE_X_CARD;
				public const int GOAL_TYPE_NURTURE_CARD_WITH_GENE = GoalData.TYPE_NURTURE_X_CARD_FOR_Y_GENE;
				public const int GOAL_TYPE_CLAIM_FOOD_FROM_OVEN = GoalData.TYPE_GET_X_FOOD_FROM_OVEN;
				public const int GOAL_TYPE_SPEND_DECOR_WITH_CAGE = GoalData.TYPE_SPEND_X_COIN_FROM_DECOR_INZ_CAGE;
				public const int GOAL_TYPE_DOG_BY_RARITY = GoalData.TYPE_HAVE_X_OF_Y_RARITY;
				// No goal type of the data set matches these; each must differ from the plain numbers
				// that GoalManager's switches use beside them (21, 27, 47...).
				public const int GOAL_TYPE_OPEN_CHEST = 71;
				public const int GOAL_TYPE_CLICK_LUCKY_WHEEL = 72;
				public const int GOAL_TYPE_MERGE_TIER = 73;
				public const int GOAL_TYPE_MERGE_TIER_GENE = 74;
		}

		// Unqualified names that AssetBundleManager and BirdListItem compare Global.currentViewMode with.
		public static class ViewMode
		{
				/// <summary>
				/// static readonly rather than const, so these work in comparisons but not as case
				/// labels.
				/// </summary>
				public static readonly Global.ViewMode MyRoom = Global.ViewMode.viewModeUser;
				public static readonly Global.ViewMode CAGE = Global.ViewMode.viewModeUser;
		}

		public static class Util
		{
				// NavMesh area masks: young dogs keep to the plain walkable area, adults may use every area.
				public static readonly int childAreaMask = 1;
				public static readonly int adultAreaMask = -1;

				/// <summary>
				/// The zero point of GetUnixTimestamp, in UTC.
				/// </summary>
				private static readonly System.DateTime UNIX_EPOCH = new System.DateTime (1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

				// Original colour of one material, kept so SetTransparency can undo a tint.
				public class MaterialData
				{
						public Color color;

						public MaterialData (Color color)
						{
								this.color = color;
						}
				}

				// JSON readers. MiniJSON gives long, double, string, bool, List<object> and
				// Dictionary<string, object>; numbers may also come as strings. A missing key or a
				// value of another kind gives the default.
				private static object Opt (IDictionary json, string key)
				{
						// A null json, a null key and a missing key all give null, which every
						// reader turns into its default.
						return json != null && key != null && json.Contains (key) ? json [key] : null;
				}

				/// <summary>
				/// Strings parse with the invariant culture, so "1.5" works on any device locale
				/// while "1,5" fails. Bools, lists and objects are not numbers.
				/// </summary>
				private static bool TryDouble (object value, out double number)
				{
						number = 0;
						if (value is string) {
								return double.TryParse ((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
						}
						if (value is long || value is int || value is double || value is float) {
								number = System.Convert.ToDouble (value, CultureInfo.InvariantCulture);
								return true;
						}
						return false;
				}

				/// <summary>
				/// A long comes back as it is and "42" parses as an integer; "2.7" or 2.7 fall
				/// through to TryDouble and are truncated to 2.
				/// </summary>
				public static long OptLong (IDictionary json, string key, long defaultValue = 0)
				{
						object value = Opt (json, key);
						long result;
						if (value is long) {
								return (long)value;
						}
						if (value is string && long.TryParse ((string)value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result)) {
								return result;
						}
						double number;
						return TryDouble (value, out number) ? (long)number : defaultValue;
				}

				/// <summary>
				/// defaultValue passes through OptLong, so a missing key still returns it; longs
				/// outside the int range are narrowed by the cast.
				/// </summary>
				public static int OptInt (IDictionary json, string key, int defaultValue = 0)
				{
						return (int)OptLong (json, key, defaultValue);
				}

				/// <summary>
				/// Numbers and numeric strings come back as float, e.g. "0.25" gives 0.25.
				/// </summary>
				public static float OptFloat (IDictionary json, string key, float defaultValue = 0f)
				{
						double number;
						return TryDouble (Opt (json, key), out number) ? (float)number : defaultValue;
				}

				// Accepts true/false, "true"/"false" and numbers (non-zero is true).
				public static bool OptBool (IDictionary json, string key, bool defaultValue = false)
				{
						object value = Opt (json, key);
						bool result;
						if (value is bool) {
								return (bool)value;
						}
						// bool.TryParse ignores case and surrounding spaces, so "True" works. "1"
						// fails it but then parses as a number and gives true.
						if (value is string && bool.TryParse ((string)value, out result)) {
								return result;
						}
						double number;
						return TryDouble (value, out number) ? number != 0 : defaultValue;
				}

				// Numbers and booleans are returned as text, lists and objects as their JSON (GoalData tests
				// "params" for presence this way).
				public static string OptString (IDictionary json, string key, string defaultValue = "")
				{
						// A JSON null, or any kind not handled below, gives defaultValue.
						object value = Opt (json, key);
						if (value is string) {
								return (string)value;
						}
						if (value is bool) {
								return (bool)value ? "true" : "false";
						}
						if (value is long) {
								return ((long)value).ToString (CultureInfo.InvariantCulture);
						}
						// Lists and objects are serialised again, so an empty list gives "[]"
						// rather than the default.
						if (value is IDictionary || value is IList) {
								return MiniJSON.Json.Serialize (value);
						}
						double number;
						// Doubles print with the invariant culture, e.g. 1.5 gives "1.5".
						return TryDouble (value, out number) ? number.ToString (CultureInfo.InvariantCulture) : defaultValue;
				}

				/// <summary>
				/// Only a List&lt;object&gt; counts. A missing key gives null, not an empty list,
				/// so callers must check for null.
				/// </summary>
				public static List<object> OptList (IDictionary json, string key)
				{
						return Opt (json, key) as List<object>;
				}

				// Read from an object {"x": .., "y": ..}; otherwise Vector2.zero.
				public static Vector2 OptVector2 (IDictionary json, string key)
				{
						IDictionary point = Opt (json, key) as IDictionary;
						// Missing coordinates read as 0.
						return point == null ? Vector2.zero : new Vector2 (OptFloat (point, "x"), OptFloat (point, "y"));
				}

				// Milliseconds since 1970-01-01 UTC.
				public static long GetUnixTimestamp (System.DateTime time)
				{
						// ToUniversalTime treats a DateTime of unspecified kind as local time; one
						// second after the epoch gives 1000.
						return (long)(time.ToUniversalTime () - UNIX_EPOCH).TotalMilliseconds;
				}

				// The two largest units: 90061 gives "1d 1h", 3725 "1h 2m", 125 "2m 5s", 42 "42s".
				// A negative time shows as "0s".
				public static string convertTimeInSecondsToString (long seconds)
				{
						if (seconds < 0) {
								seconds = 0;
						}
						long days = seconds / 86400;
						// Hours wrap at 24 because whole days are shown separately: 176400 gives 2
						// days and 49 % 24 = 1 hour, so "2d 1h".
						long hours = seconds / 3600 % 24;
						long minutes = seconds / 60 % 60;
						if (days > 0) {
								return days + "d " + hours + "h";
						}
						if (hours > 0) {
								return hours + "h " + minutes + "m";
						}
						if (minutes > 0) {
								// Seconds show only below an hour, and days hide the minutes.
								return minutes + "m " + seconds % 60 + "s";
						}
						return seconds + "s";
				}

				// 999 stays "999", 1500 gives "1.5K", 2000000 gives "2M".
				public static string KiloFormat (int num)
				{
						// 999950 gives "1M", while 999949 is 999.949 thousands and gives "999.9K".
						if (num >= 999950) { // what would show as 1000K shows as 1M
								return (num / 1000000.0).ToString ("0.#", CultureInfo.InvariantCulture) + "M";
						}
						if (num >= 1000) {
								return (num / 1000.0).ToString ("0.#", CultureInfo.InvariantCulture) + "K";
						}
						// Negative numbers always land here, unabbreviated.
						return num.ToString (CultureInfo.InvariantCulture);
				}

				public static bool isInteger (string text)
				{
						int value;
						// Null, empty or out-of-range text gives false; parsing follows the
						// current culture.
						return int.TryParse (text, out value);
				}

				public static string UrlEncode (string text)
				{
						// WebUtility encodes a space as '+'.
						return System.Net.WebUtility.UrlEncode (text);
				}

				public static string URLDecode (string text)
				{
						return System.Net.WebUtility.UrlDecode (text);
				}

				// Lowercase hex MD5 of the UTF-8 bytes, as APIManager.Md5.
				public static string Md5 (string input)
				{
						byte[] hash;
						using (MD5 md5 = MD5.Create ()) {
								hash = md5.ComputeHash (Encoding.UTF8.GetBytes (input));
						}
						StringBuilder sb = new StringBuilder ();
						for (int i = 0; i < hash.Length; i++) {
								// "x2" gives two lowercase hex digits per byte, 32 characters for
								// MD5's 16 bytes.
								sb.Append (hash [i].ToString ("x2"));
						}
						return sb.ToString ();
				}

				// "#RRGGBB" or "RRGGBBAA", with or without "#"; alpha defaults to 255.
				public static Color32 HexToColor (this string hex)
				{
						// Removes every leading '#'. Fewer than six digits left make Substring
						// throw, and non-hex pairs make byte.Parse throw; "#FF8000" gives (255,
						// 128, 0, 255).
						hex = hex.TrimStart ('#');
						byte a = hex.Length >= 8 ? byte.Parse (hex.Substring (6, 2), NumberStyles.HexNumber) : (byte)255;
						return new Color32 (byte.Parse (hex.Substring (0, 2), NumberStyles.HexNumber), byte.Parse (hex.Substring (2, 2), NumberStyles.HexNumber),
							byte.Parse (hex.Substring (4, 2), NumberStyles.HexNumber), a);
				}

				public static string getAppVersion ()
				{
						return UtilConstants.APP_VERSION;
				}

				public static string getConfigVersion ()
				{
						return UtilConstants.CONFIG_VERSION;
				}

				public static string getDeviceId ()
				{
						// Unity's per-device identifier.
						return SystemInfo.deviceUniqueIdentifier;
				}

				// A missing file reads as no lines.
				public static IList<string> ReadLinesFromFile (string path)
				{
						// Returns a new list that the caller may change.
						return File.Exists (path) ? new List<string> (File.ReadAllLines (path)) : new List<string> ();
				}

				public static void WriteLinesToFile (string path, IList<string> lines)
				{
						// Creates any missing folders first, then overwrites the file. A bare file
						// name has an empty folder part, which CreateDirectory rejects.
						Directory.CreateDirectory (Path.GetDirectoryName (path));
						File.WriteAllLines (path, lines);
				}

				// Deletes the downloaded images; the goals file in GOAL_DATA_PATH is kept.
				public static void CleanCache ()
				{
						string[] folders = {UtilConstants.SHOP_ITEM_PATH, UtilConstants.SHOP_BIRD_PATH, UtilConstants.SHOP_CHEST_PATH,
							UtilConstants.SHOP_BACKGROUND_PATH, UtilConstants.ELIXIR_PATH, UtilConstants.NEWS_PATH, UtilConstants.QUEST_ICONS_PATH,
							UtilConstants.AVATAR_ICONS_PATH, UtilConstants.CHARACTER_ICONS_PATH, UtilConstants.GOAL_ICON_PATH};
						for (int i = 0; i < folders.Length; i++) {
								// Missing folders are skipped; existing ones are removed with all
								// their contents.
								if (Directory.Exists (folders [i])) {
										Directory.Delete (folders [i], true);
								}
						}
				}

				// Image URL of a dog ("dog" small head, "dog_big"), shop item, goal, avatar or character.
				public static string getLoadUrlByType (string type, string id)
				{
						// The type strings must match those of getLoadPathByType so that a
						// download lands in its folder.
						switch (type) {
						case "dog":
								return UtilConstants.SHOP_BIRDS_SMALL_URL + id + ".png";
						case "dog_big":
								return UtilConstants.SHOP_BIRDS_URL + id + ".png";
						case "item":
								return UtilConstants.SHOP_ITEMS_URL + id + ".png";
						case "goal":
								return UtilConstants.GOAL_ICON_URL + id + ".png";
						case "avatar":
								return UtilConstants.AVATAR_ICON_URL + id + ".png";
						case "character":
								return UtilConstants.CHARACTER_ICON_URL + id + ".png";
						}
						// Any other type uses the host root.
						return UtilConstants.HOST_URL + id + ".png";
				}

				// Local folder for the images of getLoadUrlByType.
				public static string getLoadPathByType (string type)
				{
						switch (type) {
						case "dog":
								return UtilConstants.SHOP_BIRD_SMALL_PATH;
						case "dog_big":
								return UtilConstants.SHOP_BIRD_PATH;
						case "item":
								return UtilConstants.SHOP_ITEM_PATH;
						case "goal":
								return UtilConstants.GOAL_ICON_PATH;
						case "avatar":
								return UtilConstants.AVATAR_ICONS_PATH;
						case "character":
								return UtilConstants.CHARACTER_ICONS_PATH;
						}
						// Unknown types are saved to the app's persistent data folder.
						return Application.persistentDataPath;
				}

				// Type followed by name, e.g. the trash bundle "trash" gives "trashtrash".
				public static string getBundleKey (string type, string name)
				{
						return type + name;
				}

				private static ConfigData Config ()
				{
						// Read on every call, so config changes are seen at once.
						return DataManager.GetInstanse ().userData.configData;
				}

				// Free up to free_speed_up_time seconds left; above it instant_grow_feather feathers for
				// each started hour, e.g. 5400 s with a price of 1 gives 2.
				public static int CalculateSpeedUpFeatherBasedOnRemainingTime (long remainingSeconds)
				{
						ConfigData config = Config ();
						if (remainingSeconds <= config.freeSpeedupTime) {
								return 0;
						}
						// Adding 3599 rounds up to whole hours: 3600 s costs one price and 3601 s
						// costs two.
						return (int)((remainingSeconds + 3599) / 3600) * config.instantGrowPrice;
				}

				// hunger_min_value percent of the dog's maxValue, e.g. 30 of 100 gives 30.
				public static float getDogMinHungerPercent (BirdData dogData)
				{
						return dogData.maxValue * Config ().hungerMinValueProcent / 100f;
				}

				public static float getDogMinHappinesPercent (BirdData dogData)
				{
						// The same as the hunger minimum, using happyMinValueProcent of
						// maxValueHappy; 40 percent of 200 gives 80.
						return dogData.maxValueHappy * Config ().happyMinValueProcent / 100f;
				}

				// The parent gene pairs that breed the given cross gene; empty when it has none.
				public static List<CrossGeneData> GetParentGenes (string geneId)
				{
						List<CrossGeneData> parents;
						// The list found is the one stored in the config, so changing it changes
						// the config.
						return Config ().geneList.TryGetValue (geneId, out parents) ? parents : new List<CrossGeneData> ();
				}

				// The cross gene whose parent pair matches, in either order; a pair without one passes
				// the first parent's gene on.
				public static string GetChildGeneIdByParentsGenes (int firstGeneId, int secondGeneId)
				{
						// Dictionary order decides which entry wins when several match. A pair
						// with father 3 and mother 5 under key "12" gives "12" for both (3, 5) and
						// (5, 3).
						foreach (KeyValuePair<string, List<CrossGeneData>> entry in Config ().geneList) {
								for (int i = 0; i < entry.Value.Count; i++) {
										CrossGeneData gene = entry.Value [i];
										if ((gene.fathergeneID == firstGeneId && gene.mothergeneID == secondGeneId)
											|| (gene.fathergeneID == secondGeneId && gene.mothergeneID == firstGeneId)) {
												return entry.Key;
										}
								}
						}
						return firstGeneId.ToString ();
				}

				// Index of the highest roulette tier whose point the breeding points reach; 0 when none.
				public static int GetRouletteTireIndexByPoints (int points)
				{
						List<RouletteData> tiers = Config ().rouletteDataList;
						int index = 0;
						int best = int.MinValue;
						for (int i = 0; i < tiers.Count; i++) {
								// The strict > keeps the earlier tier when points are equal. Tiers
								// at 0, 100 and 50 with 70 points give index 2, and an empty list
								// gives 0.
								if (tiers [i].point <= points && tiers [i].point > best) {
										best = tiers [i].point;
										index = i;
								}
						}
						return index;
				}

				public static ElixirData GetElixirDataById (int id)
				{
						IList<ElixirData> elixirs = Config ().elixirDataList;
						for (int i = 0; i < elixirs.Count; i++) {
								if (elixirs [i].id == id) {
										return elixirs [i];
								}
						}
						// Null when no elixir has the id; otherwise the first match wins.
						return null;
				}

				public static string GetElixirNameById (int id)
				{
						ElixirData elixir = GetElixirDataById (id);
						return elixir == null ? string.Empty : elixir.name;
				}

				// From the elixir's hue (degrees), saturation and value (percent); white for an unknown id.
				public static Color GetElixirColor (int id)
				{
						ElixirData elixir = GetElixirDataById (id);
						if (elixir == null) {
								return Color.white;
						}
						// Scaled to fractions: a hue of 180 gives 0.5 and a saturation of 60 gives
						// 0.6.
						return new HSBColor (elixir.hue / 360f, elixir.saturation / 100f, elixir.value / 100f, 1f).ToColor ();
				}

				// Avatar ids of every level up to the player's, lowest level first.
				public static List<string> getUserAvialableAvatars ()
				{
						Dictionary<int, List<string>> avatarsByLevel = Config ().avatarsByLevel;
						List<int> levels = new List<int> (avatarsByLevel.Keys);
						levels.Sort ();
						List<string> avatars = new List<string> ();
						// The sort lets the loop stop at the first level above the player's; a
						// level equal to the player's is included.
						for (int i = 0; i < levels.Count && levels [i] <= DataManager.GetInstanse ().userData.level; i++) {
								avatars.AddRange (avatarsByLevel [levels [i]]);
						}
						return avatars;
				}

				public static string GetRandomMaleName ()
				{
						// Random.Range with ints excludes the upper bound, so every index is
						// possible; an empty array throws.
						return UtilConstants.MALE_PARROT_NAMES [Random.Range (0, UtilConstants.MALE_PARROT_NAMES.Length)];
				}

				public static string GetRandomFemaleName ()
				{
						return UtilConstants.FEMALE_PARROT_NAMES [Random.Range (0, UtilConstants.FEMALE_PARROT_NAMES.Length)];
				}

				// Screen diagonal in inches; an unknown dpi counts as a phone.
				public static float GetScreenDiagonal ()
				{
						if (Screen.dpi <= 0) {
								return UtilConstants.MOBILE_DIAGONAL;
						}
						// Uses float math; e.g. 1920 × 1080 at 440 dpi gives about 2203 / 440 ≈
						// 5.0 inches.
						return Mathf.Sqrt ((float)Screen.width * Screen.width + (float)Screen.height * Screen.height) / Screen.dpi;
				}

				public static void ComputeSize ()
				{
						// Takes the screen size at the moment of the call; the entries change only
						// when this runs again.
						Global.SIZE [0] = Screen.width;
						Global.SIZE [1] = Screen.height;
				}

				// Where the ray through a screen point meets the plane at the given z.
				public static Vector3 GetWorldPositionOnPlane (Vector3 screenPosition, float z)
				{
						Ray ray = Camera.main.ScreenPointToRay (screenPosition);
						// A plane facing along z through the given depth.
						Plane plane = new Plane (Vector3.forward, new Vector3 (0, 0, z));
						float distance;
						// The hit flag is ignored. A ray parallel to the plane gives distance 0
						// and so the ray's origin, and a plane behind the camera gives a negative
						// distance and a point behind it.
						plane.Raycast (ray, out distance);
						return ray.GetPoint (distance);
				}

				// A world point in the UI camera's space, as the bubbles place themselves.
				public static Vector3 ConvertPositionFrom3DTo2D (Vector3 worldPosition)
				{
						// Goes from world to screen through the main camera, then from screen to
						// world through the UI camera, with the screen z serving as the depth.
						return InputController.GetInstance ().uiCamera.ScreenToWorldPoint (Camera.main.WorldToScreenPoint (worldPosition));
				}

				// A random navmesh point of the area mask within the bounds of the named object's
				// renderer (the room's "floor" when no name is given); the bounds' centre if none is found.
				public static Vector3 GetRandomPosition (int areaMask = -1, string areaName = "")
				{
						// GameObject.Find sees only active objects. Without a match, the bounds
						// stay zero-sized at the origin and points are sampled around it.
						GameObject area = GameObject.Find (string.IsNullOrEmpty (areaName) ? "floor" : areaName);
						Bounds bounds = new Bounds (Vector3.zero, Vector3.zero);
						if (area != null && area.GetComponent<Renderer> () != null) {
								bounds = area.GetComponent<Renderer> ().bounds;
						}
						return GetPositionInBounds (bounds, bounds.center, 0f, 1f, areaMask);
				}

				// A random navmesh point inside the bounds, which a collider already gives in world
				// space; the object's position when no point is found.
				public static Vector3 GetPositionInBounds (Bounds bounds, Vector3 objectWithBoundsPosition, float objectRotation, float objectScale, int areaMask)
				{
						NavMeshHit hit;
						// Up to 30 random points at the height of the bounds' centre, each snapped
						// to the navmesh within 1 unit.
						for (int i = 0; i < 30; i++) {
								Vector3 point = new Vector3 (Random.Range (bounds.min.x, bounds.max.x), bounds.center.y, Random.Range (bounds.min.z, bounds.max.z));
								if (NavMesh.SamplePosition (point, out hit, 1f, areaMask)) {
										return hit.position;
								}
						}
						return objectWithBoundsPosition;
				}

				// True when a navmesh path from start ends within tolerance of the target.
				public static bool CanReachPosition (Vector3 start, int areaMask, Vector3 target, float tolerance)
				{
						NavMeshPath path = new NavMeshPath ();
						// A partial path is also accepted when its last corner is close enough.
						if (!NavMesh.CalculatePath (start, target, areaMask, path) || path.status == NavMeshPathStatus.PathInvalid || path.corners.Length == 0) {
								return false;
						}
						// For example, a path that stops 0.3 from the target passes with a
						// tolerance of 0.5.
						return Vector3.Distance (path.corners [path.corners.Length - 1], target) <= tolerance;
				}

				// The same ray started the given distance further back.
				public static Ray ReverseRay (Ray ray, float distance)
				{
						// Ray normalises its direction, so an origin of (0,0,0) facing +z with a
						// distance of 2 gives an origin of (0,0,-2).
						return new Ray (ray.GetPoint (-distance), ray.direction);
				}

				// Where the ray enters the collider; a NaN vector when it misses.
				public static Vector3 RayHitColliderPoint (Ray ray, Collider collider)
				{
						RaycastHit hit;
						if (collider.Raycast (ray, out hit, float.MaxValue)) {
								return hit.point;
						}
						// NaN never equals itself, so test the result with float.IsNaN.
						return new Vector3 (float.NaN, float.NaN, float.NaN);
				}

				// Shadow materials keep the look their SwiftShadow gives them.
				public static bool CheckForSpecialShader (Renderer renderer, int materialIndex)
				{
						Material material = renderer.materials [materialIndex];
						// Materials whose shader name starts with "Swift Shadows" count as
						// special.
						return material.shader != null && material.shader.name.StartsWith ("Swift Shadows");
				}

				// transparent: every material gets the given alpha; otherwise alpha 1. Unless keepColors is
				// set, an item's materials also get back the colours saved by its ItemController, which
				// undoes a tint.
				public static void SetTransparency (bool transparent, GameObject obj, float alpha, bool keepColors)
				{
						if (obj == null) {
								return;
						}
						item.ItemController itemController = obj.GetComponent<item.ItemController> ();
						Renderer[] renderers = obj.GetComponentsInChildren<Renderer> ();
						for (int i = 0; i < renderers.Length; i++) {
								List<MaterialData> saved = null;
								if (!keepColors && itemController != null && itemController.childRenderers != null) {
										itemController.childRenderers.TryGetValue (renderers [i], out saved);
								}
								Material[] materials = renderers [i].materials;
								// Counts only non-special materials, because the saved colours are
								// matched to them in order: with [shadow, body, eyes], the body
								// gets saved[0] and the eyes get saved[1].
								int savedIndex = 0;
								for (int j = 0; j < materials.Length; j++) {
										if (CheckForSpecialShader (renderers [i], j)) {
												continue;
										}
										Color color = saved != null && savedIndex < saved.Count ? saved [savedIndex].color : materials [j].color;
										savedIndex++;
										// The given alpha when transparent, e.g. 0.3; otherwise 1.
										color.a = transparent ? alpha : 1f;
										materials [j].color = color;
								}
						}
				}

				// Gives every material the colour, keeping its alpha.
				public static void TintMaterial (Color color, GameObject obj)
				{
						// obj must not be null.
						Renderer[] renderers = obj.GetComponentsInChildren<Renderer> ();
						for (int i = 0; i < renderers.Length; i++) {
								Material[] materials = renderers [i].materials;
								for (int j = 0; j < materials.Length; j++) {
										if (!CheckForSpecialShader (renderers [i], j)) {
												// Special shadow materials keep their colour.
												materials [j].color = new Color (color.r, color.g, color.b, materials [j].color.a);
										}
								}
						}
				}

				public static void PunchScaleGO (GameObject obj)
				{
						// An iTween punch of 0.3 in x and y over 1 second; BounceIcon uses 0.2
						// over 0.5 s.
						iTween.PunchScale (obj, new Vector3 (0.3f, 0.3f, 0f), 1f);
				}

				public static void BounceIcon (Transform icon)
				{
						iTween.PunchScale (icon.gameObject, new Vector3 (0.2f, 0.2f, 0f), 0.5f);
				}

				// A floating "+count" from fromObject (world, or UI when isFromUI); a delayed one waits for
				// ActionManager's tweenDelay.
				public static void AnimateMoney (int count, bool slow, Transform fromObject, bool isFromUI = true, int panelDepth = 0, bool delayed = false, CoinPrefab.Type type = CoinPrefab.Type.Coin)
				{
						GameObject coin = NGUITools.AddChild (InputController.GetInstance ().uiCamera.gameObject, GameScene.instance.coinPrefab);
						// The delay is read from ActionManager at the time of the call.
						float delay = delayed ? ActionManager.getInstanse ().tweenDelay : 0f;
						coin.GetComponent<CoinPrefab> ().Init (count, slow, fromObject, isFromUI, delay, type, panelDepth);
				}

				public static void AnimateCoins (int count, GameScene gameScene, bool slow, Vector3 startPosition, bool isFromUI)
				{
						// iTween sends the complete message to the flying object itself, so the
						// prefab needs a method of that name; coins and diamonds also receive
						// their index.
						FlyToIcon (count, gameScene.animatedCoinPrefab, gameScene.coinIcon, slow, startPosition, isFromUI, "OnCoinAnimateComplete", true);
				}

				public static void AnimateDiamonds (int count, GameScene gameScene, bool slow, Vector3 startPosition, bool isFromUI)
				{
						FlyToIcon (count, gameScene.animatedDiamondPrefab, gameScene.diamondIcon, slow, startPosition, isFromUI, "OnCoinAnimateComplete", true);
				}

				public static void AnimatePawImageToBirdCount (GameScene gameScene, bool slow, Vector3 startPosition)
				{
						FlyToIcon (1, gameScene.pawPrefab, gameScene.birdCountLabel.transform, slow, startPosition, true, "OnPawAnimateComplete", false);
				}

				// count copies of the prefab fly one after another from the start to the icon; each
				// calls onComplete at the end, with its index when indexed.
				private static void FlyToIcon (int count, GameObject prefab, Transform icon, bool slow, Vector3 startPosition, bool isFromUI, string onComplete, bool indexed)
				{
						// World start points are first moved into the UI camera's space.
						if (!isFromUI) {
								startPosition = ConvertPositionFrom3DTo2D (startPosition);
						}
						float time = slow ? UtilConstants.TOAST_TIME_SLOW : UtilConstants.TOAST_TIME;
						for (int i = 0; i < count; i++) {
								GameObject flying = NGUITools.AddChild (InputController.GetInstance ().uiCamera.gameObject, prefab);
								flying.transform.position = startPosition;
								// Each copy starts 0.05 s after the one before, so five coins
								// start at 0, 0.05, 0.1, 0.15 and 0.2 s.
								Hashtable args = iTween.Hash ("position", icon.position, "time", time, "delay", i * 0.05f,
									"easetype", iTween.EaseType.easeInQuad, "oncomplete", onComplete);
								if (indexed) {
										args ["oncompleteparams"] = i;
								}
								iTween.MoveTo (flying, args);
						}
				}

				public static void ShowToastMassage (string text)
				{
						// Uses white and the normal toast time.
						ShowToastMassage (text, Color.white, UtilConstants.TOAST_TIME);
				}

				// A ToastLabel on the UI that rises for the given seconds and removes itself; texts over
				// TOAST_TEXT_MIN_LIMIT characters use its long label. The text also goes to the log.
				public static void ShowToastMassage (string text, Color color, float time)
				{
						// Logged before any check, so the text reaches the log even when no toast
						// can be shown.
						Debug.Log ("Toast: " + text);
						GameObject prefab = Resources.Load ("Prefabs/Toast") as GameObject;
						// Without the prefab or an InputController, no toast appears.
						if (prefab == null || InputController.GetInstance () == null) {
								return;
						}
						GameObject toast = NGUITools.AddChild (InputController.GetInstance ().uiCamera.gameObject, prefab);
						ToastLabel toastLabel = toast.GetComponent<ToastLabel> ();
						if (toastLabel == null || toastLabel.label == null) {
								NGUITools.Destroy (toast);
								return;
						}
						// The long label is used only when it exists.
						bool isLong = text.Length > UtilConstants.TOAST_TEXT_MIN_LIMIT && toastLabel.longLabel != null;
						UILabel label = isLong ? toastLabel.longLabel : toastLabel.label;
						UILabel unused = isLong ? toastLabel.label : toastLabel.longLabel;
						if (unused != null) {
								NGUITools.SetActive (unused.gameObject, false);
						}
						label.text = text;
						label.color = color;
						// Moves the toast up by 0.2 units; at the end the toast object gets the
						// "OnToastComleted" message.
						iTween.MoveBy (toast, iTween.Hash ("y", 0.2f, "time", time, "oncomplete", "OnToastComleted"));
				}
		}
}
