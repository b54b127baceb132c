/*
 * Holds the game's fixed settings as public static fields: server and store addresses, version and
 * platform codes, pet name pools, dialogue lines, layout numbers, level numbers and goal text
 * templates. Local storage paths are built under Application.persistentDataPath, and remote asset
 * addresses under HOST_URL or STATIC_HOST_URL, so device folders pair with server folders. All
 * values are computed once, when the type is first touched, by static initializers that run top to
 * bottom, so a field may only build on fields declared above it.
 */
using UnityEngine;

namespace util
{
	public class UtilConstants
	{
		public static readonly string AD_ROTATOR_SERVER_URL = "http://ads.example/appservice/api.php?";
		public static readonly string HOST_URL = "http://pets.example/petnew/";
		public static readonly string API_URL = "http://pets.example/petnew/api.php?";
		public static readonly string API_STAGE_URL = "http://pets.example/petnew/api.php?";
        public static readonly string STATIC_HOST_URL = "http://pets.example/petnew/";
		public static readonly string RESOURCES_PATH = "http://pets.example/petnew/resources/res_320_480/";
		public static readonly string APP_VERSION = "52";
        /// <summary>
        /// SERVER_URL takes API_STAGE_URL's value at type initialization, and that value is the
        /// same string as API_URL. Both fields are readonly, so pointing the game elsewhere means
        /// editing API_STAGE_URL's literal.
        /// </summary>
        public static readonly string SERVER_URL = API_STAGE_URL;
        public static readonly string EXCEPTION_HANDLING_URL = "http://errors.example/exception_handler/exception.php";

	    public static readonly int PIXEL_TO_UNIT = 100;
	    public static readonly float COLLECT_BUTTON_SHOW_PERCENTAGE = 0.05f;
	    public static readonly int RENAME_CHARACTERS_MAX_COUNT = 20;
		/// <summary>
		/// The view mode in which cross-promotion rewards are given: the player's own room.
		/// </summary>
		public static readonly Global.ViewMode SCENE_MODE_NORMAL = Global.ViewMode.viewModeUser;
	    public static readonly string FB_APP_ID = "YOUR_FACEBOOK_APP_ID";

		/// <summary>
		/// These four codes are the distinct values 1 to 4. They are static readonly rather than
		/// const, so they cannot be switch case labels and must be compared with ==.
		/// </summary>
		public static readonly int GOOGLE_VERSION = 1;
		public static readonly int AMAZON_VERSION = 2;
		public static readonly int WINDOWS_VERSION = 3;
		public static readonly int IOS_VERSION = 4;
		public static readonly int MAX_GOOD_SPIN_COUNT = 5;
		public static readonly int BOOST_MAX_PERCENT = 5;

		public static readonly float DRAG_FISHES_RADIUS = 2.0f;
		public static readonly int HIDE_MAIN_VIEW_PANEL_TIME = 60;
    	public static readonly string AMAZON_CONFIG_VERSION = "5"; //Amazon config version number
		public static readonly string GOOGLE_CONFIG_VERSION = "2"; //Google config version number
		public static readonly string CONFIG_VERSION = "2"; //Windows and Iphone config version number

