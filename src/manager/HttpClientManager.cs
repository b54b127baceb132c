/*
 * Turns game actions into signed HTTP requests to the game server and sends them one at a time
 * from a worker thread. Each public action method puts a command name, and usually POST, onto a
 * caller-supplied RequestObject, builds an ampersand-prefixed parameter string, and passes both to
 * SendRequestAsync. SendRequestAsync builds the URL from the shared identity fields (userId,
 * syncUserCageId, cageOwnerId), a random nonce and a signature, then queues it. RequestRunnable's
 * thread dequeues only while the static isPendingRequest flag is clear, and the static stream and
 * response callbacks clear that flag when a request finishes or fails. Successful responses are
 * parsed with MiniJSON and passed to the object's onSuccess handlers on the callback thread, while
 * failure dialogs are moved to the main thread through globalScene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using System.Threading;
using System.Security.Cryptography;
using logger;
using util;
using UnityEngine;
using MiniJSON;
using data;
using manager;
using Logger = logger.Logger;

namespace manager
{

    /// <summary>
    /// Single shared client for the game server; every action method ends in SendRequestAsync and
    /// shares the identity fields declared below.
    /// </summary>
    public class HttpClientManager
    {
		/// <summary>
		/// Cage id added as sync_user_cage_id to every request URL while it is non-empty. syncCage
		/// copies userCageId into it and SetSyncUserCageId replaces it, so it stays in effect
		/// across requests until one of them changes it.
		/// </summary>
		private string syncUserCageId;
        
        /// <summary>
        /// Command names that SendRequestAsync sends as the t query parameter; each action method
        /// stores one in RequestObject.command before queuing. Several constant names differ from
        /// their strings, e.g. BREED sends breeding_new and SELL_BIRD sends sell_parrot, so match
        /// server logs by value rather than by name.
        /// </summary>
        public static readonly string RENAME_USER = "rename_user_name";
        public static readonly string GET_RANDOM_USERS = "get_random_users"; 
        public static readonly string ADD_NEIGHBOR = "add_neighbor";
        public static readonly string REMOVE_NEIGHBOR = "remove_neighbor";
        public static readonly string SEARCH_NEIGHBOR_BY_NAME = "search_user_by_name";
        public static readonly string GET_USER_INFO = "get_user_info";
        public static readonly string GET_RESOURCES = "get_resources";
        public static readonly string GET_TUTORIAL = "get_tutorial";
        public static readonly string GET_RESOURCES_SPINE = "get_resources_spine1";
        public static readonly string GET_SHOP_ITEMS = "get_shop_items";
        public static readonly string SET_ITEMS_POSITION = "set_items_position";
        public static readonly string SYNC_CAGE = "sync_cage";
        public static readonly string SYNC = "sync";
		public static readonly string ADD_CAGE = "add_cage";
		public static readonly string SET_OPEN_CHEST = "set_open_chest";
		public static readonly string SELL_BIRD = "sell_parrot";
        public static readonly string GET_CAGE_INFO = "get_cage_info";
        public static readonly string CHANGE_PARROT_CAGE = "change_parrot_cage";
		public static readonly string CHANGE_MULTIPLE_PARROT_CAGE = "change_multiple_parrot_cage";
		public static readonly string CLAIM_BASKET_AND_CHANGE_PARROT_CAGE = "claim_basket_and_change_parrot_cage";
        public static readonly string CHANGE_ITEM_CAGE = "change_item_cage";
        public static readonly string BREED = "breeding_new";
        public static readonly string SELL_ITEM = "sell_item";
        public static readonly string CLEAN_CAGE = "clean_cage";
	    
        /// <summary>
        /// Part of every request signature, which SendRequestAsync computes from the nonce, this
        /// value and userId; changing it changes every sig value the server must verify.
        /// </summary>
        public static readonly string secret = "YOUR_SIGNING_SECRET";
		public static readonly string SET_BIRD_NAME = "set_parrot_name";
        public static readonly string GET_GOALS = "get_goals";
		public static readonly string SET_CAGE_NAME = "set_cage_name";

	    public static readonly string CONNECT_FB = "connect_fb";
        public static readonly string UPDATE_GOOGLE_PLUS_OR_FB_MAP = "update_google_plus_or_fb_map";
        public static readonly string CONNECT_GOOGLE_PLUS = "connect_google_plus";
        
        public static readonly string BUY_BIRD = "buy_parrot";
	    public static readonly string BUY_ITEM = "buy_item";
	    public static readonly string BUY_THEME = "buy_theme";
	    public static readonly string SET_THEME = "set_theme";
	    public static readonly string SET_OFFER_END_DATE = "set_offer_end_date";
	    public static readonly string OPEN_GIFT = "open_gift";
	    public static readonly string ADD_GIFT_FOR_FRIEND = "add_gift_for_friend";
	    public static readonly string CHANGE_BASKET_TO_GIFTBOX = "change_basket_to_giftbox";
	    public static readonly string UNLOCK_GOOD = "unlock_good";

	    public static readonly string PURCHASE_CHECKOUT_CALLBACK = "windows_checkout_callback";
	    public static readonly string OFFER_PURCHASE = "offer_purchase";
	    public static readonly string CLAIM_PEARL = "claim_pearl";
	    public static readonly string CROSS_BREEDED_PETS = "get_cross_breeded_parrots";
	    
	    public static readonly string GET_CLAN_DATA = "get_clan_list";
        public static readonly string SEARCH_CLANS_BY_NAME = "search_clan";
        public static readonly string ADD_CLAN = "add_clan";
		public static readonly string ADD_CLAN_EXP = "add_clan_exp";
        public static readonly string EDIT_CLAN = "edit_clan";
        public static readonly string JOIN_CLAN = "join_clan";
        public static readonly string LEAVE_CLAN = "leave_clan";
        public static readonly string SET_ROLE_IN_CLAN = "set_role_in_clan";
        public static readonly string SEND_MESSAGE = "send_message";
        public static readonly string PULL_MESSAGE = "pull_message";

        public static readonly string SEND_INBOX_MESSAGE = "send_inbox_message";
        public static readonly string REMOVE_INBOX_MESSAGE = "delete_inbox_message";

        public static readonly string SET_INVENTORY_FLAG = "set_inventory_flag";
        public static readonly string GET_INVENTORY_ITEMS = "get_inventory_items";

        public static readonly string GET_BIRD_RESOURCESS = "get_bird_resources";
        public static readonly string SELL_GIFT = "sell_gift";
		public static readonly string SAVE_GCM_REGISTRATION = "save_gcm_registration";
        public static readonly string GET_ACHIEVEMENTS = "get_achievements";
        public static readonly string REORDER_CAGES = "change_cage_order";
        public static readonly string UPDATE_USER_ELIXIR = "update_user_elixir";

        public static readonly string GET_USER_NEWS = "get_news";
        public static readonly string GET_MESSAGES_LOG = "get_messages_log";

        public static readonly string CLAIM_BREED = "claim_quest_breed";
        public static readonly string CLAIM_BUSKET = "claim_basket";
        public static readonly string GET_USER_QUESTS = "get_user_quests";
        public static readonly string START_USER_QUEST = "start_user_quest";
        public static readonly string COMPLETE_USER_QUEST = "complete_user_quest";
        public static readonly string UNLOCK_SHOP_PET = "unlock_shop_pet";

        public static readonly string GET_CHESTS = "get_chests";
        public static readonly string CLAIM_CHEST = "claim_chest";
        public static readonly string OPEN_CHEST = "open_chest";
        public static readonly string COMPLETE_CARD_COLLECTION = "complete_card_collection";
        public static readonly string GET_FB_FRIENDS_INFO = "get_fb_friends_info";

        public static readonly string SEND_FRINED_REQUEST = "send_friend_request";
        public static readonly string ACCEPT_FRINED_REQUEST = "accept_friend_request";
        public static readonly string REMOVE_FRINED_REQUEST = "delete_friend_request";
        public static readonly string SET_USER_AVATAR = "set_user_avatar_id";
        public static readonly string FB_LOGOUT = "fb_logout";
        public static readonly string UPGRADE_CAGE = "upgrade_cage";
        public static readonly string UPDATE_FOOD_CONTRACT = "update_food_contract";
        public static readonly string ADD_FOOD_CONTRACT = "add_food_contract";
        public static readonly string CHECK_REVIEW_STATE = "check_app_review_state";
        public static readonly string CLAIM_DAILY_REWARD = "claim_daily_reward";
        public static readonly string ADD_HELPED_FRIEND = "set_helped_friend";
        public static readonly string CHECK_NEW_USER = "check_new_user";
        public static readonly string CHECK_GOOGLE_CONNECT = "check_google_connect";
        
        /// <summary>
        /// Lazily created singleton; ClearInstance drops it, so the next getInstance builds a new
        /// manager with its own worker thread.
        /// </summary>
        private static HttpClientManager instance;

        /// <summary>
        /// Handler signatures a RequestObject raises: parsed JSON on success, a message on error,
        /// and the raw response text before parsing.
        /// </summary>
        public delegate void RequestOnSuccess(object jsonObject);

        public delegate void RequestOnError(string errorMessage);

        public delegate void GetStringResponse(string response);

        public event RequestOnSuccess OnRequestOnSuccess;

        public event RequestOnError OnRequestOnError;

        public event GetStringResponse OnGetStringResponse;
        
        /// <summary>
        /// Identity sent as user_id in every request URL when non-empty, and also part of the
        /// signature input. getUserInfo, checkForNewUser and checkForGoogleConnectedAccount
        /// overwrite it.
        /// </summary>
        public string userId { get; set; }

        /// <summary>
        /// Added as cage_owner_id to every request URL while non-empty.
        /// </summary>
        public string cageOwnerId { get; set; }

        /// <summary>
        /// One-shot cage id used by the next syncCage call, which sends it as user_cage_id, copies
        /// it into syncUserCageId and then clears it.
        /// </summary>
        public string userCageId { get; set; }

        /// <summary>
        /// Owns the request queue and the worker loop started in the constructor.
        /// </summary>
        private RequestRunnable requestRunnable;

        public WWW www { get; set; }

        /// <summary>
        /// Static gate shared by the worker loop and the static callbacks. The worker sets it true
        /// when it dispatches a request; the response, error and stream-failure paths clear it. The
        /// worker therefore waits for the current request to be handled before sending the next.
        /// </summary>
        private static bool isPendingRequest = false;

        /// <summary>
        /// Scene used to run error dialogs on the Unity main thread. It must be assigned before any
        /// request can fail, because the callbacks call RunOnMainThread on it directly.
        /// </summary>
        public GlobalScene globalScene { get; set; }
        
        
        /// <summary>
        /// Creates the manager, and with it the worker thread, on the first call; later calls
        /// return the same object until ClearInstance runs.
        /// </summary>
        public static HttpClientManager getInstance()
        {
            if (instance == null)
            {
                instance = new HttpClientManager();
            }

            return instance;
        }

        /// <summary>
        /// Drops only the singleton reference. The static isPendingRequest flag and any worker
        /// thread already running are not reset here.
        /// </summary>
        public static void ClearInstance()
        {
            instance = null;
        }

        /// <summary>
        /// Replaces the cage id added to every following request; passing null or an empty string
        /// stops it being sent.
        /// </summary>
        public void SetSyncUserCageId(string syncUCId)
        {
            syncUserCageId = syncUCId;
        }

        public string GetSyncUserCageId()
        {
            return syncUserCageId;
        }

        /// <summary>
        /// Starts the worker thread at once, so requests queued right after construction are picked
        /// up without further setup.
        /// </summary>
        private HttpClientManager()
        {
            requestRunnable = new RequestRunnable();
            Thread thread = new Thread(requestRunnable.run);
            thread.Start();
        }

        //for test purpose only
        public void sendTestRequest()
        {
            // The full URL is set directly and queued through sendRequest, bypassing
            // SendRequestAsync. The request therefore carries no signature, no identity fields and
            // no default error handler.
            RequestObject requestObject = new RequestObject();
            requestObject.requestString =
                "http://echo.jsontest.com/key/value/otherkey/othervalue";
            sendRequest(requestObject);
        }

        #region REQUEST ACTIONS

        /// <summary>
        /// Queues an already composed RequestObject as it is; unlike SendRequestAsync, it adds
        /// nothing to the URL and attaches no handler.
        /// </summary>
        private void sendRequest(RequestObject requestObject)
        {
            requestRunnable.addRequest(requestObject);
        }

        /// <summary>
        /// Sends cage_index as the POST body. This parameter string has no leading ampersand,
        /// unlike those built by the other action methods.
        /// </summary>
        public void addCage(int cageId, RequestObject requestObject)
        {
            requestObject.command = ADD_CAGE;
            requestObject.requestMethod = "POST";
            SendRequestAsync(requestObject, "cage_index=" + cageId);
        }
	    
	 	/// <summary>
	 	/// Fetches the user's profile without setting requestMethod, so for a fresh object this is
	 	/// a GET and every parameter goes into the query string. size must hold at least two
	 	/// entries: size[1] is sent as width and size[0] as height.
	 	/// </summary>
	 	public void getUserInfo(string userId,String belvorixId, String updateBelvorixId, int coins,int feather, long exp, int[] size, String referrerId, String lang, bool updateUserId, RequestObject requestObject)
 	    {
 	        // The belvorix id becomes the identity first. A non-null userId argument replaces it
 	        // below, and whichever value remains is what SendRequestAsync signs and sends as
 	        // user_id.
 	        this.userId = belvorixId;
			String deviceId = util.Util.getDeviceId();
			// Sent as dst=1 or dst=0, depending on whether local time is currently in daylight
			// saving time.
			var isDaylightSavingTime = TimeZone.CurrentTimeZone.IsDaylightSavingTime(DateTime.Now) ? 1 : 0;

	        StringBuilder sb = new StringBuilder();
                // timezone is the TimeSpan's default text: an offset of three hours east gives
                // 03:00:00, five hours west gives -05:00:00.
                sb.Append("&")
				    .Append("money").Append("=").Append(coins.ToString()).Append("&")
	                .Append("exp").Append("=").Append(exp.ToString()).Append("&")
					.Append("feather").Append("=").Append(feather.ToString()).Append("&")
	                .Append("width").Append("=").Append(size[1].ToString()).Append("&")
	                .Append("height").Append("=").Append(size[0].ToString()).Append("&")
					.Append("lang").Append("=").Append(lang).Append("&")
					.Append("timezone").Append("=").Append(TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now)).Append("&")
					.Append("dst").Append("=").Append(isDaylightSavingTime).Append("&")
					.Append("devref").Append("=").Append(deviceId);
				// referrer is added only when the id is neither null nor empty.
				if(referrerId != null && !referrerId.Equals(string.Empty))
				{
					sb.Append("&").Append("referrer").Append("=").Append(referrerId);
				}
				
	        // A non-null userId takes precedence and belvorix_id is then left out. The literal
	        // string "null" counts as missing for the belvorix fields but not for userId.
	        if(userId != null)
	        {
		        this.userId = userId;
	        }
	      	else if(belvorixId != null && !belvorixId.Equals("null"))
	        {
		        sb.Append("&")
		          .Append("belvorix_id").Append("=").Append(belvorixId);
	        }

	        // update_belvorix_id is skipped for null or for the literal "null", the same test as
	        // belvorix_id above.
	        if (updateBelvorixId != null && !updateBelvorixId.Equals("null"))
		        sb.Append("&")
		            .Append("update_belvorix_id").Append("=").Append(updateBelvorixId);
	        
	        if (updateUserId)
		        sb.Append("&")
			        .Append("update_user_id").Append("=").Append("1");

            // Until the preferences record that unlocked goods have been synced, each profile
            // request asks the server to include them.
            if (!PreferenceManager.getInstance().isUnlockedGoodSynched()) {
                sb.Append("&")
                    .Append("get_unlocked_goods").Append("=").Append("1");
            }

            // Same pattern for roulette goods: requested on each profile fetch until
            // PreferenceManager reports them synced.
            if (!PreferenceManager.getInstance().isRouletteGoodsSynched()) {
                sb.Append("&")
                    .Append("get_roulette_goods").Append("=").Append("1");
            }

	        // The object's current method decides where the parameters go: GET for a fresh object,
	        // so they are appended to the URL.
	        requestObject.command = GET_USER_INFO;
	        SendRequestAsync(requestObject, sb.ToString());
		}
	    
	    /// <summary>
	    /// Requests animation resources for a size and quality. The command sent is
	    /// GET_RESOURCES_SPINE, not GET_RESOURCES.
	    /// </summary>
	    public void getResources(string size, string animQuality, RequestObject requestObject)
        {
	        StringBuilder sb = new StringBuilder()
				.Append("&")
	            .Append("anim_quality").Append("=").Append(animQuality).Append("&")
	            .Append("size").Append("=").Append(size);
	        
	        requestObject.command = GET_RESOURCES_SPINE;
	        SendRequestAsync(requestObject, sb.ToString());
        }

       public void getShopItems(RequestObject requestObject)
        {
            requestObject.command = GET_SHOP_ITEMS;
            SendRequestAsync(requestObject);
        }
		
	   /// <summary>
	   /// inventory is sent as 1 when isFromInventory is true and as 0 otherwise; the default is 0.
	   /// </summary>
	   public void SellBird(string userBirdId, RequestObject requestObject, bool isFromInventory = false)
	    {
           StringBuilder sb = new StringBuilder()
                .Append("&")
               .Append("user_parrot_id").Append("=").Append(userBirdId).Append("&")
               .Append("inventory").Append("=").Append((isFromInventory ? "1": "0"));
	        
	        requestObject.command = SELL_BIRD;
		    requestObject.requestMethod = "POST";
	        SendRequestAsync(requestObject, sb.ToString());
	    }

        public void GetCrossBreededPets(RequestObject requestObject)
        {
            requestObject.command = CROSS_BREEDED_PETS;
            SendRequestAsync(requestObject);
        }

		/// <summary>
		/// Reports a store purchase as a POST. api_key carries UtilConstants.CONFIG_VERSION.
		/// purchaseData and purchaseSignature must be non-null because Equals is called on them.
		/// Each is URL-encoded and added only when non-empty, while the ids and sku are sent
		/// unencoded.
		/// </summary>
		public void GoogleCheckoutCallback(string txnId, string goodType, string goodSku, long purchaseTime, string purchaseData, string purchaseSignature, RequestObject requestObject)
		{
			StringBuilder sb = new StringBuilder()
				.Append("&")
				.Append("txnid").Append("=").Append(txnId).Append("&")
				.Append("good_type").Append("=").Append(goodType).Append("&")
				.Append("good_sku").Append("=").Append(goodSku).Append("&")
				.Append("purchase_time").Append("=").Append((purchaseTime ).ToString());
            sb.Append("&").Append("api_key").Append("=").Append(UtilConstants.CONFIG_VERSION);
            if(!purchaseData.Equals(string.Empty))
			{
				sb.Append("&").Append("purchase_data").Append("=").Append(Util.UrlEncode(purchaseData));
			}
			
			if(!purchaseSignature.Equals(string.Empty))
			{
				sb.Append("&").Append("purchase_signature").Append("=").Append(Util.UrlEncode(purchaseSignature));
			}
            // Writes the complete parameter string, including purchase data and signature, to the
            // debug log.
            Logger.GetInstance().DebugLog("payment request = " + sb.ToString());
			requestObject.command = PURCHASE_CHECKOUT_CALLBACK;
			requestObject.requestMethod = "POST";
			SendRequestAsync(requestObject, sb.ToString());
		}

        /// <summary>
        /// Same shape as the checkout callback, with market set to UtilConstants.CONFIG_VERSION;
        /// only these three ids are sent, unencoded.
        /// </summary>
        public void OfferPurchase(string txnId, string offerId, string sku, RequestObject requestObject)
        {
            StringBuilder sb = new StringBuilder()
                .Append("&")
                .Append("transaction_id").Append("=").Append(txnId).Append("&")
                .Append("offer_id").Append("=").Append(offerId).Append("&")
                .Append("sku").Append("=").Append(sku);
            sb.Append("&").Append("market").Append("=").Append(UtilConstants.CONFIG_VERSION);
            Logger.GetInstance().DebugLog("payment request = " + sb.ToString());
            requestObject.command = OFFER_PURCHASE;
            requestObject.requestMethod = "POST";
            SendRequestAsync(requestObject, sb.ToString());
        }

	   /// <summary>
	   /// The userId argument goes out as user_id in the POST body, separate from the manager's own
	   /// userId, which SendRequestAsync puts in the URL. Of all the values, only name is
	   /// URL-encoded.
	   /// </summary>
	   public void BuyBirdAsync(string userId, string birdId, string name, int gender, int age, int behaviour, string size, string animQuality, int inventory, int isFree, string breedingCageId, RequestObject requestObject)
	    {
           
           // Maps the age constant to a stage word. An age matching none of the three leaves
           // stageStr null; appending a null string adds nothing, so the request then carries an
           // empty stage=.
           string stageStr = null;
           if (age == data.BirdData.adult)
               stageStr = "adult";
           else if (age == data.BirdData.egg)
               stageStr = "egg";
           else if (age == data.BirdData.teenage)
               stageStr = "teenage";



	        StringBuilder sb = new StringBuilder()
                .Append("&")
                .Append("user_id").Append("=").Append(userId).Append("&")
                .Append("parrot_id").Append("=").Append(birdId).Append("&")
                .Append("name").Append("=").Append(Util.UrlEncode(name)).Append("&")
                .Append("gender").Append("=").Append(gender.ToString()).Append("&")
                .Append("stage").Append("=").Append(stageStr).Append("&")
                .Append("behaviour").Append("=").Append(behaviour).Append("&")
                .Append("size").Append("=").Append(size).Append("&")
                .Append("anim_quality").Append("=").Append(animQuality).Append("&")
                .Append("inventory").Append("=").Append(inventory).Append("&")
                .Append("free").Append("=").Append(isFree).Append("&")
                .Append("breeding_cage_id").Append("=").Append(breedingCageId);
	        
	        requestObject.command = BUY_BIRD;
            requestObject.requestMethod = "POST";
	        SendRequestAsync(requestObject, sb.ToString());
	    }
		
		/// <summary>
		/// free is sent as 1 or 0; position, inventory and size are passed through as given.
		/// </summary>
		public void BuyItem(string itemId, string position, bool isFree, string size, int inventory, RequestObject requestObject)
	    {
	        StringBuilder sb = new StringBuilder()
	            .Append("&")
	            .Append("item_id").Append("=").Append(itemId).Append("&")
	            .Append("position").Append("=").Append(position).Append("&")
				.Append("free").Append("=").Append((isFree ? "1" : "0")).Append("&")
                .Append("inventory").Append("=").Append(inventory).Append("&")
                .Append("size").Append("=").Append(size);
	        
	        requestObject.command = BUY_ITEM; 
	        requestObject.requestMethod = "POST";
	        SendRequestAsync(requestObject, sb.ToString());
	    }
		
		/// <summary>
		/// current_theme_id tells the server which theme is being replaced; free is sent as 1 or 0.
		/// </summary>
		public void BuyTheme(string itemId, string curThemeId, string size, bool isFree, RequestObject requestObject)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("&")
				.Append("current_theme_id").Append("=").Append(curThemeId).Append("&")
				.Append("item_id").Append("=").Append(itemId).Append("&")
				.Append("size").Append("=").Append(size).Append("&")
				.Append("free=").Append(isFree ? "1" : "0");
			
			requestObject.command = BUY_THEME; 
			requestObject.requestMethod = "POST";
			SendRequestAsync(requestObject, sb.ToString());
		}
		
        /// <summary>
        /// POST whose only parameter is user_offer_id.
        /// </summary>
        public void SetOfferEndDate(string userOfferId, RequestObject requestObject)
	    {
	        
	        StringBuilder sb = new StringBuilder()
				.Append("&").Append("user_offer_id").Append("=").Append(userOfferId);
	       
	        requestObject.command = SET_OFFER_END_DATE;
            requestObject.requestMethod = "POST";
		
	        SendRequestAsync(requestObject, sb.ToString());
	    }

        /// <summary>
        /// Sends the good's id and type as given, with no encoding.
        /// </summary>
        public void UnlockGood(string goodId, string goodType, RequestObject requestObject)
        {
            StringBuilder sb = new StringBuilder()
                .Append("&")
                .Append("good_id").Append("=").Append(goodId).Append("&")
                .Append("good_type").Append("=").Append(goodType);

            requestObject.command = UNLOCK_GOOD;
            requestObject.requestMethod = "POST";

            SendRequestAsync(requestObject, sb.ToString());
        }
		
		/// <summary>
		/// Activates an owned theme by id through a POST.
		/// </summary>
		public void SetTheme(string itemId, RequestObject requestObject)
	    {
	        StringBuilder sb = new StringBuilder();
	        sb.Append("&")
                .Append("theme_id").Append("=").Append(itemId);
	        
	        requestObject.command = SET_THEME;

	        requestObject.requestMethod = "POST";
	        
	        SendRequestAsync(requestObject, sb.ToString());
	    }
		
		/// <summary>
		/// The new name is sent unencoded, unlike in BuyBirdAsync, which URL-encodes it.
		/// </summary>
		public void SetBirdName(string userBirdId, string birdName, RequestObject requestObject)
	    {
	        
	        StringBuilder sb = new StringBuilder()
	            .Append("&")
	            .Append("user_parrot_id").Append("=").Append(userBirdId).Append("&")
	            .Append("name").Append("=").Append(birdName);
	        
	        requestObject.command = SET_BIRD_NAME;
	        requestObject.requestMethod = "POST";
	        SendRequestAsync(requestObject, sb.ToString());
	    }
		/// <summary>
		/// The body is just &amp;user_item_id= followed by the id.
		/// </summary>
		public void ClaimPearl(string userItemId, RequestObject requestObject)
		{
			requestObject.command = CLAIM_PEARL;
			requestObject.requestMethod = "POST";
			SendRequestAsync( requestObject, "&user_item_id=" + userItemId);
		}

        /// <summary>
        /// Same body as ChangeParrotCage; only the command differs, so the server handles the
        /// basket claim and the move in one call.
        /// </summary>
        public void ClaimBasketAndChangeParrotCage(string user_parrot_id, string user_cage_id, RequestObject requestObject)
        {
            StringBuilder sb = new StringBuilder()
				.Append("&")
                .Append("user_cage_id").Append("=").Append(user_cage_id).Append("&")
                .Append("user_parrot_id").Append("=").Append(user_parrot_id);
            requestObject.command = CLAIM_BASKET_AND_CHANGE_PARROT_CAGE;
            requestObject.requestMethod = "POST";
            SendRequestAsync(requestObject, sb.ToString());
        }

        public void ChangeParrotCage(string user_parrot_id, string user_cage_id, RequestObject requestObject)
        {
            StringBuilder sb = new StringBuilder()
				.Append("&")
                .Append("user_cage_id").Append("=").Append(user_cage_id).Append("&")
                .Append("user_parrot_id").Append("=").Append(user_parrot_id);
            requestObject.command = CHANGE_PARROT_CAGE;
			requestObject.requestMethod = "POST";
            SendRequestAsync(requestObject, sb.ToString());
        }

		/// <summary>
		/// Sends the whole list as one JSON array under user_parrots; the JSON is not URL-encoded.
		/// </summary>
		public void ChangeParrotMultipleCage(IList userPets, RequestObject requestObject)
		{
			StringBuilder sb = new StringBuilder()
				.Append("&").Append("user_parrots").Append("=").Append(Json.Serialize(userPets));
			requestObject.command = CHANGE_MULTIPLE_PARROT_CAGE;
			requestObject.requestMethod = "POST";
			SendRequestAsync(requestObject, sb.ToString());
		}

        /// <summary>
        /// Moves an item to another cage; both ids are sent as given.
        /// </summary>
        public void ChangeItemCage(string user_item_id, string user_cage_id, RequestObject requestObject)
        {
            StringBuilder sb = new StringBuilder()
				.Append("&")
                .Append("user_cage_id").Append("=").Append(user_cage_id).Append("&")
                .Append("user_item_id").Append("=").Append(user_item_id);
            requestObject.command = CHANGE_ITEM_CAGE;
            requestObject.requestMethod = "POST";
            SendRequestAsync(requestObject, sb.ToString());
        }
		
		/// <summary>
		/// The cage name is sent unencoded.
		/// </summary>
		public void SetCageName(string user_cage_id, string cageName, RequestObject requestObject)
		{
			
			StringBuilder sb = new StringBuilder()
				.Append("&")
				.Append("name").Append("=").Append(cageName).Append("&")
				.Append("user_cage_id").Append("=").Append(user_cage_id);
			
			requestObject.command = SET_CAGE_NAME;
			requestObject.requestMethod = "POST";
			SendRequestAsync(requestObject, sb.ToString());
		}
        /// <summary>
        /// The new name is concatenated without encoding.
        /// </summary>
        public void RenameUser(string updateName, RequestObject requestObject)
        {
            requestObject.command = RENAME_USER;
            requestObject.requestMethod = "POST";
            SendRequestAsync(requestObject, "&update_name=" + updateName);
        }

        /// <summary>
        /// GET with no extra parameters, so only the shared identity fields, the signature and the
        /// version fields are sent.
        /// </summary>
        public void GetRandomUsers(RequestObject requestObject)
        {
            requestObject.command = GET_RANDOM_USERS;
            SendRequestAsync(requestObject);
        }

        /// <summary>
        /// The search text is added to the POST body as given, with no encoding.
        /// </summary>
        public void SearchNeighborByName(string name, RequestObject requestObject)
        {
            requestObject.command = SEARCH_NEIGHBOR_BY_NAME;
            requestObject.requestMethod = "POST";
            SendRequestAsync(requestObject, "&search_text=" + name);
        }

        /// <summary>
        /// POST with the neighbour's id as the only parameter.
        /// </summary>
        public void AddNeighbor(string neighborId, RequestObject requestObject)
        {
            requestObject.command = ADD_NEIGHBOR;
            requestObject.requestMethod = "POST";
            SendRequestAsync(requestObject, "&neighbor_id=" + neighborId);
        }

        public void RemoveNeighbor(string neighborId, RequestObject requestObject)
        {
            requestObject.command = REMOVE_NEIGHBOR;
            requestObject.requestMethod = "POST";
            SendRequestAsync(requestObject, "&neighbor_id=" + neighborId);
        }

        /// <summary>
        /// The friendID argument is sent as requested_friend_id.
        /// </summary>
        public void SendFriendRequest(string friendID, RequestObject requestObject)
        {
            requestObject.command = SEND_FRINED_REQUEST;
            requestObject.requestMethod = "POST";
            SendRequestAsync(requestObject, "&requested_friend_id=" + friendID);
        }

        /// <summary>
        /// Sends both the friend's id and the id of the request being accepted.
        /// </summary>
        public void AcceptFriendRequest(string friendID, string requestId, RequestObject requestObject)
        {
            requestObject.command = ACCEPT_FRINED_REQUEST;
            requestObject.requestMethod = "POST";
            SendRequestAsync(requestObject, "&friend_id=" + friendID + "&friend_request_id=" + requestId);
        }

        /// <summary>
        /// The friendID argument is sent as friend_request_id.
        /// </summary>
        public void RemoveFriendRequest(string friendID, RequestObject requestObject)
        {
            requestObject.command = REMOVE_FRINED_REQUEST;
            requestObject.requestMethod = "POST";
            SendRequestAsync(requestObject, "&friend_request_id=" + friendID);
        }
        
        /// <summary>
        /// Same pattern as SellBird: inventory is 1 when isFromInventory is true, otherwise 0.
        /// </summary>
        public void SellItem(string userItemId, RequestObject requestObject, bool isFromInventory = false)
        {
           StringBuilder sb = new StringBuilder()
                .Append("&")
               .Append("user_item_id").Append("=").Append(userItemId).Append("&")
               .Append("inventory").Append("=").Append((isFromInventory ? "1": "0"));
            
            requestObject.command = SELL_ITEM;
            requestObject.requestMethod = "POST";
            SendRequestAsync(requestObject, sb.ToString());
        }

	    /// <summary>
	    /// instant_claim_feather is sent as given, zero included.
	    /// </summary>
	    public void OpenGift(string giftId, int instantClaimFeather, RequestObject requestObject)
	    {
	        StringBuilder sb = new StringBuilder();
	        sb.Append("&").Append("gift_id").Append("=").Append(giftId).Append("&")
	            .Append("instant_claim_feather").Append("=").Append(instantClaimFeather);
	     
	        requestObject.command = OPEN_GIFT;
	        requestObject.requestMethod = "POST";
	        SendRequestAsync(requestObject, sb.ToString());
	    } 

        /// <summary>
        /// elixirIds and counts are each sent as a single raw string; any list format inside them
        /// is up to the caller.
        /// </summary>
        public void UpdateUserElixir(string elixirIds, string counts, RequestObject requestObject)
	    {
            StringBuilder sb = new StringBuilder();
            sb.Append("&").Append("elixir_id").Append("=").Append(elixirIds).Append("&")
                .Append("count").Append("=").Append(counts);
            
            requestObject.command = UPDATE_USER_ELIXIR;
            requestObject.requestMethod = "POST";
            SendRequestAsync(requestObject, sb.ToString());
	    }

        /// <summary>
        /// requestMethod is not set here, so for a fresh object bird_id and specie go into the URL.
        /// </summary>
        public void getBirdResources(string id, string specie, RequestObject requestObject)
        {
            requestObject.command = GET_BIRD_RESOURCESS;
            
            StringBuilder sb = new StringBuilder()
                .Append("&").Append("bird_id").Append("=").Append(id).Append("&")
                .Append("specie").Append("=").Append(specie);
            
            SendRequestAsync(requestObject, sb.ToString());
        }

        /// <summary>
        /// claim_early=1 is added only when the argument is exactly 1; any other value leaves it
        /// out. The method is not set here, so the object's current method applies.
        /// </summary>
        public void SellGift(string birdId, int claim_early, RequestObject request)
        {
            StringBuilder sb = new StringBuilder();
            if (claim_early == 1)
            {
                sb.Append("&").Append("claim_early").Append("=").Append(1 + "");
            }
            sb.Append("&").Append("gift_id").Append("=").Append(birdId);
            request.command = SELL_GIFT;
            SendRequestAsync(request, sb.ToString());
        }

        /// <summary>
        /// Builds the reward JSON array by hand: each reward's asJson is serialized and the results
        /// are joined with commas. Two rewards give [{...},{...}]; an empty list gives []. The
        /// array is sent unencoded as reward.
        /// </summary>
        public void AddGiftForFriend(string receiverId, List<RewardData> rewardsList, RequestObject requestObject)
		{
			StringBuilder sb = new StringBuilder();
            sb.Append("[");

		    for (int i = 0; i < rewardsList.Count; i++)
		    {
                sb.Append(Json.Serialize(rewardsList[i].asJson));
                if (i < rewardsList.Count - 1)
                {
                    sb.Append(",");
                }
            }
		    sb.Append("]");
		    
		    StringBuilder sb1 = new StringBuilder()
				.Append("&")
				.Append("receiver_id").Append("=").Append(receiverId).Append("&")
		        .Append("reward").Append("=").Append(sb.ToString());

				
			requestObject.command = ADD_GIFT_FOR_FRIEND;
			requestObject.requestMethod = "POST"; 
			SendRequestAsync(requestObject, sb1.ToString());
		}
		
	    /// <summary>
	    /// Checks whether this device is new. userId is forced to "-1" first, so this request and
	    /// every later one send user_id=-1 and are signed with "-1" until another call sets a real
	    /// id.
	    /// </summary>
	    public void checkForNewUser(RequestObject requestObject)
	    {
			string deviceId = util.Util.getDeviceId();
		    userId = "-1";
		    StringBuilder sb = new StringBuilder()
				.Append("&")
		        .Append("jexp").Append("=").Append(deviceId).Append("&")
		        .Append("&belvorix_id").Append("=").Append("-1");
		    requestObject.command = CHECK_NEW_USER;
		    SendRequestAsync(requestObject, sb.ToString());
	    }

        /// <summary>
        /// Same identity reset as checkForNewUser, with the Google connect id in place of the
        /// device id.
        /// </summary>
        public void checkForGoogleConnectedAccount(string googleConnectId, RequestObject requestObject)
        {
            userId = "-1";
            StringBuilder sb = new StringBuilder()
                .Append("&")
                .Append("google_connect_id").Append("=").Append(googleConnectId).Append("&")
                .Append("&belvorix_id").Append("=").Append("-1");
            requestObject.command = CHECK_GOOGLE_CONNECT;
            SendRequestAsync(requestObject, sb.ToString());
        }
		
		/// <summary>
		/// mother_id comes from femaleParrotId and father_id from maleParrotId. Any exception while
		/// building or queuing is logged and swallowed, so no handler on the object runs for that
		/// failure.
		/// </summary>
		public void BreedBirds(string maleParrotId, string femaleParrotId, string name, string gender, int breedType, RequestObject requestObject)
		{
			try
			{
				StringBuilder sb = new StringBuilder()
					.Append("&")
					.Append("mother_id").Append("=").Append(femaleParrotId).Append("&")
					.Append("father_id").Append("=").Append(maleParrotId).Append("&")
					.Append("name").Append("=").Append(name).Append("&")
					.Append("gender").Append("=").Append(gender).Append("&")
					.Append("breed_type").Append("=").Append(breedType.ToString());

				requestObject.command = BREED;
				requestObject.requestMethod = "POST";
				SendRequestAsync(requestObject, sb.ToString());
			}
			catch(Exception e)
			{
				Debug.LogException(e);
			}
		}

        /// <summary>
        /// No method is set, so for a fresh object the numeric id is sent in the URL as parrot_id.
        /// </summary>
        public void unlockBird(int birdID, RequestObject requestObject)
        {
            StringBuilder sb = new StringBuilder()
                .Append("&")
                .Append("parrot_id").Append("=").Append(birdID);
				
			requestObject.command = UNLOCK_SHOP_PET;
			SendRequestAsync(requestObject, sb.ToString());
        }
		
	    /// <summary>
	    /// Reads the level from DataManager, so userData must be loaded; a null userData throws
	    /// here, outside any try block.
	    /// </summary>
	    public void getQuests(RequestObject requestObject)
	    {
	       StringBuilder sb = new StringBuilder()
				.Append("&")
	          .Append("user_level").Append("=").Append(DataManager.GetInstanse().userData.level);
           requestObject.command = GET_USER_QUESTS;
            
            SendRequestAsync(requestObject, sb.ToString());
	    }
		
		/// <summary>
		/// success_percent is sent as the caller computed it; the quest id and type are passed
		/// through as given.
		/// </summary>
		public void StartQuest(int questID, int successProcent, string userParrotID, string questType, RequestObject requestObject)
		{
			 StringBuilder sb = new StringBuilder()
				.Append("&")
				.Append("user_quest_id").Append("=").Append(questID).Append("&")
			 	.Append("quest_type").Append("=").Append(questType).Append("&")
			 	.Append("user_parrot_id").Append("=").Append(userParrotID).Append("&")
				.Append("success_percent").Append("=").Append(successProcent);
			 requestObject.command = START_USER_QUEST;
			 
			 SendRequestAsync(requestObject, sb.ToString());
		}

        /// <summary>
        /// status is added after the id and type and sent as given.
        /// </summary>
        public void CompleteQuest(int questID, string questType, string status, RequestObject requestObject)
        {
            StringBuilder sb = new StringBuilder()
               .Append("&")
                .Append("user_quest_id").Append("=").Append(questID).Append("&")
               .Append("quest_type").Append("=").Append(questType);

            sb.Append("&").Append("status").Append("=").Append(status);
            
            requestObject.command = COMPLETE_USER_QUEST;
            SendRequestAsync(requestObject, sb.ToString());
        }

		/// <summary>
		/// cross_type_breed_number is added only when positive and got_shephard_from_cross_breed
		/// only when true. Zero or false therefore leaves the field out rather than sending 0.
		/// Exceptions are logged and swallowed.
		/// </summary>
		public void ClaimBreed(string maleParrotId, string femaleParrotId, int crossTypeBreedNumber, bool gotShephardFromCrossBreed, string nestUserItemId, RequestObject requestObject) 
		{
			try
			{
                StringBuilder sb = new StringBuilder()
                    .Append("&")
                    .Append("mother_id").Append("=").Append(femaleParrotId).Append("&")
                    .Append("father_id").Append("=").Append(maleParrotId).Append("&")
                    .Append("nest_user_item_id").Append("=").Append(nestUserItemId);
                if (crossTypeBreedNumber > 0)
                {
                    sb.Append("&").Append("cross_type_breed_number").Append("=").Append(crossTypeBreedNumber);
                }
                if (gotShephardFromCrossBreed)
                {
                    sb.Append("&").Append("got_shephard_from_cross_breed").Append("=").Append("1");
                }

				requestObject.command = CLAIM_BREED;
				requestObject.requestMethod = "POST";
				SendRequestAsync(requestObject,  sb.ToString());
			}
			catch(Exception e)
			{
				Debug.LogException(e);
			}
		}
        /// <summary>
        /// This user_id is taken from DataManager's userData, not from the manager's userId field.
        /// The method is not set here, so for a fresh object it goes into the URL after the shared
        /// fields.
        /// </summary>
        public void AddHelpedFriend(string friendID, RequestObject requestObject)
        {
            StringBuilder sb = new StringBuilder()
                .Append("&")
                .Append("user_id").Append("=").Append(DataManager.GetInstanse().userData.id).Append("&")
                .Append("friend_id").Append("=").Append(friendID);
            requestObject.command = ADD_HELPED_FRIEND;
            SendRequestAsync(requestObject, sb.ToString());
        }

        /// <summary>
        /// POST whose only parameter is contract_id.
        /// </summary>
        public void AddFoodContract(string contractId, RequestObject requestObject)
        {
            StringBuilder sb = new StringBuilder()
                .Append("&")
                .Append("contract_id").Append("=").Append(contractId);
            requestObject.command = ADD_FOOD_CONTRACT;
            requestObject.requestMethod = "POST";
            SendRequestAsync(requestObject, sb.ToString());
        }

        /// <summary>
        /// The empty string still counts as parameters: as a POST it becomes an empty body, so the
        /// worker opens a request stream and writes zero bytes instead of going straight to the
        /// response.
        /// </summary>
        public void ClaimDailyReward( RequestObject requestObject)
        {
            StringBuilder sb = new StringBuilder();
            requestObject.command = CLAIM_DAILY_REWARD;
            requestObject.requestMethod = "POST";
            SendRequestAsync(requestObject, sb.ToString());
        }

        /// <summary>
        /// action, next_contract_id and user_food_contract_id are all sent as given.
        /// </summary>
        public void UpdateFoodContract(string userFoodContractId, string action, string nextContractId, 
            RequestObject requestObject)
        {
            StringBuilder sb = new StringBuilder()
                .Append("&")
                .Append("action").Append("=").Append(action).Append("&")
                .Append("next_contract_id").Append("=").Append(nextContractId).Append("&")
                .Append("user_food_contract_id").Append("=").Append(userFoodContractId);
            requestObject.command = UPDATE_FOOD_CONTRACT;
            requestObject.requestMethod = "POST";
            SendRequestAsync(requestObject, sb.ToString());
        }
		
        /// <summary>
        /// Sends contract_id under the upgrade_cage command.
        /// </summary>
        public void UpgradeCage(string contractId, RequestObject requestObject)
        {
            StringBuilder sb = new StringBuilder()
                .Append("&")
                .Append("contract_id").Append("=").Append(contractId);
            requestObject.command = UPGRADE_CAGE;
            requestObject.requestMethod = "POST";
            SendRequestAsync(requestObject, sb.ToString());
        }

		/// <summary>
		/// The argument is sent as egg_id; exceptions while building or queuing are logged and
		/// swallowed.
		/// </summary>
		public void ClaimBusket(string parrodId,RequestObject requestObject)
		{
			try
			{
				StringBuilder sb = new StringBuilder()
					.Append("&")
					.Append("egg_id").Append("=").Append(parrodId);
				requestObject.command = CLAIM_BUSKET;
				requestObject.requestMethod = "POST";
				SendRequestAsync(requestObject, sb.ToString());
			}
			catch(Exception e)
			{
				Debug.LogException(e);
			}			
		}

        /// <summary>
        /// Only the picture URL is URL-encoded; the id, name and email are sent as given.
        /// </summary>
        public void ConnectToFb(string fbId, string fbName, string fbEmail, string fbUrl, RequestObject requestObject)
        {
            StringBuilder sb = new StringBuilder()
                .Append("&")
                .Append("fbId").Append("=").Append(fbId).Append("&")
                .Append("fbName").Append("=").Append(fbName).Append("&")
                .Append("email").Append("=").Append(fbEmail).Append("&")
				.Append("pic_url").Append("=").Append(Util.UrlEncode(fbUrl));
            
            requestObject.command = CONNECT_FB;
            requestObject.requestMethod = "POST";
            SendRequestAsync(requestObject, sb.ToString());
        }

        /// <summary>
        /// Sends an id together with connect_param, both unencoded, as a POST.
        /// </summary>
        public void UpdateGooglePlusOrFbMap(string googlePlusOrFbId, string connectParam, RequestObject requestObject)
        {
            StringBuilder sb = new StringBuilder()
                .Append("&")
                .Append("google_plus_or_fb_id").Append("=").Append(googlePlusOrFbId).Append("&")
                .Append("connect_param").Append("=").Append(connectParam);

            requestObject.command = UPDATE_GOOGLE_PLUS_OR_FB_MAP;
            requestObject.requestMethod = "POST";
            SendRequestAsync(requestObject, sb.ToString());
        }
        
	    /// <summary>
	    /// All positions travel as one URL-encoded JSON string under json.
	    /// </summary>
	    public void setItmesPosition(string itemsJsonStr, RequestObject requestObject)
	    {
	        requestObject.command = SET_ITEMS_POSITION;
            requestObject.requestMethod = "POST";
            SendRequestAsync(requestObject, "&json=" + Util.UrlEncode(itemsJsonStr));
	    }
	    
		/// <summary>
		/// Pushes accumulated cage changes. Each counter is sent only when non-zero, and each list
		/// only when non-null and non-empty, as JSON that is then URL-encoded. For example, money
		/// 50 with everything else zero or empty gives the body &amp;sending_money=50; all-zero
		/// input gives an empty body.
		/// </summary>
		public void syncCage(int cageLevel,int food, int bone, int instantGrowFeather, int breedSpeedUpFeather, int eggHatchFeather, int rouletteSpin, int money, long exp, int feather, IList items, IList birds, IList tokens, IList cards, IList expiredGifts, IList claimedJsonArray, RequestObject requestObject)
	    {
	        // GameScene.instance must exist, because its grow counter is reset after the request
	        // is queued.
	        GameScene gameScene = GameScene.instance;

	        StringBuilder sb = new StringBuilder();
	        
	        if (money != 0)
	        {
	            sb.Append("&").Append("sending_money").Append("=").Append(money);
	        }
	        
	        if (exp != 0)
	        {
	            sb.Append("&").Append("sending_exp").Append("=").Append(exp);
	        }

            if (feather != 0)
            {
                sb.Append("&").Append("sending_feather").Append("=").Append(feather);
            }

		    if(food != 0)
		    {
			    sb.Append("&").Append("sending_food").Append("=").Append(food);
		    }

            if (bone != 0)
            {
                sb.Append("&").Append("sending_bone").Append("=").Append(bone);
            }
			
	        if (items != null && items.Count > 0)
	        {
	            sb.Append("&").Append("items").Append("=").Append(Util.UrlEncode(Json.Serialize(items)));
	        }
	        
	        if (birds != null && birds.Count > 0)
	        {
	            sb.Append("&").Append("parrots").Append("=").Append(Util.UrlEncode(Json.Serialize(birds)));
	        }
	        
	        if (tokens != null && tokens.Count > 0)
	        {
	            sb.Append("&").Append("tokens").Append("=").Append(Util.UrlEncode(Json.Serialize(tokens)));
	        }

            if (cards != null && cards.Count > 0)
            {
                sb.Append("&").Append("cards").Append("=").Append(Util.UrlEncode(Json.Serialize(cards)));
            }
			
            if (cageLevel != 0)
            {
                sb.Append("&").Append("cage_level").Append("=").Append(cageLevel);
            }

            if (expiredGifts != null && expiredGifts.Count > 0)
            {
                sb.Append("&").Append("expired_gifts").Append("=").Append(Util.UrlEncode(Json.Serialize(expiredGifts)));
            }

            if (rouletteSpin != 0)
            {
                sb.Append("&").Append("rouletteSpin").Append("=").Append(rouletteSpin);
            }

            if (instantGrowFeather != 0)
            {
                sb.Append("&").Append("instantGrow").Append("=").Append(instantGrowFeather);
            }
            if (breedSpeedUpFeather != 0)
            {
                sb.Append("&").Append("breedSpeedUp").Append("=").Append(breedSpeedUpFeather);
            }
            if (eggHatchFeather != 0)
            {
                sb.Append("&").Append("eggHatch").Append("=").Append(eggHatchFeather);
            }

            if (claimedJsonArray != null && claimedJsonArray.Count > 0)
            {
                sb.Append("&").Append("claimed_goals").Append("=").Append(Util.UrlEncode(Json.Serialize(claimedJsonArray)));
            }

			// A pending userCageId is copied into syncUserCageId before SendRequestAsync runs, so
			// this request's URL already includes sync_user_cage_id, and so does every later
			// request. The one-shot field is then cleared.
			if(userCageId != null)
			{
				syncUserCageId = userCageId;
				sb.Append("&").Append("user_cage_id").Append("=").Append(userCageId);
				userCageId = null;
			}
			
			requestObject.command = SYNC_CAGE;
			requestObject.requestMethod = "POST";
	        SendRequestAsync(requestObject, sb.ToString());
		    // The counter is cleared as soon as the request is queued, before any response
		    // arrives, so it is not restored if the sync fails.
		    gameScene.instantGrowCount = 0;
        }
        
		/// <summary>
		/// The whole sync payload goes out as one URL-encoded JSON string under sync.
		/// </summary>
		public void sync(string requestJsonStr, RequestObject requestObject)
	    {
			requestObject.command = SYNC;
			requestObject.requestMethod = "POST";
            SendRequestAsync(requestObject, "&sync=" + Util.UrlEncode(requestJsonStr));
		}
        
        public void getCageInfo(RequestObject requestObject)
        {
            requestObject.command = GET_CAGE_INFO;
            SendRequestAsync(requestObject);
        }
        
        /// <summary>
        /// The userCageId parameter shadows the property of the same name, so the one-shot field
        /// used by syncCage is left untouched. The method is not set, so for a fresh object the id
        /// goes into the URL.
        /// </summary>
        public void cleanCage(string userCageId, RequestObject requestObject)
        {
            requestObject.command = CLEAN_CAGE;
            
            SendRequestAsync(requestObject, "&user_cage_id=" + userCageId);
        }
	    /// <summary>
	    /// Sends the old and new first-cage ids as a POST.
	    /// </summary>
	    public void ChangeCagesOrder(int oldCageID, int newCageID, RequestObject requestObject)
	    {
           requestObject.command = REORDER_CAGES;
		   requestObject.requestMethod = "POST";
           StringBuilder sb = new StringBuilder()
				.Append("&")
               .Append("old_first_cage_id").Append("=").Append(oldCageID).Append("&")
               .Append("new_first_cage_id").Append("=").Append(newCageID);
           SendRequestAsync(requestObject, sb.ToString());
	    }
		
        public void getGoals(RequestObject requestObject)
        {
            requestObject.command = GET_GOALS;
            
            SendRequestAsync(requestObject);
        }

       public void GetTutorial(RequestObject requestObject)
       {
           requestObject.command = GET_TUTORIAL;
            SendRequestAsync(requestObject);
       }
		
        /// <summary>
        /// POST with card_id; exceptions while building or queuing are logged and swallowed.
        /// </summary>
        public void CompleteCardCollection(int cardId, RequestObject requestObject)
        {
            try
            {
                StringBuilder sb = new StringBuilder()
                    .Append("&")
                    .Append("card_id").Append("=").Append(cardId);
                requestObject.command = COMPLETE_CARD_COLLECTION;
                requestObject.requestMethod = "POST";
                SendRequestAsync(requestObject, sb.ToString());
            }
            catch(Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Sends both the user's chest instance id and the chest id; exceptions are logged and
        /// swallowed.
        /// </summary>
        public void OpenChest(int userChestId, int chestId, RequestObject requestObject) 
        {
            try
            {
                StringBuilder sb = new StringBuilder()
                    .Append("&")
                    .Append("user_chest_id").Append("=").Append(userChestId).Append("&")
                    .Append("chest_id").Append("=").Append(chestId);
                requestObject.command = OPEN_CHEST;
                requestObject.requestMethod = "POST";
                SendRequestAsync(requestObject, sb.ToString()); 
            }
            catch(Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// is_free and chest_count are sent as the integers given; exceptions are logged and
        /// swallowed.
        /// </summary>
        public void ClaimChest(int userChestClaimId, int chestId, int isFree, int chestCount, RequestObject requestObject)
        {
            try
            {
                StringBuilder sb = new StringBuilder()
                    .Append("&")
                    .Append("user_chest_claim_id").Append("=").Append(userChestClaimId).Append("&")
                    .Append("chest_id").Append("=").Append(chestId).Append("&")
                    .Append("chest_count").Append("=").Append(chestCount).Append("&")
                    .Append("is_free").Append("=").Append(isFree);
                requestObject.command = CLAIM_CHEST;
                requestObject.requestMethod = "POST";
                SendRequestAsync(requestObject, sb.ToString());
            }
            catch(Exception e)
            {
                Debug.LogException(e);
            }
        }

        public void GetChests(RequestObject requestObject)
        {
            requestObject.command = GET_CHESTS;
            SendRequestAsync(requestObject);
        }

        /// <summary>
        /// The id list is placed in the URL exactly as passed, with no encoding.
        /// </summary>
        public void GetFBFriendsInfo(string fbFriendsIds, RequestObject requestObject)
		{
			StringBuilder sb = new StringBuilder().Append("&").Append("fb_friends_ids").Append("=").Append(fbFriendsIds);

			requestObject.command = GET_FB_FRIENDS_INFO;
			SendRequestAsync(requestObject, sb.ToString());
		}
		
        public void GetAchievements(RequestObject requestObject)
        {
            requestObject.command = GET_ACHIEVEMENTS;
            SendRequestAsync(requestObject);
        }
		
	    /// <summary>
	    /// No method is set, so for a fresh object the id, display name and gender go into the URL
	    /// unencoded.
	    /// </summary>
	    public void ConnectGooglePlus(string googlePlusId, string displayName, int gender, RequestObject requestObject)
		{
			StringBuilder sb = new StringBuilder()
				.Append("&")
				.Append("google_plus_id").Append("=").Append(googlePlusId).Append("&")
				.Append("display_name").Append("=").Append(displayName).Append("&")
				.Append("gender").Append("=").Append(gender);
			
			requestObject.command = CONNECT_GOOGLE_PLUS;
			SendRequestAsync(requestObject, sb.ToString());
		}
		
		#endregion

        #region CLAN ACTIONS
	    /// <summary>
	    /// Fetches the clan list with no extra parameters.
	    /// </summary>
	    public void GetClandataAsync(RequestObject requestObject)
	    {
	        requestObject.command = GET_CLAN_DATA;
	        SendRequestAsync(requestObject);
	    }
	    
		/// <summary>
		/// The search text is appended to the URL without encoding.
		/// </summary>
		public void SearchClansByName(string name, RequestObject requestObject)
		{
			requestObject.command = SEARCH_CLANS_BY_NAME;
			SendRequestAsync(requestObject, "&search_text=" + name);
		}

        /// <summary>
        /// icon is built as flag- plus the symbol id, e.g. symbol 7 gives flag-7. owner_id comes
        /// from DataManager's current user, so userData must be loaded.
        /// </summary>
        public void AddClanData(string clanName, string clanSymbolId, string clanDescription, string clanTypeId, string requiredTrophies, RequestObject requestObject)
        {
            StringBuilder sb = new StringBuilder()
                .Append("&")
                .Append("name").Append("=").Append(clanName).Append("&")
				.Append("icon").Append("=").Append(("flag-" + clanSymbolId)).Append("&")
                .Append("description").Append("=").Append(clanDescription).Append("&")
                .Append("clan_type_id").Append("=").Append(clanTypeId).Append("&")
                .Append("required_rating").Append("=").Append(requiredTrophies).Append("&")
                .Append("owner_id").Append("=").Append(DataManager.GetInstanse().userData.id);
            requestObject.command = ADD_CLAN;
            requestObject.requestMethod = "POST";
            SendRequestAsync(requestObject, sb.ToString());
        }

	    /// <summary>
	    /// The exp value is sent under the name club_exp.
	    /// </summary>
	    public void AddClanExp(string clanId, string exp, RequestObject requestObject)
	    {
		    StringBuilder sb = new StringBuilder()
			    .Append("&")
			    .Append("clan_id").Append("=").Append(clanId).Append("&")
			    .Append("club_exp").Append("=").Append(exp);
		    requestObject.command = ADD_CLAN_EXP;
		    requestObject.requestMethod = "POST";
		    SendRequestAsync(requestObject, sb.ToString());
	    }
		
		/// <summary>
		/// Unlike AddClanData, the icon name is sent as passed, with no flag- prefix; owner_id
		/// again comes from DataManager.
		/// </summary>
		public void EditClanData(string clanId, string clanSymbolName, string clanDescription, int clanTypeId, string requiredTrophies, RequestObject requestObject)
		{
			StringBuilder sb = new StringBuilder()
				.Append("&")
				.Append("clan_id").Append("=").Append(clanId).Append("&")
				.Append("icon").Append("=").Append(clanSymbolName).Append("&")
				.Append("description").Append("=").Append(clanDescription).Append("&")
				.Append("clan_type_id").Append("=").Append(clanTypeId.ToString()).Append("&")
				.Append("required_rating").Append("=").Append(requiredTrophies).Append("&")
				.Append("owner_id").Append("=").Append(DataManager.GetInstanse().userData.id);
			requestObject.command = EDIT_CLAN;
			requestObject.requestMethod = "POST";
			SendRequestAsync(requestObject, sb.ToString());
		}
		
        /// <summary>
        /// userLevel is sent as user_rating and getAllClanData as get_all_clan_data.
        /// </summary>
        public void JoinClan(string clanId, string userId, string userName, int userLevel, string getAllClanData, RequestObject requestObject)
        {
            StringBuilder sb = new StringBuilder()
                .Append("&")
                .Append("clan_id").Append("=").Append(clanId).Append("&")
                .Append("user_name").Append("=").Append(userName).Append("&")
                .Append("user_rating").Append("=").Append(userLevel).Append("&")
                .Append("get_all_clan_data").Append("=").Append(getAllClanData);
            requestObject.command = JOIN_CLAN;
            requestObject.requestMethod = "POST";
            SendRequestAsync(requestObject, sb.ToString());
        }

        /// <summary>
        /// Sends the clan id, the sender's role and the user name as a POST.
        /// </summary>
        public void LeaveClan(string clanId, string userId, string userName,string senderRole, RequestObject requestObject)
        {
            StringBuilder sb = new StringBuilder()
                .Append("&")
                .Append("clan_id").Append("=").Append(clanId).Append("&")
                .Append("sender_role").Append("=").Append(senderRole).Append("&")
                .Append("user_name").Append("=").Append(userName);
            requestObject.command = LEAVE_CLAN;
            requestObject.requestMethod = "POST";
            SendRequestAsync(requestObject, sb.ToString());
        }

        /// <summary>
        /// All four values, extra included, are sent unencoded.
        /// </summary>
        public void SendInboxMessage(string receiverID, string senderName, string type, string extra,
            RequestObject requestObject)
		{
            StringBuilder sb = new StringBuilder()
                .Append("&")
                .Append("receiver_id").Append("=").Append(receiverID).Append("&")
                .Append("sender_name").Append("=").Append(senderName).Append("&")
                .Append("type").Append("=").Append(type).Append("&")
                .Append("extra").Append("=").Append(extra);
				requestObject.command = SEND_INBOX_MESSAGE;
				requestObject.requestMethod = "POST";
				SendRequestAsync(requestObject, sb.ToString());
		}

        /// <summary>
        /// No method is set, so for a fresh object message_id goes into the URL.
        /// </summary>
        public void RemoveInboxMessage(string messageID, RequestObject requestObject)
		{
			StringBuilder sb = new StringBuilder()
				.Append("&")
				.Append("message_id").Append("=").Append(messageID);
			requestObject.command = REMOVE_INBOX_MESSAGE;
			SendRequestAsync(requestObject, sb.ToString());
		}

        /// <summary>
        /// Sends both users' ids and names, the role, message type, clan id, the sender's role and
        /// last_timestamp as one POST.
        /// </summary>
        public void SetRoleInClan(string ownerUserId, string choosenUserId, string ownerUserName, string choosenUserName, string role, string messageType, string clanId, string senderRole, string lastTimestamp, RequestObject requestObject)
		{
			StringBuilder sb = new StringBuilder()
				.Append("&")
				.Append("owner_user_id").Append("=").Append(ownerUserId).Append("&")
				.Append("choosen_user_id").Append("=").Append(choosenUserId).Append("&")
				.Append("owner_user_name").Append("=").Append(ownerUserName).Append("&")
				.Append("choosen_user_name").Append("=").Append(choosenUserName).Append("&")
                .Append("clan_id").Append("=").Append(choosenUserName).Append("&")
                .Append("role").Append("=").Append(role).Append("&")
                .Append("message_type").Append("=").Append(messageType).Append("&")
                .Append("clan_id").Append("=").Append(clanId).Append("&")
                .Append("sender_role").Append("=").Append(senderRole).Append("&")
                .Append("last_timestamp").Append("=").Append(lastTimestamp);
		   
			requestObject.command = SET_ROLE_IN_CLAN;
			requestObject.requestMethod = "POST";
			SendRequestAsync(requestObject, sb.ToString());
		}

		/// <summary>
		/// Only the message text is URL-encoded; userId is sent as owner_id.
		/// </summary>
		public void SendChatMessage(string message_type, string message, string clan_id, string name, string userId, string senderRole, string lastTimestamp, string extra, RequestObject requestObject)
		{
			StringBuilder sb = new StringBuilder()
				.Append("&")
				.Append("message_type").Append("=").Append(message_type).Append("&")
                .Append("message").Append("=").Append(Util.UrlEncode(message)).Append("&")
                .Append("clan_id").Append("=").Append(clan_id).Append("&")
                .Append("name").Append("=").Append(name).Append("&")
                .Append("owner_id").Append("=").Append(userId).Append("&")
                .Append("sender_role").Append("=").Append(senderRole).Append("&")
                .Append("last_timestamp").Append("=").Append(lastTimestamp).Append("&")
                .Append("extra").Append("=").Append(extra);
			requestObject.command = SEND_MESSAGE;
			requestObject.requestMethod = "POST";
            SendRequestAsync(requestObject, sb.ToString());
        }

		/// <summary>
		/// Polls the clan chat from timestamp onwards; owner_id comes from DataManager's current
		/// user.
		/// </summary>
		public void PullMessage(string timestamp, string clan_id, RequestObject requestObject)
		{
			StringBuilder sb = new StringBuilder()
				.Append("&")
				.Append("timestamp").Append("=").Append(timestamp).Append("&")
				.Append("clan_id").Append("=").Append(clan_id).Append("&")
				.Append("owner_id").Append("=").Append(DataManager.GetInstanse().userData.id);
			requestObject.command = PULL_MESSAGE;
			requestObject.requestMethod = "POST";
			SendRequestAsync(requestObject, sb.ToString());
		}
		#endregion
		
		/// <summary>
		/// No method is set, so for a fresh object all five values, including inventory_cage_id, go
		/// into the URL.
		/// </summary>
		public void SetInventoryFlag(string type, string id, string oldThemeID, int flagValue, string cageId, RequestObject requestObject)
	    {
	        StringBuilder sb = new StringBuilder()
	            .Append("&")
	            .Append("type").Append("=").Append(type).Append("&")
	            .Append("id").Append("=").Append(id).Append("&")
	            .Append("old_theme_id").Append("=").Append(oldThemeID).Append("&")
	            .Append("flag_value").Append("=").Append(flagValue).Append("&")
                .Append("inventory_cage_id").Append("=").Append(cageId);

            requestObject.command = SET_INVENTORY_FLAG;
            SendRequestAsync(requestObject, sb.ToString());
        }

        /// <summary>
        /// Fetches inventory contents with no extra parameters.
        /// </summary>
        public void GetInventoryItems(RequestObject requestObject)
	    {
	        requestObject.command = GET_INVENTORY_ITEMS;
	        SendRequestAsync(requestObject);
	    }

        /// <summary>
        /// The state integer is appended to the URL.
        /// </summary>
        public void CheckReviewState(int  state, RequestObject requestObject)
	    {
            
            requestObject.command = CHECK_REVIEW_STATE;
            SendRequestAsync(requestObject, "&state=" + state);
	    }

        /// <summary>
        /// GET with no parameters; the response is handled by the caller's onSuccess.
        /// </summary>
        public void GetUserNews(RequestObject requestObjet)
        {
            requestObjet.command = GET_USER_NEWS;
            SendRequestAsync(requestObjet);
        }

        public void GetUserMessages(RequestObject requestObjet)
        {
            requestObjet.command = GET_MESSAGES_LOG;
            SendRequestAsync(requestObjet);
        }
	    
	    /// <summary>
	    /// POST whose only parameter is avatar_id.
	    /// </summary>
	    public void SetUserAvatar(string avatarID, RequestObject requestObject)
	    {
	        requestObject.command = SET_USER_AVATAR;
	        requestObject.requestMethod = "POST";
	        SendRequestAsync(requestObject, "&avatar_id=" +avatarID);
	    }

	    /// <summary>
	    /// POST with no parameters. requestParams stays as the object has it (null for a fresh
	    /// object), so the worker sends no body.
	    /// </summary>
	    public void FbLogOut(RequestObject requestObject)
	    {
		    requestObject.command = FB_LOGOUT;
		    requestObject.requestMethod = "POST";
		    SendRequestAsync(requestObject);
	    }
	    
	    /// <summary>
	    /// No method is set, so for a fresh object the provider name and registration id go into
	    /// the URL.
	    /// </summary>
	    public void SaveGCMRegistrationId(string providerName, string registrationId, RequestObject requestObject)
	    {
	        StringBuilder sb = new StringBuilder()
				.Append("&")
	            .Append("provider_name").Append("=").Append(providerName).Append("&")
	            .Append("registration_id").Append("=").Append(registrationId);
	        requestObject.command = SAVE_GCM_REGISTRATION;
	        SendRequestAsync(requestObject, sb.ToString());
	    }

	    /// <summary>
	    /// Shared path for every action method: attaches the default error handler, builds the URL,
	    /// places the parameters, signs the request and queues it. Must run after command and
	    /// requestMethod are set on the object.
	    /// </summary>
	    private void SendRequestAsync(RequestObject requestObject, string requestParams = null)
	    {

	        // Objects without an onError subscriber get OnErrorHandle, which shows a dialog. A
	        // reused object that already has it is not subscribed a second time.
	        if (!requestObject.CheckOnError())
            {
                requestObject.onError += OnErrorHandle;
            }
	        
            // The query starts with t=<command>, appended directly to UtilConstants.SERVER_URL;
            // each shared identity field follows only when it is non-null and non-empty.
            StringBuilder sb = new StringBuilder().Append(UtilConstants.SERVER_URL).Append("t=").Append(requestObject.command);

	        if (userId != null && !userId.Equals(string.Empty))
	        {
	            sb.Append("&" + "user_id=").Append(userId);
	        }

			if(syncUserCageId != null && !syncUserCageId.Equals(string.Empty))
			{
				sb.Append("&" + "sync_user_cage_id=").Append(syncUserCageId);
			}

	        if (cageOwnerId != null && !cageOwnerId.Equals(string.Empty))
	        {
	            sb.Append("&" + "cage_owner_id=").Append(cageOwnerId);
	        }

	        // For POST, the ampersand-prefixed string becomes the body as it is, leading &
	        // included. For any other method it is appended to the URL, where that leading &
	        // separates it from the fields before it.
	        if (requestParams != null)
	        {
                if (requestObject.requestMethod.Equals("POST"))
                {
                    requestObject.requestParams = requestParams;
                }
                else
                {
                    sb.Append(requestParams);
                }
	        }
	        
	        // Nonce r: four random bytes read as an unsigned int, taken modulo 999999 and
	        // increased by one, so it lies in 1..999999. For example, a value of 1000000 gives
	        // 1000000 % 999999 = 1, so r = 2.
	        byte[] randomBytes = new byte[4];
	        using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
	        {
	            rng.GetBytes(randomBytes);
	        }
	        string currentR = Convert.ToString(1 + (int)(BitConverter.ToUInt32(randomBytes, 0) % 999999));
	        
	        // The signature is Util.Md5 of the nonce, the shared secret and userId joined
	        // together; a null userId adds nothing to the joined string. It is also stored on the
	        // object.
	        requestObject.secret = Util.Md5(currentR + secret+ userId);
	        // sig and r let the server recompute the signature; v, app_v and configVersion report
	        // the client's versions. The URL is fixed at this point, so later changes to the
	        // shared fields do not affect a request already queued.
	        requestObject.requestString = sb.Append("&sig=").Append(requestObject.secret)
	            .Append("&r=").Append(currentR)
	            .Append("&v=").Append(Util.getAppVersion()) // client version appVersioncode
                .Append("&app_v=").Append(Application.version) // client version name
	            .Append("&configVersion=").Append(Util.getConfigVersion()) //config version, we->server <-  client
                .ToString();

		    // Queues the request and wakes the worker if it is waiting.
		    requestRunnable.addRequest(requestObject);
	    }

        /// <summary>
        /// Default onError handler. It is reached through RequestObject.OnRequestOnError, which
        /// GetResponseCallback raises for statuses other than 200, 301 and 302, and it is skipped
        /// while the game is paused.
        /// </summary>
        private void OnErrorHandle(object jsonObject)
        {
            // The connection check is a web request, so it runs here on the request's thread.
            bool connected = CheckForInternetConnection();
            globalScene.RunOnMainThread(delegate
            {
                ShowErrorDialog(connected);
            });
        }

        /// <summary>
        /// When connected, a generic error dialog is shown. Otherwise a no-network dialog appears
        /// whose button quits, through GameScene when one exists and through Application.Quit when
        /// it does not.
        /// </summary>
        private void ShowErrorDialog(bool connected)
        {
            // Captured before the dialog opens, so the quit callback uses the scene that existed
            // when the error was shown.
            GameScene gameScene = GameScene.instance as GameScene;
            if (connected)
            {
                DialogManager.GetInstance().ShowSomethingWentWrong();
            }
            else
            {
                DialogManager.GetInstance().ShowOkDialog(null, StringsConstants.NO_NETWORK,
                    StringsConstants.quit, delegate
                    {
                        if (gameScene != null) gameScene.QuitApplication(); else Application.Quit();
                    });
            }
        }

        /// <summary>
        /// Runs on a callback thread once a POST's request stream is ready. It writes requestParams
        /// as a UTF-8 form-urlencoded body, closes the stream and starts waiting for the response;
        /// that response callback later clears isPendingRequest.
        /// </summary>
        private static void GetRequestStreamCallback(IAsyncResult asynchronousResult)
        {
            try
            {
                RequestObject requestObject = (RequestObject) asynchronousResult.AsyncState;
                HttpWebRequest request = requestObject.request;

                // requestParams is non-null here, because the worker takes this path only when it
                // is set; an empty string writes zero bytes.
                byte[] byteArray = Encoding.UTF8.GetBytes(requestObject.requestParams);
                request.ContentType = "application/x-www-form-urlencoded";
                // The stream is obtained by ending the asynchronous call, and the body must be
                // written and closed before the response is requested.
                Stream strm = request.EndGetRequestStream(asynchronousResult);
                strm.Write(byteArray, 0, byteArray.Length);
                strm.Close();
                
                request.BeginGetResponse(GetResponseCallback, requestObject);
            }
            catch(Exception e)
            {
                // On a stream failure the gate is released right away so the worker can send the
                // next request; the connectivity check then decides which dialog to show.
                isPendingRequest = false;
                if (CheckForInternetConnection())
                {
                    // When online, any open dialog is hidden, modal or not, before the generic
                    // error appears.
                    HttpClientManager.getInstance().globalScene.RunOnMainThread(delegate
                                                                                {
                          
                          GameScene gameScene = GameScene.instance;
                          if (gameScene.lastDialog != null)
                          {
                              gameScene.lastDialog.Hide();
                          }
                          DialogManager.GetInstance().ShowSomethingWentWrong();
                                                                                });
                }
                else
                {
                    HttpClientManager.getInstance().globalScene.RunOnMainThread(delegate
                                                                                {
								GameScene gameScene = GameScene.instance;
								// When offline, modal dialogs stay open and only a non-modal one
								// is hidden before the no-network dialog.
								if (gameScene.lastDialog != null && !gameScene.lastDialog.modalDialog)
								{
									gameScene.lastDialog.Hide();
								}
                          DialogManager.GetInstance().ShowOkDialog(null, StringsConstants.NO_NETWORK,
                              StringsConstants.quit, delegate { gameScene.QuitApplication(); });
                                                                                });
                }
                UnityEngine.Debug.Log(e.Message);
            }
        }

        /// <summary>
        /// Blocking check: tries to open a stream to a public web site and returns true if that
        /// succeeds, false on any exception. The callers in this class run it on callback threads,
        /// since it makes a network call.
        /// </summary>
        public static bool CheckForInternetConnection()
        {
            try
            {
                using (var client = new WebClient())
                using (var stream = client.OpenRead("http://www.google.com"))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.Log(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Runs on a callback thread when the response arrives. Statuses 200, 301 and 302 are read
        /// as text, passed to onGetStringResponse, parsed and delivered to onSuccess; other
        /// statuses raise onError. HttpWebRequest reports error statuses such as 404 or 500 as a
        /// WebException from EndGetResponse, so those land in the catch block instead.
        /// </summary>
        private static void GetResponseCallback(IAsyncResult asynchronousResult)
        {
            RequestObject requestObject = (RequestObject)asynchronousResult.AsyncState;
            try
            {
                HttpWebRequest request = requestObject.request;

                HttpWebResponse response = (HttpWebResponse) request.EndGetResponse(asynchronousResult);
                // Only these three statuses count as success; any other status that does not throw
                // goes to the error branch below.
                if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Moved ||
                    response.StatusCode == HttpStatusCode.Redirect)
                {
                    Stream streamResponse = response.GetResponseStream();
                    StreamReader streamRead = new StreamReader(streamResponse);
                    string responseString = streamRead.ReadToEnd();
                    // The response is closed as soon as it has been read, before any handler runs.
                    response.Close();
                    
                    // The raw text reaches onGetStringResponse before parsing, so it still arrives
                    // when the body is not valid JSON.
                    requestObject.OnGetStringResponse(responseString);
                    
                    Logger.GetInstance().DebugLog("<color=olive>response: </color>\t" + responseString + " --- " + requestObject.command);
                    
					object json = Json.Deserialize(responseString);
				    
					// A null parse result makes json.ToString throw, which the catch below handles
					// as an unexpected failure.
					Logger.GetInstance().DebugLog("response " + json.ToString());

                    if (json is IDictionary)
                    {
                        Logger.GetInstance().DebugLog("response status: " + requestObject.requestString);
                        Logger.GetInstance().DebugLog("responseString : " + responseString);
                        
                        var jsonObject = (IDictionary) json;
                        // Success handlers run on this callback thread before isPendingRequest is
                        // cleared, so the next request waits for them to return. Handlers that
                        // touch Unity objects have to move that work to the main thread
                        // themselves.
                        requestObject.OnRequestOnSuccess(jsonObject);
						
						// An events object in any dictionary response is forwarded to DataManager
						// after the caller's handler has run.
						if (jsonObject.Contains("events")) // Event Override
						{
						    DataManager.GetInstanse().HandleEvents((IDictionary) jsonObject["events"]);
						}
					}
                    else
                    {
                        // Any result that is not a dictionary is cast to IList; a top-level string
                        // or number throws InvalidCastException and ends up in the catch.
                        IList jsonArray = (IList)json;
                        requestObject.OnRequestOnSuccess(jsonArray);
                    }
			        
                    isPendingRequest = false;
                }
                else
                {
                    // The gate is released before onError runs. OnRequestOnError itself does
                    // nothing while InputController.gamePaused is set.
                    isPendingRequest = false;
                    requestObject.OnRequestOnError("Bad response from server..");
                    

                    Logger.GetInstance().DebugLog("Bad response from web server...");
                }
            }
            catch (Exception e)
            {
                // Exceptions from reading, parsing or the caller's handlers end up here. The gate
                // is released, then the connectivity check chooses between a generic error, which
                // is also logged and reported through SendLog, and the no-network dialog.
                isPendingRequest = false;
                if (CheckForInternetConnection())
                {
                    
                    HttpClientManager.getInstance().globalScene.RunOnMainThread(delegate
                        {
                            
                            // Prefers a LoadingScene on the main camera and falls back to
                            // GameScene.instance, so the dialog also appears during loading.
                            GlobalScene scene = Camera.main.GetComponent<LoadingScene>();
                                      if (scene == null)
                                      {
                                          scene = GameScene.instance;
                                      }
                                      if (scene is GameScene && ((GameScene)scene).lastDialog != null)
                                      {
                                          ((GameScene) scene).lastDialog.Hide();
                                      }
                                      DialogManager.GetInstance().ShowSomethingWentWrong();
                            Debug.LogError("Different exception " + e.Message + e.StackTrace);      
                            HttpClientManager.getInstance().SendLog(e);
                    });
                }
                else
                {
                    HttpClientManager.getInstance().globalScene.RunOnMainThread(delegate
                        {
                            GlobalScene scene = Camera.main.GetComponent<LoadingScene>();
                                          if (scene == null)
                                          {
                                              scene = GameScene.instance;
                                          }
                                          if (scene is GameScene && ((GameScene)scene).lastDialog != null)
                                          {
                                              ((GameScene) scene).lastDialog.Hide();
                                          }
                                          // The quit button calls QuitApplication on the scene
                                          // picked above, which may be the loading scene.
                                          DialogManager.GetInstance().ShowOkDialog(null, StringsConstants.NO_NETWORK,
                                              StringsConstants.quit, delegate { scene.QuitApplication(); });
                        });
                    // Offline failures are written only to the Unity log and are not sent to
                    // Bugsnag.
                    Debug.LogError("No internet connection " + e.Message + e.StackTrace);
                }
            }
        }

        /// <summary>
        /// Reports the exception to Bugsnag, tagged with the current user id when user data is
        /// loaded.
        /// </summary>
        public void SendLog(Exception ex)
        {
            if (DataManager.GetInstanse().userData != null)
            {
                Bugsnag.UserId = DataManager.GetInstanse().userData.id;
            }
            Bugsnag.Notify(ex);
        }

		/// <summary>
		/// Stream callback for a crash-log POST whose state is a LogData. It writes a form body
		/// with the app version, device model, OS version, the URL-encoded log text, and the user
		/// id with play time, then waits for the reply in SendLogResponse. Errors are only written
		/// to the debug log.
		/// </summary>
		private static void SendLogGetRequestStream(IAsyncResult asynchronousResult)
        {
	        try
	        {
                Logger.GetInstance().DebugLog("IN SENDLOG: ");
		        // Play time is the current Unix timestamp minus Global.playStartTime; the division
		        // below treats the difference as milliseconds, e.g. 300000 gives 5 minutes.
		        long localAllTime = Util.GetUnixTimestamp(DateTime.Now) - Global.playStartTime;
				LogData logData = (LogData) asynchronousResult.AsyncState;
				HttpWebRequest request = logData.request;

				StringBuilder sb = new StringBuilder();
				sb.Append("SECURITY_TOKEN=YOUR_SECURITY_TOKEN&")
		            .Append("APPLICATION_VERSION=").Append(UtilConstants.APP_VERSION).Append("&")
					.Append("APPLICATION_PACKAGE=fishadventureseasons&")
					.Append("PHONE_MODEL=").Append(Global.deviceModel).Append("&")
					.Append("ANDROID_VERSION=").Append(Global.osVersion).Append("&")
					.Append("APPLICATION_STACKTRACE=").Append(Util.UrlEncode(logData.logStr)).Append("&")
					.Append("ADDITIONAL_DATA=belvorix_id:").Append(getInstance().userId).Append(
			            ", play_time_minutes:").Append(localAllTime/(60.0f*1000.0f)).Append("&")
		            .Append("handled=1");

                Logger.GetInstance().DebugLog("======SENDLOG: " + sb.ToString());

				byte[] byteArray = Encoding.UTF8.GetBytes(sb.ToString());
				request.ContentType = "application/x-www-form-urlencoded";
				Stream strm = request.EndGetRequestStream(asynchronousResult);
				strm.Write(byteArray, 0, byteArray.Length);
				strm.Close();

				// The request itself is passed as the state, because SendLogResponse needs only it
				// to end the call.
				request.BeginGetResponse(SendLogResponse, request);
			}
	        catch (Exception ex)
	        {
		        Logger.GetInstance().DebugLog(ex.Message + ex.StackTrace);
	        }
		}
		
		/// <summary>
		/// Reads and discards the reply body. Any failure is only written to the debug log and
		/// nothing is shown to the user.
		/// </summary>
		private static void SendLogResponse(IAsyncResult asynchronousResult)
		{
			try
			{
				HttpWebRequest request = (HttpWebRequest)asynchronousResult.AsyncState;

				HttpWebResponse response = (HttpWebResponse) request.EndGetResponse(asynchronousResult);
				if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Moved ||
				    response.StatusCode == HttpStatusCode.Redirect)
				{
					Stream streamResponse = response.GetResponseStream();
					StreamReader streamRead = new StreamReader(streamResponse);
					string responseString = streamRead.ReadToEnd();
					response.Close();
				}
				else
				{
					Logger.GetInstance().DebugLog("Bad response from web server...");
				}
			}
	        catch (Exception e)
			{
				Logger.GetInstance().DebugLog(e.Message + e.StackTrace);
			}
		}
		
	    /// <summary>
	    /// State passed through the log-upload callbacks: the request being written and the log
	    /// text to send.
	    /// </summary>
	    public class LogData
	    {
		    public LogData()
		    {
		    }

		    public HttpWebRequest request { get; set; }

		    public string logStr { get; set; }
	    }

        /// <summary>
        /// Worker side of the manager: a queue filled by addRequest and emptied by run on the
        /// thread started in the constructor, one request at a time under isPendingRequest.
        /// </summary>
        private class RequestRunnable
        {
            /// <summary>
            /// Used by caller threads in addRequest and by the worker in run; waits and pulses use
            /// this same object as the monitor.
            /// </summary>
            private ConcurrentQueue<RequestObject> requestQueue = new ConcurrentQueue<RequestObject>();
            private bool threadStarted = true;

            public void run()
            {
                    // Outer loop: empty the queue, then sleep on the monitor until addRequest
                    // pulses it.
                    while (threadStarted)
                {
                    // While a request is in flight the flag stays set, and this loop keeps
                    // re-checking it without sleeping until a callback clears it.
                    while (requestQueue.Count > 0)
                    {
                        if (!isPendingRequest)
                        {
                            try
                            {
                                RequestObject requestObject = requestQueue.Dequeue();
                                // Set before the request starts, so later passes of the loop hold
                                // back until a callback clears it.
                                isPendingRequest = true;

                                Logger.GetInstance().DebugLog("<color=teal><b>Sending Request: </b></color>\t" + requestObject.requestString);
                                // The URL and method come from SendRequestAsync; the
                                // HttpWebRequest is stored on the object so the static callbacks
                                // can complete it.
                                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(requestObject.requestString);
                                request.Method = requestObject.requestMethod;
                                requestObject.request = request;

                                // A non-null requestParams, even an empty one, means there is a
                                // body to write, so the stream callback runs first; otherwise the
                                // worker waits for the response directly.
                                if (requestObject.requestParams != null)
                                {
                                    Logger.GetInstance().DebugLog("<color=teal>Request Params: </color>\t" + requestObject.requestParams);
                                    request.BeginGetRequestStream(HttpClientManager.GetRequestStreamCallback,
                                        requestObject);
                                }
                                else
                                {
                                    Logger.GetInstance().DebugLog("RequestRunnable");
                                    request.BeginGetResponse(HttpClientManager.GetResponseCallback, requestObject);
                                }
                            }
                            catch (System.Exception exception)
                            {
                                // Failures to create or start the request are reported to Bugsnag
                                // and written to the Unity log.
                                HttpClientManager.getInstance().SendLog(exception);
                                Debug.LogException(exception);
                            }
                        }
                    }

                    lock (requestQueue)
                    {
                        // A request added since the loop above found the queue empty is not waited past.
                        if (requestQueue.Count == 0)
                        {
                            // Monitor.Wait releases the lock while sleeping and takes it back
                            // after addRequest's PulseAll.
                            Monitor.Wait(requestQueue);
                        }
                    }
                }
            }

            /// <summary>
            /// Can be called from any thread. It queues the request under the monitor and wakes the
            /// worker.
            /// </summary>
            public void addRequest(RequestObject requestObject)
            {
                lock (requestQueue)
                {
                    requestQueue.Enqueue(requestObject);
                    Monitor.PulseAll(requestQueue);
                }
            }
        }

        /// <summary>
        /// Per-request state shared between the caller, SendRequestAsync, the worker and the
        /// callbacks. Callers create it, subscribe their handlers and pass it to one action method.
        /// </summary>
        public class RequestObject
        {
            /// <summary>
            /// Full URL with query and signature, built by SendRequestAsync.
            /// </summary>
            public string requestString;
            public string command;
            /// <summary>
            /// The sig value computed for the most recent send.
            /// </summary>
            public string secret;
            /// <summary>
            /// POST body. When it is non-null, the worker writes a request body before reading the
            /// response.
            /// </summary>
            public string requestParams;

            public bool silent;

            public HttpWebRequest request;

            /// <summary>
            /// GET unless an action method sets POST; only the exact string "POST" makes
            /// SendRequestAsync send the parameters as a body.
            /// </summary>
            public string requestMethod = "GET";    

            public RequestObject()
            {
            }

            public event RequestOnSuccess onSuccess;

            public event RequestOnError onError;

            public event GetStringResponse onGetStringResponse;

            public void OnRequestOnSuccess(object jsonObject)
            {
                if (onSuccess != null)
                    onSuccess(jsonObject);
            }

            /// <summary>
            /// Error handlers are skipped entirely while InputController.gamePaused is true; the
            /// error is not kept for later.
            /// </summary>
            public void OnRequestOnError(string errorMessage)
            {
                if (!InputController.gamePaused)
                {
                    if (onError != null)
                        onError(errorMessage);
                }
            }

            /// <summary>
            /// True when at least one onError handler is subscribed; SendRequestAsync uses this to
            /// decide whether to add OnErrorHandle.
            /// </summary>
            public bool CheckOnError()
            {
                if (onError == null)
                {
                    return false;
                }
                return true;
            }

            public void OnGetStringResponse(string response)
            {
                if (onGetStringResponse != null)
                    onGetStringResponse(response);
            }

            /// <summary>
            /// Clears only onSuccess. onError (including any OnErrorHandle added earlier),
            /// onGetStringResponse, command, method and requestParams all remain as they were.
            /// </summary>
            public void Reset()
            {
                onSuccess = null;
            }
        }
    }
}
