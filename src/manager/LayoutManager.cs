/*
 * Supplies the scene object names of the game's dialogs and panels, and picks the screen-size
 * variant of a named layout. GetLayoutByName finds the root object with GameObject.Find. It then
 * chooses its "Small", "Medium" or "Large" child by comparing Global.SCREEN_DIAGONAL with the
 * tablet thresholds. It returns the requested component from that child. GetInstance ties the
 * singleton to the presence of GameScene.instance.
 */
using data;
using UnityEngine;
using util;

namespace manager
{
    public class LayoutManager
    {
		private static LayoutManager instance = null;

        /// <summary>
        /// Static, and not reset by ClearInstance, so once a GameScene has been cached it stays
        /// cached for later instances.
        /// </summary>
        private static GameScene gameScene = null;

		private LayoutManager()
		{
		}

		/// <summary>
		/// Each constant must match a GameObject name exactly, because GetLayoutByName looks the
		/// name up with GameObject.Find. Renaming a scene object without updating its constant
		/// makes lookups return null.
		/// </summary>
		public static readonly string BIRD_DIALOG = "Bird Dilog Container";
		public static readonly string FRIENDS_BIRD_DIALOG = "Friend Bird Dialog";
		public static readonly string CAGES_DIALOG = "Cages Dialog";
        public static readonly string GOALS_DIALOG = "Goals Dialog";
        public static readonly string CAGES_SWITCH_PANEL = "Cages Switch Panel";
        public static readonly string ITEM_PROPERTIES = "Item Properties Panel";
        public static readonly string ITEM_CONFIRM = "Item Confirm Panel";
        public static readonly string MENU_DIALOG = "Menu Dialog";
        public static readonly string NEST_DIALOG = "Nest Properties Panel";
        public static readonly string BUY_PROPERTIES = "Buy Properties";
        public static readonly string RENAME_CONTAINER = "RenameContainer";
        public static readonly string CAGE_RENAME_CONTAINER = "CageRenameContainer";

        public static readonly string PROFILE_RENAME_CONTAINER = "ProfileRenameContainer";
		public static readonly string ALL_CLEAN_DIALOG = "AllClean Dialog";
		public static readonly string BREED_COMPLETED_DIALOG = "BreedCompleted Dialog";
        public static readonly string QUEST_COMPLETED_DIALOG = "Quest Complete Dialog";
        public static readonly string SHOP_DIALOG = "Shop Dialog";
        public static readonly string GOAL_COMPLETE = "Goal Complete Dialog";
		public static readonly string SCREEN_SHOT = "ScreenShot Dialog";
        public static readonly string ALERT_DIALOG = "Alert Dialog";
        public static readonly string LEVEL_UP_DIALOG = "LevelUp Dialog";
        public static readonly string RATE_DIALOG = "Rate Dialog";
        public static readonly string TUTORIAL_DIALOG = "Tutorial Dialog";
        public static readonly string TUTORIAL_DIALOG_DYNAMIC = "Tutorial Dialog Dynamic";
        public static readonly string FRIENDS_DIALOG = "Friends Dialog";
        public static readonly string BIRD_BUY_DIALOG = "Bird Buy Dialog";
        public static readonly string ITEM_BUY_DIALOG = "Item Buy Dialog";
        public static readonly string GIFTS_LIST_DIALOG = "Gifts List Dialog";
        public static readonly string GIFT_DIALOG = "Gift Dialog";
        public static readonly string CLAIMED_GIFT_DIALOG = "Claimed Gift Dialog";
        public static readonly string GIFT_CONTENT_DIALOG = "Gift Content Dialog";
        public static readonly string EGG_DIALOG = "Egg Dialog";
        public static readonly string BUY_COINS_DIALOG = "Coin Buy Dialog";
        public static readonly string BUY_FEATHERS_DIALOG = "Feather Buy Dialog";
        public static readonly string PRODUCER_ITEM_DIALOG = "Producer Item Dialog";

        public static readonly string SETTINGS_DIALOG = "Settings Dialog";
        public static readonly string HELP_DIALOG = "Help Dialog";
        public static readonly string BREED_LAB_DIALOG = "Breed Lab Dialog";
        public static readonly string BIRD_INFO_DIALOG = "Bird Info Dialog";
        public static readonly string ELIXIR_DIALOG = "Elixir Dialog";
        public static readonly string CLAN_DIALOG = "Clan Dialog";
        public static readonly string CHAT_DIALOG = "Chat Dialog";
        public static readonly string QUEST_DIALOG = "Quest Dialog";
        public static readonly string TUTORIAL_BUBBLE = "Tutorial Bubble";

        public static readonly string QUEST_SELECT_DIALOG = "Quest Select Dialog";
        public static readonly string GIFT_CLAIM_DIALOG = "Gift Claim Dialog";

        public static readonly string EGG_TYPES_DIALOG = "Egg Types Dialog";
        public static readonly string ROULETTE_EGG_DIALOG = "Roulette Egg Dialog";
        public static readonly string BOOST_INFO_DIALOG = "Boost Info Dialog";
        public static readonly string SPECIAL_OFFER_DIALOG = "Special Offer Dialog";
        public static readonly string BIRD_LIST_DIALOG = "Bird List Dialog";