		/// <summary>
		/// The name arrays are static but not readonly, so any code can replace them or edit their
		/// elements, and such changes last for the rest of the process.
		/// </summary>
		public static string[] MALE_PARROT_NAMES = new string[] {"Addie","Aponi","Arturo","Ayo","Bangles","Banjo","Bingo","Bongo","Bowie","Bravo","Brodie","Brutus","Buzz","Caesar","Captain","Carlos","Chaos","Chi-Chi","Chico",
			"Coco","Copernicus","Cowboy","Cracker","Crunch","Cubby","Dali","Dandy","Dante","Dinky","Disco","Ducky","Duke","Dusty","Einstein","Elan","Elmo","Elvis",
			"Ewok","Fargo","Flapper","Flintstone","Flip","Flipper","Fluff","Fly","Gabriel","Ghost","Gizmo","Grumpy","Gusto","Hagar","Hamlet","Hammer","Harley","Hobbit","Hopper",
			"Howdy","Hummer","Hurley","Indigo","Irwin","Pachua","Pip","Pitter","Pocco","Polo","Poppy","Puddin","Rambo","Ranger","Reebok","Rico","Rio","Rocket","Rocko",
			"Rocky","Talky","Tickles","Tiki","Tippy","Tito","Tiva","Tomi","Tongo","Tonto","Topper","Trigger","Tugger","Twinkle","Twinkles","Twister","Yacko","Yapper",
			"Zack","Zipper"};
		public static string[] FEMALE_PARROT_NAMES = new string[] {"Amara","Amina","Anaya","Bella","Bibi","Carma","Cha-Cha","Cherry","Chita","Daisy",
			"Doli","Fala","Fana","Fanta","Foxy","Gia","Ginger","Gracie","Penny","Pepita"};
		/// <summary>
		/// PARROT_NAMES repeats the male list and then the female list as separate literals, so
		/// editing either list alone leaves this combined pool out of step.
		/// </summary>
		public static string[] PARROT_NAMES= new string[] {"Addie","Aponi","Arturo","Ayo","Bangles","Banjo","Bingo","Bongo","Bowie","Bravo","Brodie","Brutus","Buzz","Caesar","Captain","Carlos","Chaos","Chi-Chi","Chico",
			"Coco","Copernicus","Cowboy","Cracker","Crunch","Cubby","Dali","Dandy","Dante","Dinky","Disco","Ducky","Duke","Dusty","Einstein","Elan","Elmo","Elvis",
			"Ewok","Fargo","Flapper","Flintstone","Flip","Flipper","Fluff","Fly","Gabriel","Ghost","Gizmo","Grumpy","Gusto","Hagar","Hamlet","Hammer","Harley","Hobbit","Hopper",
			"Howdy","Hummer","Hurley","Indigo","Irwin","Pachua","Pip","Pitter","Pocco","Polo","Poppy","Puddin","Rambo","Ranger","Reebok","Rico","Rio","Rocket","Rocko",
			"Rocky","Talky","Tickles","Tiki","Tippy","Tito","Tiva","Tomi","Tongo","Tonto","Topper","Trigger","Tugger","Twinkle","Twinkles","Twister","Yacko","Yapper",
			"Zack","Zipper","Amara","Amina","Anaya","Bella","Bibi","Carma","Cha-Cha","Cherry","Chita","Daisy",
			"Doli","Fala","Fana","Fanta","Foxy","Gia","Ginger","Gracie","Penny","Pepita"};
		
		/// <summary>
		/// Index 0 is "Male" and index 1 is "Female".
		/// </summary>
		public static string[] SEX = new string[] {
			"Male",
			"Female"
		};
		
		/// <summary>
		/// Four dialogue lines, indexed 0 to 3.
		/// </summary>
		public static string[] CHAPTER_1_STRINGS = new string[] {
			"Oh hello there! I am Chloe! Thank you for visiting our kindergarten!",
			"Children will be happy to know that their favorite puppies are here!",
			"I hope you have brought lots of puppies today!",
			"Kids are going to be so happy! They cannot wait to play with them!"
		};
		
		public static readonly float NEST_X = -0.1f;
		public static readonly float NEST_Y = -2.2f;
		
		public static readonly float MINI_TABLET_DIAGONAL = 6.0f;
		public static readonly float TABLET_DIAGONAL = 8.9f;
		public static readonly float MOBILE_DIAGONAL = 4.2f;
		
		public static readonly float SCALE_FOR_BIG_DISPLAYS = 0.82f;
		
		/// <summary>
		/// Each local path is fixed at type initialization and has no trailing slash, while the
		/// matching server URLs below end in one. A file therefore goes in as ELIXIR_PATH + "/" +
		/// name locally but as ELIXIR_RESOURCES_URL + name remotely.
		/// </summary>
		public static readonly string SHOP_ITEM_PATH = Application.persistentDataPath + "/shop_items";
		public static readonly string SHOP_BIRD_PATH = Application.persistentDataPath + "/shop_birds";
		public static readonly string SHOP_BIRD_SMALL_PATH = Application.persistentDataPath + "/shop_birds/heads";
		public static readonly string SHOP_CHEST_PATH = Application.persistentDataPath + "/shop_chests";
		public static readonly string SHOP_BACKGROUND_PATH = Application.persistentDataPath + "/backgrounds";
		public static readonly string CAGES_BACKGROUND_PATH = Application.persistentDataPath + "/backgrounds/dialog";
		public static readonly string ELIXIR_PATH = Application.persistentDataPath + "/elixirs";
		public static readonly string NEWS_PATH = Application.persistentDataPath + "/news";
        public static readonly string QUEST_ICONS_PATH = Application.persistentDataPath + "/quests";
        public static readonly string AVATAR_ICONS_PATH = Application.persistentDataPath + "/avatars";
        public static readonly string CHARACTER_ICONS_PATH = Application.persistentDataPath + "/characters";
        public static readonly string CHARACTER_SMALL_ICONS_PATH = Application.persistentDataPath + "/characters/small";
        /// <summary>
        /// These URLs build on HOST_URL and STATIC_HOST_URL, which are declared earlier and so are
        /// already assigned. If a base field were moved below its users, it would still be null at
        /// that point, and concatenation would yield only the suffix. BIRDS_URL and SHOP_BIRDS_URL
        /// hold the same string.
        /// </summary>
        public static readonly string BIRDS_URL = HOST_URL + "birds/";
		public static readonly string ELIXIR_RESOURCES_URL = HOST_URL+ "resources/elixir/";
		public static readonly string SHOP_ITEMS_URL = HOST_URL + "items/";
		public static readonly string SHOP_BACKGROUNDS_URL = HOST_URL + "backgrounds/";
		public static readonly string CAGES_BACKGROUNDS_URL = HOST_URL + "backgrounds/dialog/";
		public static readonly string SHOP_BIRDS_URL = HOST_URL + "birds/";
		public static readonly string SHOP_BIRDS_SMALL_URL = HOST_URL + "birds/heads/";
		public static readonly string SHOP_CHEST_URL = HOST_URL + "chests/";
        public static readonly string QUEST_ICONS_URL = HOST_URL + "quests/";
        public static readonly string GOAL_ICON_URL = HOST_URL + "images/goal/";
        public static readonly string AVATAR_ICON_URL = STATIC_HOST_URL + "images/avatars/";
        public static readonly string CHARACTER_ICON_URL = STATIC_HOST_URL + "images/characters/";
        public static readonly string CHARACTER_SMALL_ICON_URL = STATIC_HOST_URL + "images/characters/small/";

		/// <summary>
		/// An absolute Windows-style folder with escaped backslashes, not derived from
		/// persistentDataPath like the other local paths.
		/// </summary>
		public static readonly string SCREENSHOT_PATH = "C:\\Data\\Users\\Public\\Pictures";
        public static readonly string NEWS_URL = "http://news.example/apps/birdland/images/news_tutorial/";
        public static readonly string ASSET_BUNDLES_URL = STATIC_HOST_URL + "resources/asset_bundles/";

		public static readonly string WINDOWS_MARKET_URL = "http://www.windowsphone.com/en-us/store/app/birdland/YOUR_WINDOWS_STORE_APP_ID";
		public static readonly string IOS_APP_STORE_URL =  "https://itunes.apple.com/us/app/birdland-pet-game/idYOUR_APP_STORE_ID?ls=1&mt=8";
		public static readonly string GOOGLE_PLAY_MARKET_URL = "market://details?id=com.example.dogworld";
		public static readonly string AMAZON_APP_STORE_URL = "amzn://apps/android?p=com.example.dogworld";
		public static readonly int APP_RATED = 1;
		public static readonly int APP_CAN_RATE = 0;
		public static readonly int NEVER_SHOW_RATE = -1;

		/// <summary>
		/// Relative suffixes that begin with a slash, matching the slash-free ends of the directory
		/// paths above.
		/// </summary>
		public static readonly string WALL_PATH = "/wall";
		public static readonly string GROUND_PATH = "/ground";
		public static readonly string CEILING_PATH = "/ceiling";