        public static readonly string QUEST_REWARD_DIALOG = "Quest Reward Dialog";
        public static readonly string CHEST_OPENED_DIALOG = "Chest Opened Dialog";

        public static readonly string DAILY_REWARD_DIALOG = "DailyRewardDialog";

        public static readonly string ELIXIR_CRAFT_DIALOG = "Elixir Craft Dialog";
        public static readonly string ELIXIR_INVENTORY_DIALOG = "Elixir Inventory Dialog";
        public static readonly string ELIXIR_CLAIM_DIALOG = "Elixir Claim Dialog";

        public static readonly string NEWS_DIALOG = "News Dialog";

        public static readonly string PET_INFO_DIALOG = "Pet Info Dialog";
        public static readonly string BREEDING_TIP_POPUP_DIALOG = "BreedingTipPopupDialog";
        public static readonly string FRIEND_INFO_DIALOG = "FriendInfoDialog";
        public static readonly string GIFT_INFO_DIALOG = "GiftInfoDialog";
        public static readonly string CAROUSEL_DIALOG = "CarouselDialog";

        public static readonly string DOG_NEW_DIALOG = "DogNewDialog";

        public static readonly string REWARD_DIALOG = "RewardDialog";

        public static readonly string PACK_DIALOG = "PackDialog";
        public static readonly string CARD_DIALOG = "CardDialog";

        public static readonly string GIFT_REWARD_DIALOG = "Gift Reward Dialog";

        public static readonly string DOG_COLLECTED_DIALOG = "DogCollectedDialog";
        public static readonly string FOOD_DELIVERY_DIALOG = "FoodDeliveryDialog";

        public static readonly string DOG_BUBBLE_DIALOG = "Dog Bubble";

        public static readonly string GOALS_REWARD_DIALOG_NEW = "Goals Reward Dialog New";

        public static readonly string QUEST_STORY_DIALOG = "QuestStoryDialog";

        public static readonly string SELECT_AVATAR_DIALOG = "Avatar Select Dialog";

        public static readonly string DOG_INFO_NEW_DIALOG = "DogInfoNewDialog";

        public static readonly string PROLOGUE_DIALOG = "PrologueDialog";

        public static readonly string ROOM_MENU_DIALOG = "Room Menu Dialog";

		/// <summary>
		/// The GameScene reference is filled lazily. While GameScene.instance is still null, the
		/// second condition holds on every call, so each call builds and returns a new
		/// LayoutManager. Once a scene exists, the first instance created is kept until
		/// ClearInstance.
		/// </summary>
		public static LayoutManager GetInstance()
		{
            if (gameScene == null)
            {
                gameScene = GameScene.instance;
            }

			if (LayoutManager.instance == null || gameScene == null)
			{
				LayoutManager.instance = new LayoutManager();
			}

			return LayoutManager.instance;
		}

		public static void ClearInstance()
		{
			LayoutManager.instance = null;
		}

		/// <summary>
		/// GameObject.Find only sees active objects, so an inactive layout root yields null here.
		/// The result is also null when the chosen variant child lacks a component of type T.
		/// </summary>
		public T GetLayoutByName<T>(string layoutName) where T : Component
		{
			GameObject layout = GameObject.Find(layoutName);

			if (layout == null)
			{
				return null;
			}

			// Large screens prefer "Medium" when both "Medium" and "Small" exist. Otherwise they
			// take "Large" if present, and fall back to "Small".
			if (Global.SCREEN_DIAGONAL > UtilConstants.TABLET_DIAGONAL)
			{
				if (layout.transform.FindChild("Medium") != null && layout.transform.FindChild("Small") != null)
				{
					return layout.transform.FindChild("Medium").gameObject.GetComponent<T>();
				}
				else if (layout.transform.FindChild("Large") != null)
				{
					return layout.transform.FindChild("Large").gameObject.GetComponent<T>();
				}
				else
				{
					// In this fallback, and in the other two, the layout must have a "Small"
					// child; if it has none, FindChild returns null and reading gameObject throws
					// NullReferenceException.
					return layout.transform.FindChild("Small").gameObject.GetComponent<T>();
				}
			}
			else if (Global.SCREEN_DIAGONAL > UtilConstants.MINI_TABLET_DIAGONAL && Global.SCREEN_DIAGONAL < UtilConstants.TABLET_DIAGONAL)
			{
				// Mid-size screens prefer "Medium". They take "Large" only when "Small" also
				// exists, and otherwise use "Small".
				if (layout.transform.FindChild("Medium") != null)
				{
					return layout.transform.FindChild("Medium").gameObject.GetComponent<T>();
				}
				else if (layout.transform.FindChild("Large") != null && layout.transform.FindChild("Small") != null)
				{
					// This branch is reached only without a "Medium" child.
					return layout.transform.FindChild("Large").gameObject.GetComponent<T>();
				}
				else
				{
					return layout.transform.FindChild("Small").gameObject.GetComponent<T>();
				}
			}
			else
			{
				// Both comparisons above are strict, so a diagonal exactly equal to
				// TABLET_DIAGONAL or MINI_TABLET_DIAGONAL lands here and gets "Small", as do all
				// screens at or below the mini-tablet size.
				return layout.transform.FindChild("Small").gameObject.GetComponent<T>();
			}

        }
    }
}