		public static readonly string GOAL_DATA_PATH = Application.persistentDataPath + "/goals";
		/// <summary>
		/// Built from GOAL_DATA_PATH, so it must stay below that field, and GOAL_ICON_PATH
		/// likewise.
		/// </summary>
		public static readonly string GOAL_DATA_FILE_PATH = GOAL_DATA_PATH + "/goals.txt";
		public static readonly string GOAL_ICON_PATH = GOAL_DATA_PATH + "/goal_icons";
		
		public static readonly string ACHIEVEMENT_DATA_PATH = Application.persistentDataPath + "/achievements";
		public static readonly string ACHIEVEMENT_DATA_FILE_PATH = GOAL_DATA_PATH + "/achievements.txt";
		
		public static readonly int DEFAULT_DIFFERENT_BIRD_BY_CAGE_COUNT = 7;
		
		/// <summary>
		/// These IDs are strings, so checks against them compare text: "28" does not equal "028".
		/// </summary>
		public static readonly string VALENTINE_THEME_ID = "28";
		public static readonly string GIFT_BOX_ID = "419";

		public static readonly int TOAST_TEXT_MIN_LIMIT = 21;
		public static readonly float TOAST_TIME = 1.5f;
		public static readonly float TOAST_TIME_LONG = 1.5f;
		public static readonly float ELIXIR_TOAST_TIME = 0.7f;
		public static readonly float TOAST_TIME_SLOW = 2.5f;
		public static readonly int PASSED_TIME_SECONDS_REALOAD = 90;
		
		public static readonly int EGG_BUTTONS_LEVEL = 3;
		public static readonly int FRIENDS_BUTTON_LEVEL = 2;
		public static readonly int CAGES_BUTTON_LEVEL = 3;
		public static readonly int CHAT_BUTTON_LEVEL = 4;
		public static readonly int FEATURED_BUTTON_LEVEL = 4;
		public static readonly int FRIENDS_LIMIT = 50;

        public static readonly int CLUB_EXP_MAX_LEVEL = 50;
        public static readonly int CLUB_EXP_ADMIN = 10;

        public static readonly int ANIMATED_COIN_COUNT = 20;
        public static readonly int ANIMATED_DIAMOND_COUNT = 20;

        public static readonly int LATER_BUTTON_HIDE_COUNT = 2;
        
		/// <summary>
		/// Composite format strings for string.Format, where {0}, {1} and {2} take the arguments in
		/// order. For example, string.Format(GOALS_DESCRIPTION[0], 3, "Goldfish", 2) gives "Have 3
		/// of Goldfish Fish in tank 2". Passing fewer arguments than the highest placeholder needs
		/// throws FormatException, while entries with no placeholder, such as "Join Club", ignore
		/// any arguments.
		/// </summary>
		public static string[] GOALS_DESCRIPTION = new string[]{
			"Have {0} of {1} Fish in tank {2}",
			"Have {0} of {1} Item in tank {2}",
			"Get {0} of {1} Fish",
			"Get {0} of {1} Item",
			"Have {0} Tank(s)",
			"Breed {0} Fish of {1} species",
			"Get {0} of {1} Theme",
			"Buy {0} Theme",
			"Become Level {0}",
			"Have {0} Fish of {1} species in tank {2}",
			"Have {0} of any Fish in tank {1}",
			"Have {0} of any Item in tank {1}",
            "Visit and help {0} friends",
			"Love {0} fish",
			"Fill in {0} feeders",
			"Clean {0} tanks",
			"Pass mini game {0} time(s)" ,
			"Spend {0} coins" ,
			"Adopt {0} fish" ,
			"Expand tank {0}" ,
			"Empty {0} chests" ,
            "Breed {0} fish",
            "Expand your {0} tank to level {1}" ,
            "Have any theme in tank {0}" ,
            "Have {0} friends",
            "Join Club",
            "Spin the wheel {0} times",
            "Put {0} Gifts",
            "description 29",
            "decription 30",
            "Sell {0} fish"
		};

	}
}
