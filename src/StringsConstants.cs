/*
 * Holds the game's fixed user-facing text as public static readonly string fields on a single
 * class. The text covers button labels, dialog titles and questions, toasts and errors,
 * notification bodies, tutorial and help copy, two absolute web addresses and a few name prefixes.
 * Callers read the fields by class name; the class has no methods, no instance state and nothing
 * to call in any order. Texts containing {0} or {1} are composite format templates that a caller
 * fills through string.Format. Texts ending in a space, colon or hyphen are completed by
 * concatenating a value after them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every member is static, so each field is reachable as StringsConstants.Name whether or not a
/// component of this type is attached to any GameObject, and an attached one adds no per-instance
/// data. Because the fields are static readonly rather than const, they get their values when the
/// type is initialized and can never be reassigned. For the same reason they cannot be used where
/// C# requires a compile-time constant, such as a switch case label or an attribute argument.
/// </summary>
public class StringsConstants : MonoBehaviour
{

    /// <summary>
    /// Complete store page address with the package identifier and a language query parameter
    /// already embedded, so it is opened whole rather than assembled from parts. Editing it only
    /// changes where the link leads; it has no effect on the identifier the built app actually
    /// carries.
    /// </summary>
    public static readonly string APP_URL_GOOGLE_PLAY ="https://play.google.com/store/apps/details?id=com.velvevia.birdlandtropicana&hl=en";
    /// <summary>
    /// Absolute address of a remote image used as the invite preview. It is a full address with no
    /// base joined to it, so any change must keep the scheme and host intact.
    /// </summary>
    public static readonly string FB_INVITE_PREVIEW_IMAGE_URL = "https://lh3.googleusercontent.com/eSAmlEORwT6IO92TrDc3jUDAM7C2x9hUih4asnDAQbeHy-UvHZuM9EJHV_ss-SUV1w=w300-rw";

    /// <summary>
    /// Wording for the choice offered when an account already has a saved game. restore and newGame
    /// are the two choices, restoringMessage is the heading and restoreDesc the question. All four
    /// are plain text with no placeholder, so nothing from the account, such as a level, is
    /// inserted.
    /// </summary>
    public static readonly string restore = "Restore";
    public static readonly string newGame = "New Game";
    public static readonly string restoringMessage = "Restore Game";
    public static readonly string restoreDesc = "Lovely Pets has a game tied to this account. Would you like to restore it?";

    public static readonly string changeCageSuccess = "Room change successful.";

    public static readonly string empty = string.Empty;


    public static readonly string EMPTY_LABEL = "Empty";
    /// <summary>
    /// Two wordings of the same prompt: the longer one refers to a list below it, so it only reads
    /// correctly where such a list is actually shown.
    /// </summary>
    public static readonly string SELECT_DOG_FROM_LIST_BELOW = "Select a dog from list below";
    public static readonly string SELECT_DOG = "Select a dog";
    public static readonly string ok = "Ok";
    public static readonly string quit = "Quit";
    public static readonly string restart = "Restart";
    public static readonly string cancel = "Cancel";
	/// <summary>
	/// From here on, texts phrased as "Are you sure..." are confirmation questions; each carries
	/// only the numbers or names that its placeholders take, and everything else is fixed.
	/// </summary>
	public static readonly string exitGameMessage = "Are you sure you want to quit?";
    /// <summary>
    /// Two-slot template, with {0} taking the dog's name and {1} the bone amount. For example,
    /// string.Format(sellBirdMessage, "Rex", 40) gives "Are you sure you want to give Rex away for
    /// 40 bones?". Passing only one argument makes string.Format throw FormatException, because
    /// index 1 then has no value.
    /// </summary>
    public static readonly string sellBirdMessage = "Are you sure you want to give {0} away for {1} bones?";
    /// <summary>
    /// The currency word is fixed inside each of these texts and {0} takes only the amount. A
    /// caller must therefore pick the template that matches what is being charged: coins here,
    /// diamonds in the next line.
    /// </summary>
    public static readonly string sellItemMessage = "Are you sure you want to sell this item for {0} coins?";
    public static readonly string skipGoalMessage = "Are you sure you want to skip this goal for {0} diamonds?";
    /// <summary>
    /// {0} is the only varying part and is placed right after "Last ", so it takes the kind of dog
    /// being given away.
    /// </summary>
    public static readonly string lastDogById = "Last {0} You can't give it away";

    public static readonly string TAP_TO_SEE_REWARD = "Tap to see the reward";
    public static readonly string BUY = "Buy";
    public static readonly string BUY_CARD = "Buy card";
    public static readonly string NURTURE = "Nurture";
    public static readonly string NURTURE_PUPPY_NOW = "Nurture puppy now";
    public static readonly string NURTURE_NOW = "Nurture now";
    public static readonly string NOT_NOW = "No, thanks";
    public static readonly string DONT_ASK_AGAIN = "Don't ask again";
    /// <summary>
    /// Unlike the fixed-currency questions above, both the amount {0} and the currency word {1}
    /// come from the caller. For example, (500, "coins") gives "Are you sure you want to buy this
    /// room for 500 coins?".
    /// </summary>
    public static readonly string newCageMessage = "Are you sure you want to buy this room for {0} {1}?";
	/// <summary>
	/// {0} is the required level number; for example, 6 gives "You will be able to buy this room at
	/// Level 6.".
	/// </summary>
	public static readonly string cantBuy = "You will be able to buy this room at Level {0}.";
	public static readonly string needCoins = "You need {0} coins.";
	public static readonly string OUT_OF_COINS = "Not enough coins";
	public static readonly string SUCCESS_RATE = "Must be 100% success rate";
	public static readonly string OUT_OF_DIMONDS = "Not enough diamonds";
	/// <summary>
	/// Unlike cantBuy, which also takes a level, this one puts {0} before the word "Level", so
	/// passing 6 gives "You must be at 6 Level to upgrade the room.".
	/// </summary>
	public static readonly string LEVEL_FOR_UPGRADE_CAGE = "You must be at {0} Level to upgrade the room.";
	public static readonly string payFeather = "Are you sure you want to finish it now for {0} diamonds?";
	public static readonly string payCoin = "Are you sure you want to pay {0} coins?";
	public static readonly string friendsLimit = "You have maximum neighbors";
	public static readonly string nestIsFull = "Breeding nest is occupied";
	/// <summary>
	/// Both texts break onto a second line with \n. The spaces on either side of the break are
	/// kept, so the second line begins with a space, and {0} is the per-room dog count.
	/// </summary>
	public static readonly string breedCountLilitMore = "You have more then {0} dogs in this room, \n Upgrade your room or buy new one";
	public static readonly string birdCountLimitEqual = "You can't have more than {0} dogs in this room, \n give away or move to another room any dog.";
    public static readonly string breeded = "Dogs must rest a little after breeding. Try again later.";
    /// <summary>
    /// The two slots sit next to each other, separated by one space. For example, ("male",
    /// "Beagle") gives "There is no adult male Beagle.".
    /// </summary>
    public static readonly string thereIsNoGenderBird = "There is no adult {0} {1}.";
    /// <summary>
    /// Three wordings of one condition, one each for selling, switching rooms and moving to
    /// inventory. The refusal text therefore names the action that was attempted, and a caller must
    /// choose the field that matches that action.
    /// </summary>
    public static readonly string stickCount = "Can't sell. There must be at least 1 stick.";
    public static readonly string stickCountForSwitch = "Can't switch room. There must be at least 1 stick.";
    public static readonly string stickCountForInventory = "Can't move to inventory. There must be at least 1 stick.";
    public static readonly string scoutMode = "You are now in scout mode";
    public static readonly string nestBlocked = "Nest is blocked";
    public static readonly string MOVE_TO_INVENTORY = "Move to inventory";
    public static readonly string levelUpTitle = "Level Up!";
    /// <summary>
    /// Splits its two sentences with a carriage return (\r), while the other multi-line texts in
    /// this class use \n.
    /// </summary>
    public static readonly string BREED_TITLE = "Hi! I have heard you have many CUTE pups.\rIs it possible to have one?";
    public static readonly string levelUpDesc = "You have reached a higher Level.";
    public static readonly string screenShot = "Nice Pic";
	/// <summary>
	/// The same word in two forms, one with a trailing colon and one without, so callers choose the
	/// punctuation by picking a field rather than appending it.
	/// </summary>
	public static readonly string hint_colon = "Hint:";
    public static readonly string HINT = "Hint";
	public static readonly string searchByName = "Search By Name";
	public static readonly string update = "Update";
	public static readonly string failure = "Failure";
	public static readonly string FAILED = "Failed";
	public static readonly string success = "Success";
	public static readonly string gameExists="Another game found";
	/// <summary>
	/// Body text for the same kind of existing-game choice as restoreDesc, but addressed to an
	/// account with another game already tied to it. gameRestartBtnText below takes the level
	/// number for the button that represents that game.
	/// </summary>
	public static readonly string gameExistsDecs="Another game is already tied to this account. Choose if you want to keep it or create a new game.";
	/// <summary>
	/// Holds the same text as CLAN_LEVEL and FRIEND_LEVEL. The fields are independent, so editing
	/// one leaves the other two unchanged.
	/// </summary>
	public static readonly string gameRestartBtnText="Level {0}";
    public static readonly string cleanCageDesc = "This room is shiny and clean now! Your dogs will enjoy it.";
    public static readonly string allCleanTitle = "All Clean";
    /// <summary>
    /// Each of these contains \n and so displays on two lines. The single-line equivalents,
    /// GOAL_COMPLETED and QUEST_COMPLETED, are declared further down.
    /// </summary>
    public static readonly string ROOM_CLEANED = "Room\nCleaned";
    public static readonly string BREED_DONE = "Breed\nDone";
    public static readonly string QUEST_COMPLETED_NEW_LINE = "Quest\nCompleted";
    public static readonly string goodJobText= "Good Job!";

    public static readonly string set = "SET";
	public static readonly string breedTitle = "Expecting Puppy! ";
	/// <summary>
	/// {0} and {1} take the two parent dogs' names in that order. The text ends with a trailing
	/// space after the exclamation mark, which stays in the displayed string.
	/// </summary>
	public static readonly string breedNote = "Your dog: {0} and {1} are now expecting a new baby dog! ";
	public static readonly string rewardNote = "You just completed the following goal: {0}!";
	/// <summary>
	/// The first sentence ends with a period that has no space after it, so the two sentences run
	/// together exactly as written.
	/// </summary>
	public static readonly string userRenameFailed = "This name is occupied.Try another one.";
	public static readonly string userRenameSuccess = "Successfully renamed.";
    public static readonly string removeFriend = "Are you sure you want to remove this neighbor {0}?";
    public static readonly string NAME_EMPTY_HINT = "You have to write something";
    /// <summary>
    /// A hard line break is placed after "can't", so the message always wraps at that point
    /// regardless of the label's width.
    /// </summary>
    public static readonly string cantDragInFriendsCage = "Now you are in your neighbor's room, can't\ndrag neighbor' items.";
    public static readonly string cantSeeBirdsFriendsCage = "Dogs do not want to share their info with you.";
    public static readonly string cantSeeFriendsNest = "Now you are in neighbor's house, can't open nest";
	public static readonly string CURRENT = "Current";
	public static readonly string FREE = "Free";
    /// <summary>
    /// UNLOCKS_AT has no placeholder and ends with "Level" after a line break, so any level number
    /// must be shown next to it or appended. UNLOCKS_AT_LEVEL formats the number in; for example, 7
    /// gives "Unlocks at Level 7".
    /// </summary>
    public static readonly string UNLOCKS_AT = "Unlocks at \n Level";
    public static readonly string UNLOCKS_AT_LEVEL = "Unlocks at Level {0}";
	public static readonly string UNLOCK = "Unlock";
    public static readonly string COLLECTION = "Collection";
    public static readonly string UNLOCKED = "Unlocked";
    public static readonly string USE = "Use";
    /// <summary>
    /// {0} takes the amount of club XP. For example, 250 gives "Club XP 250" here and "Just added
    /// 250 club XP" in ADDED_CLUB_EXPS.
    /// </summary>
    public static readonly string CLUB_EXP = "Club XP {0}";

    public static readonly string ADDED_CLUB_EXPS = "Just added {0} club XP";
    
    /// <summary>
    /// {0} sits between "You dont have" and the noun, so it takes the specific card or food name.
    /// For example, "Beef" gives "You dont have Beef food".
    /// </summary>
    public static readonly string HAVE_NOT_CARD = "You dont have {0} card";
    public static readonly string HAVE_NOT_FOOD="You dont have {0} food";

    public static readonly string FOOD = "Food";
	public static readonly string ORDER="Order";
	public static readonly string NEW="New";
	/// <summary>
	/// Holds the same text as NEW followed by EXCLAMATION_SIGN, available as one field so callers
	/// can use it without concatenating the two.
	/// </summary>
	public static readonly string NEW_WITH_EXCLAMATION="New!";
	public static readonly string EXCLAMATION_SIGN="!";
	public static readonly string DOGS="Dogs";
	public static readonly string DONE="Done";
    public static readonly string OVEN = "Oven";
	public static readonly string DECORATIONS="Decorations";
    public static readonly string ACCESSORIES = "Accessories";
    /// <summary>
    /// Displays "Room", the same visible text as CAGE and ROOM further down, so a search for the
    /// word "Room" finds several fields.
    /// </summary>
    public static readonly string THEME = "Room";
	public static readonly string INVENTORY="Inventory";
    public static readonly string INVENTORIES = "Inventories";
    public static readonly string CHESTS = "Chests";
    public static readonly string CARDS = "Cards";
    public static readonly string PACKS = "Packs";
	/// <summary>
	/// Generic failure message with no slot for detail, so no error information reaches the player
	/// through it.
	/// </summary>
	public static readonly string JSON_ERROR="Something went wrong. Please restart the game.";

	/// <summary>
	/// The line break is placed after "to", so the question always shows on two lines with {0}, the
	/// diamond amount, on the second.
	/// </summary>
	public static readonly string UNLOCK_GOOD = "Do you want to \nunlock this for {0} diamonds?";
	public static readonly string INSTANT_GROW = "Successfully grown";
    public static readonly string YOU_DONT_HAVE_THIS_DOG_YET = "You dont have this dog yet";
    public static readonly string DOG_IS_NOT_AVAILABLE = "Dog is not available";
    public static readonly string HATCH_SUCCESSFUL = "Successfully hatched";
	public static readonly string INSTANT_GROW_CONFIRM = "Are you sure you want to grow this dog for {0} diamonds?";
	/// <summary>
	/// Contains a line break and ends with "in " plus a trailing space, so the remaining time is
	/// appended by concatenation. For example, adding "2h" gives "You can leave a gift\nagain in
	/// 2h".
	/// </summary>
	public static readonly string cantPutGift = "You can leave a gift\nagain in ";
	public static readonly string haveNoGifts = "You haven't received any gifts from your neighbors";
    public static readonly string friendsCageWarning = "Shop is not available in neighbor's room";
    public static readonly string instantClaimGift= "Are you sure you want to pay {0} diamonds to claim your gift sooner ?";
    public static readonly string giftMessage = "A message from {0}";
    /// <summary>
    /// A fixed message with no detail slot, shared by any caller that reports missing connectivity.
    /// </summary>
    public static readonly string NO_NETWORK = "No network connection. Please connect to the internet and try again.";
    /// <summary>
    /// An identifier kept as text rather than as an int. It only equals ids that are also compared
    /// as strings, and comparing it with a numeric id needs a conversion first.
    /// </summary>
    public static readonly string GIFT_BOX_ID = "3";
    /// <summary>
    /// {0} takes the received gift's name. The inventory variant adds that the room had no space,
    /// so the caller must choose between the two based on where the gift was placed.
    /// </summary>
    public static readonly string claimGift = "Congratulations!! You got {0} as a gift.";
    public static readonly string claimGiftInventory = "You got {0} as a gift.You don't have enough space in this room. It has been placed in Inventory";

    
    /// <summary>
    /// Three separate shortage messages. The feeder variant names what the money was for, while the
    /// other two stay generic.
    /// </summary>
    public static readonly string HAVE_NOT_MONEY ="You don't have enough money";
    public static readonly string HAVE_NOT_ENOUGH_WEIGHT= "Not enough elixir weight";
    public static readonly string HAVE_NOT_MONEY_FEEDER = "You don't have enough money to fill feeder";
    public static readonly string RATING_NOTE = "If you like Lovely Pets, please rate us";
    public static readonly string RATE = "Rate";
    
    /// <summary>
    /// {0} is the cost amount and {1} the currency word. For example, (20, "diamonds") gives "It
    /// will cost you 20 diamonds to apply.".
    /// </summary>
    public static readonly string breed_elixir = "You have selected elixir. It will cost you {0} {1} to apply.";
    public static readonly string selectBirdsToBreed = "Please select dog to breed!";
    public static readonly string elixir_description = "Select elixir to add crazy effect.";
    public static readonly string breeding_is_blocked = "Breeding is blocked";

    /// <summary>
    /// Each of these four values ends in a hyphen and carries no placeholder, so they read as
    /// prefixes to which a suffix is appended to form a full name. A name built this way only
    /// matches if every character here is kept, including the hyphen and the letter case.
    /// </summary>
    public static readonly string elixir_bg_name = "dynamicElixirBg-";
    public static readonly string elixir_color_name ="elixir-middle-bg-";
    public static readonly string elixir_fg_name = "dynamicElixirFg-";
    public static readonly string elixir_shadow_name = "elixir-shadow-";

    /// <summary>
    /// Two limit labels that differ only in scope, per level versus per room; they have no
    /// placeholder, so the limit value is shown separately.
    /// </summary>
    public static readonly string ITEM_LIMIT_LEVEL = "Item limit per Level";
    public static readonly string ITEM_LIMIT_PER_CAGE = "Item limit per room";
    public static readonly string MY_CLAN = "My Club";
    public static readonly string CLAN_TYPE = "Club Type";

    public static readonly string CREATED_CLAN = "Club was successfully created";
    public static readonly string EDITED_CLAN = "Club successfully edited";
  
    public static readonly string CLAN="Club";
    public static readonly string CHAT="Chat";
	/// <summary>
	/// Two prompts for the club search box, the second named for small devices. Both contain the
	/// same words, so a caller picks one by device size rather than by wording.
	/// </summary>
	public static readonly string PLZ_INPUT_TXT="Please type first letters of the Club you want to search";
    public static readonly string PLZ_INPIT_TXTY_SMALL_DEVICE = "Please type first letters of  the Club you want to search";
    /// <summary>
    /// Hard \n breaks split this text across five lines, so its layout comes from these breaks
    /// rather than from word wrapping. Some segments also carry trailing spaces before a break.
    /// </summary>
    public static readonly string EMPTY_CLAN_MESSAGE = "Join or create \n a Club \n and communicate\n with other players  \n all over the world";
    public static readonly string CLAN_CHAT = "Chat";
    /// <summary>
    /// A template made of a single slot, so formatting it returns the argument as text. For
    /// example, string.Format(CL_NAME, "Pack Ten") gives "Pack Ten".
    /// </summary>
    public static readonly string CL_NAME = "{0}";
    public static readonly string CLAN_LEVEL = "Level {0}";
    /// <summary>
    /// CLAN_IS_FULL and CLAN_BUILDING_IS_FULL hold identical text but are separate fields, so
    /// either can be reworded on its own.
    /// </summary>
    public static readonly string CLAN_IS_FULL = "Club is full";
    
    public static readonly string CLAN_BUILDING_IS_FULL = "Club is full";
    /// <summary>
    /// {0} is the level needed to join. REQUIRED_INVITE_LEVEL below speaks of a rating instead, so
    /// the two take different kinds of values.
    /// </summary>
    public static readonly string LOW_LEVEL = "You need to reach Level {0} to join this club";
    public static readonly string LVL = "Level";
    public static readonly string REQUIRED_INVITE_LEVEL = "To accept this invitation you need at least rating of {0}";

    /// <summary>
    /// {0} in both templates takes the text the player searched for. For example, "dog" gives
    /// "Displaying search results for dog" or "No results for dog".
    /// </summary>
    public static readonly string DISPLAY_RESLTS = "Displaying search results for {0}";
    public static readonly string NO_RESULT = "No results for {0}";
    public static readonly string RESULT= "Result";
    public static readonly string HIGH_LEVEL_REUIRED = "Higher Level required";
    public static readonly string CANT_LEAVE_MESSAGE = "You can`t leave from your Club while there are other members";
    public static readonly string LEAVE_CLAN_TITLE = "Are you sure you want to leave your Club?";
    public static readonly string NO_CLAN_MESSAGE = "Club doesn't exist anymore";
    public static readonly string JOIN_CLAN_TITLE = "Are you sure you want to join this Club?";

    public static readonly string SEARCH_ROOM = "Search Club by name";
	public static readonly string CREATE_CLAN="Create";
    public static readonly string JOIN_CLAN = "Join";
	public static readonly string LEAVE_CLAN="Leave";
    public static readonly string SEARCH_CLAN = string.Empty;
	public static readonly string SEARCH = "Search";
	public static readonly string SEARCH_FOR_FRIENDS="Search for neighbors";
	public static readonly string JOIN="*";
	public static readonly string EDIT="Edit";
	public static readonly string LEAVE="Leave";

	public static readonly string PROMOTE_TO_ELDER = "Make Co-Owner";
    public static readonly string DEMOTE_TO_MEMBER = "Demote To Member";
	public static readonly string KICK_OUT="Kick Out";

    public static readonly string CLAN_NAME = "Club Name";
    public static readonly string CLAN_SYMBOL = "Club Symbol";
    public static readonly string BROWSE = "Browse";
    public static readonly string CLAN_DESCRIPTION = "Description";
    public static readonly string SEND_MESSAGE = "Send";
    /// <summary>
    /// AGO carries no number, so the elapsed amount has to be placed in front of it separately.
    /// JUST_NOW ends with a trailing space that stays in the output.
    /// </summary>
    public static readonly string AGO = "ago";
    public static readonly string CO_OWNER = "co-owner";
    public static readonly string JUST_NOW = "Just now ";
    /// <summary>
    /// Each moderation action comes in two forms. The lowercase "...by" form leaves out the acting
    /// member and names only the target, so it reads after an actor's name placed before it. The
    /// other form names only the target; for example, formatting each with "Player2" gives
    /// "promoted Player2" and "Player2 was promoted".
    /// </summary>
    public static readonly string WAS_PROMOTED_BY = "promoted {0}";
    public static readonly string WAS_PROMOTED = "{0} was promoted";
	public static readonly string WAS_DEMOTED_BY="demoted {0}";
	public static readonly string WAS_DEMOTED="{0} was demoted";
	public static readonly string WAS_KICKED_OUY_BY="kicked out {0}";
	public static readonly string WAS_KICKED_OUT="{0} was kicked out";
	/// <summary>
	/// Both start lowercase and take no placeholder, so the member's name has to be placed before
	/// them separately.
	/// </summary>
	public static readonly string JOINED_CLAN="joined the Club";
	public static readonly string HAS_LEFT_CLAN="has left the Club";
	/// <summary>
	/// Only the member's name is substituted for {0}; the donated amount of 100 coins is fixed
	/// inside the text.
	/// </summary>
	public static readonly string HAS_DONATED_CONS="{0} has donated 100 coins";
	/// <summary>
	/// The member's name is inserted for {0}, and each question ends with a space before the
	/// question mark exactly as written.
	/// </summary>
	public static readonly string SURE_TO_PROMOTE="Are you sure you want to promote {0} ?";
	public static readonly string SURE_TO_DEMOTE="Are you sure you want to demote {0} ?";
	public static readonly string SURE_TO_KICK_OUT="Are you sure you want to kick out {0} ?";
	public static readonly string STICKER_PURCHASE_MESSAGE="The stickers pack was successfully purchased";
	public static readonly string UNLOCK_STICKER_PACK="Do you want to unlock this pack for {0} diamonds?";
    public static readonly string CLAN_NAME_RUQUIRED = "Club name and description are required";
    public static readonly string SEARCH_HINT = "Please type first of the Club you want to search";
    public static readonly string NO_CHAT_ROOM_RESULT = "No Clubs were found";
    public static readonly string CLAN_NAME_HINT = "You can type here";

    /// <summary>
    /// Ban texts follow the same two-form pattern as promote, demote and kick. HAVE_BEEN_BANNED has
    /// no slot and addresses the player who was banned.
    /// </summary>
    public static readonly string SURE_TO_BAN = "Are you sure you want to bann {0} ?";
    public static readonly string WAS_BANNED_BY = "banned {0}";
    public static readonly string WAS_BANNED = "{0} was banned";
    public static readonly string HAVE_BEEN_BANNED = "You have been banned by the club";
    /// <summary>
    /// {0} takes the invited player's name. SURE_TO_CONFIRM and SURE_TO_REJECT after it take
    /// nothing.
    /// </summary>
    public static readonly string SURE_TO_INVITE = "Are you sure you want to invite {0} to your clan?";

    public static readonly string SURE_TO_CONFIRM = "Are you sure you want to accept this invitation?";
    public static readonly string SURE_TO_REJECT = "Are you sure you want to reject this invitation?";

    public static readonly string ALREADY_MEMBER = "Leave your clan to accept this invitation";
    public static readonly string ALREADY_HAVE_DOG = "You already have this dog";
    public static readonly string UNLOCKED_ALREADY = "Already unlocked";
    public static readonly string SUCCESSFULLY_MOVED = "Successfully moved";
    public static readonly string SUCCESSFULLY_MOVED_TO = "Successfully moved to Inventory";
    public static readonly string SUCCESSFULLY_SOLD = "Successfully sold";
    public static readonly string MOVE_TO_CAGE_BUTTON = "Move";
    public static readonly string SELL_BUTTON = "Give away";
    /// <summary>
    /// These messages describe full storage. CAGE_LIMITATION is the only one with a slot, where {0}
    /// is the per-room dog limit.
    /// </summary>
    public static readonly string NO_SPACE_CAGE_AND_INVENTORY = "There is no space in Your room or Inventory. Please free some space or give away this dog";
    public static readonly string INVENTORY_LIMITATION = "Your Inventory is full.Please give away or switch to another room";
    public static readonly string CAGE_LIMITATION = "You can't have more then {0} dogs in this room";
    public static readonly string NO_ITEMS_SHOP = "There are no items in this category";
    /// <summary>
    /// Four separate refusal reasons for breeding, so a caller can report the specific condition
    /// that blocked it: too soon, hunger, already breeding, or not grown.
    /// </summary>
    public static readonly string CANT_BREED_OFTEN = "You can't breed this dog so often";
    public static readonly string CANT_BREED_HUNGER = "Dogs can't breed when hungry";
    public static readonly string CANT_BREED_IS_BREEDING="Dog is in breeding nest";
    public static readonly string CANT_BREED_BABY="Only full grown dogs can breed";
    public static readonly string SUCCESSFULLY_BOUGHT = "Successfully bought";
	/// <summary>
	/// FRIEND_LEVEL formats the level in, for example 12 gives "Level 12". FRIEND_LEVEL_ORIG ends
	/// with a colon and no slot, so a number is appended or shown alongside it.
	/// </summary>
	public static readonly string FRIEND_LEVEL ="Level {0}" ;
	public static readonly string FRIEND_LEVEL_ORIG = "Level:";
    public static readonly string OTHER_CAGE = "Other room";
	public static readonly string CAGE="Room";
    public static readonly string ADD_ROOM = "Add Room";
    public static readonly string MOVE_BIRD = "Do you want to move the dog to other room?";
    public static readonly string ARE_YOU_SURE_YOU_WANT_TO_UPGRADE_UPGRADE_ROOM = "Are you sure you want to upgrade this room?";
    public static readonly string UPGRADE_ROOM = "Upgrade room";
    public static readonly string SUCCESSFULLY_UPGRADED_ROOM = "You have successfully upgraded this room";
    public static readonly string MOVE_ITEM = "Do you want to move this item to inventory or to other room?";
    /// <summary>
    /// The _ITEM form leaves the currency to the caller, so {1} must carry both amount and unit,
    /// for example "25 coins". The plain form fixes the unit as bones, so {1} is only the number.
    /// </summary>
    public static readonly string INVENTORY_SELL_OR_MOVE_DESC_ITEM = "Do you want to give {0} away for {1} or move to any room?";
    public static readonly string INVENTORY_SELL_OR_MOVE_DESC = "Do you want to give {0} away for {1} bones or move to any room?";
    public static readonly string INVENTORY_SELL_OR_MOVE_TITLE = "Sell or Move to any room";

    public static readonly string INVENTORY_SELL_OR_MOVE_TITLE_DOG = "Give away or Move to any room";

	public static readonly string INSTANT_BREED_TITLE = "Get next breed";
	public static readonly string INSTANT_BREED = "Do you want to move the dog to inventory or to other room?";
	public static readonly string CANT_SELL_TEEN = "Sorry you can't give away a puppy";
	public static readonly string CANT_MOVE_TEEN = "Sorry you can't move a puppy";
    public static readonly string TEEN = "Teen";
    /// <summary>
    /// BUSY_WITH_QUEST and IN_QUEST hold identical text, and IN_DAILY_QUEST is the daily-quest
    /// counterpart.
    /// </summary>
    public static readonly string BUSY_WITH_QUEST = "On Quest";
    public static readonly string IN_QUEST = "On Quest";
    public static readonly string IN_DAILY_QUEST = "On Daily Quest";
    public static readonly string BUSY = "Busy";
    /// <summary>
    /// The dialog forms put the time on a second line after "\n ", so {0} begins with a space. For
    /// example, "1h 5m" gives "Next Breed in:\n 1h 5m". The forms ending in ": " expect the time to
    /// be concatenated instead.
    /// </summary>
    public static readonly string NEXT_BREED_DIALOG_TEXT = "Next Breed in:\n {0}";
    public static readonly string GROWS_DIALOG_TEXT ="Grows in:\n {0}";
    public static readonly string NEXT_BREED_IN_TEXT = "Next Breed in: ";
    public static readonly string NEXT_STORY_IN_TEXT = "Next Story in: ";
    public static readonly string TIME_WITH_COLON = "Time";
    /// <summary>
    /// Label-only versions with built-in line breaks and no slot for a time value.
    /// </summary>
    public static readonly string NEXT_BREED_TEXT ="Next \nBreed";
    public static readonly string GROWS_TEXT ="Grows \n in:";
	public static readonly string FEATURED="Featured";
    /// <summary>
    /// Wraps the argument between [u] and [/u] tags. For example, "Help" gives "[u]Help[/u]"; a
    /// text component that does not parse such tags shows them as literal characters.
    /// </summary>
    public static readonly string UNDERLINED_TEXT = "[u]{0}[/u]";
    /// <summary>
    /// {0} is the current count and {1} the maximum. For example, (3, 5) gives "Capacity 3/5".
    /// </summary>
    public static readonly string CAPACITY = "Capacity {0}/{1}";
    /// <summary>
    /// Success toast, dialog title and dialog question for setting a room as the first room; none
    /// of them takes a placeholder.
    /// </summary>
    public static readonly string orderCageSuccess = "Set as the 1st room successfully";
    public static readonly string orderCageDialogTitle = "Set as the 1st room";
    public static readonly string orderCageDialogDesc = "Do you want to set the selected room as your 1st room?";
    /// <summary>
    /// {0} takes the remaining time as already formatted text. The class holds no time formatting,
    /// so the caller decides how the time is written.
    /// </summary>
    public static readonly string AVAILABLE_IN="Available in: {0}";
    /// <summary>
    /// The escaped \" puts literal double quotes around the elixir text. For example, "Red" gives
    /// "Congratulations! You get " Red Elixir"! The Elixir has been added to your inventory!", with
    /// a space after the opening quote.
    /// </summary>
    public static readonly string CONGRATS_ELXIR = "Congratulations! You get \" {0} Elixir\"! The Elixir has been added to your inventory!";
    public static readonly string SUCCESSFULY_UNLOCKED_PET = "Congratulations! New Dog unlocked";
    /// <summary>
    /// {0} takes the breed or kind of the hatched dog; for example, "Beagle" gives "A baby Beagle
    /// just hatched!".
    /// </summary>
    public static readonly string EGG_HATCHED_NOTIFICATION_TITLE = "A baby {0} just hatched!";
    public static readonly string FREE_CHEST_NOTIFICCATION = "Your free pack is ready and is waiting for you. Hurry up and open it to get awesome rewards.";
    public static readonly string NURTURE_COMLETED_NOTIFICCATION = "Your {0} puppy is ready to explore the world, take a look at it now.";
    /// <summary>
    /// Several notification texts here contain typographic quotes and apostrophes (‘ ’), which are
    /// not ASCII. The source file must be saved in an encoding that keeps them, such as UTF-8, or
    /// they will be corrupted. {0} and {1} take the two dogs' names.
    /// </summary>
    public static readonly string BREEDING_COMLETED_NOTIFICCATION = "{0} and {1} -‘s beautiful story has ended, let’s see their puppy.";
    /// <summary>
    /// {0} takes the quest's name. The daily quest, breeding, food, oven, visit and daily chest
    /// texts that follow take no placeholder.
    /// </summary>
    public static readonly string STORY_QUEST_COMPLETED_NOTIFICCATION = "Dogs have finished the quest {0}, hurry up to find out, what happens next.";
    public static readonly string DAILY_QUEST_REMAINING_TIME_COMPLETED_NOTIFICCATION = "New Daily quest set is available, don’t miss out the opportunity to get some resources and to occupy your dogs with some dog stuff.";
    public static readonly string BREEDING_AVAILABLE_NOTIFICCATION = "The breeding nest is ready to tell a new love story, hurry up to start it.";
    public static readonly string FOOD_MAKING_COMPLETED_NOTIFICCATION = "Oliver finished making food for your dogs. Come and order more, so that your dogs can grow stronger and to make them happy.";
    public static readonly string OVEN_UPGRADE_COMPLETED_NOTIFICCATION = "Oven is upgraded. Oliver can’t wait to make some food in it.";
    public static readonly string VISIT_THE_GAME_NOTIFICCATION = "Your dogs are missing you, come and see them soon.";
    public static readonly string DAILY_CHEST_NOTIFICCATION = "Your free daily pack is ready and is waiting for you. Hurry up and open it to get awesome rewards.";
    public static readonly string LOGIN_PROGRESS = "Login to save your game progress";
    public static readonly string GAME_SAVED = "Game successfully saved";
    public static readonly string NO_VIDEO_AVAILABLE = "There are no available videos. Try later.";
    /// <summary>
    /// Two selection refusals: one for leaving a slot unfilled and one for trying to pick past the
    /// limit.
    /// </summary>
    public static readonly string OUT_OF_LIMIT = "All slots must be occupied";
    public static readonly string FULL = "You can't select more dogs";
    public static readonly string CONFRIM_BUY_ERROR = "Colision detected, move item!!!!";
    public static readonly string MOVED_REWARD_CREATURE_INVENTORY = "Congratulations! The Dog is in your inventory!";
    public static readonly string FREE_NEST_PANEL_EMPTY = "Nursery is free, breed to grow a new puppy";
    /// <summary>
    /// Holds the same text as nestIsFull near the top. The fields are independent, so editing one
    /// does not change the other.
    /// </summary>
    public static readonly string NEST_IS_FULL = "Breeding nest is occupied";
    public static readonly string NEST_IS_EMPTY = "Breeding nest is free";
    
    public static readonly string BREEDING =  "Breeding";
    public static readonly string IS_BREEDING = "Is Breeding";
    public static readonly string NURTURING = "Nurturing";
    public static readonly string BREEDING_DOTTED = "Breeding...";
    /// <summary>
    /// Both messages report that the nursery is occupied. The longer one also states that the card
    /// went to inventory, so a caller chooses it when that actually happened.
    /// </summary>
    public static readonly string BUSKET_IS_FULL = "Nursery is occupied. Card added to inventory...";
	public static readonly string NURSERY_IS_OCCUPIED="Nursery is occupied.";
	public static readonly string SELCT_DOG="Please select a dog";
    public static readonly string SELECT_AVATAR = "Please select an avatar";
    public static readonly string CANT_SELCT_LAST_DOG = "Can't select last dog";
	/// <summary>
	/// Each shortage names one resource, so a caller picks the field by the resource that ran out
	/// rather than formatting the resource name in.
	/// </summary>
	public static readonly string OUT_OF_TOKENS="Not enough tokens";
	public static readonly string OUT_OF_BONES="Not enough bones";
	public static readonly string OUT_OF_CARDS="Not enough cards";
	public static readonly string DOG_IS_SAD = "Dog is Sad";
	public static readonly string DOG_IS_HUNGRY = "Dog is Hungry";
	public static readonly string HAVE_NOT_NEST="Buy breeding nest first";
	public static readonly string SUCCESSFULLY_ADDED_TO_BASKET="Successfully added to basket in first room";
    /// <summary>
    /// Display names for five rarity tiers. They are plain strings with no order or numeric value
    /// attached, so any ranking of rarity has to be based on something other than these texts.
    /// </summary>
    public static readonly string RARITY_COMMON = "Common";
    public static readonly string RARITY_UNCOMMON = "Uncommon";
    public static readonly string RARITY_RARE = "Rare";
    public static readonly string RARITY_EPIC = "Epic";
    public static readonly string RARITY_LEGENDARY = "Legendary";
    public static readonly string REWARDS_TEXT = "Rewards";
    public static readonly string REWARD = "Reward";
    public static readonly string DAILY_REWARD = "Daily Reward";
    /// <summary>
    /// Ends with a trailing space, so a number is appended directly; for example, DAY + 3 gives
    /// "Day 3". NEXT_REWARD_IN likewise ends in a space for a time value.
    /// </summary>
    public static readonly string DAY = "Day ";
    public static readonly string COLLECT = "Collect";
    public static readonly string TODAY = "Today";
    public static readonly string TOMORROW = "Tomorrow";
    public static readonly string DAILY_REWARD_DESC = "Come back every day to collect better rewards.";
    public static readonly string NEXT_REWARD_IN = "Next Reward in ";
    public static readonly string GOAL_COMPLETED = "Goal Completed!";
    /// <summary>
    /// Two-line counterpart of GOAL_COMPLETED, and QUEST_COMPLETED_NEW_LINE pairs with
    /// QUEST_COMPLETED the same way.
    /// </summary>
    public static readonly string GOAL_COMPLETED_NEW_LINE = "Goal\nCompleted";
    public static readonly string CHEST_OPENED = "Chest Opened";
    public static readonly string QUEST_SELECT_PETS = "Select Dogs";
	public static readonly string AVATAR_SELECT = "Select Avatar";
    public static readonly string SELECT = "Select";
    public static readonly string QUESTS = "Quests";
    public static readonly string SKIP_INTRO = "Skip Intro";
    public static readonly string SKIP = "Skip";
    public static readonly string SKIP_TUTORIAL = "Skip Tutorial";
    /// <summary>
    /// Tutorial step texts numbered 1 to 6 by their field names. They contain hard \n and \t
    /// characters that appear in the displayed text as line breaks and tabs, and TUTORIAL_ITEM_6
    /// wraps the word Breed in escaped quotes.
    /// </summary>
    public static readonly string TUTORIAL_ITEM_1 = "Welcome to Lovely Pets.Let's get you started with your pet room!";
    public static readonly string TUTORIAL_ITEM_2 = "Buy a baby pet in the shop, \nyou can always give it away for a higher price when it grows up later.";
    public static readonly string TUTORIAL_ITEM_3 = "Buy items and themes \u0003from the shop and cutomize your very own room.";
    public static readonly string TUTORIAL_ITEM_4 = "Lovely Pets is all about caring. Tickle your pets to keep them happy and make sure they have enough food when you leave.";
    public static readonly string TUTORIAL_ITEM_5 = "Elixir will help you get different colorful pets. Just tap on a certain color exlixir before breeding and it will add its color onto your baby pet.";
    public static readonly string TUTORIAL_ITEM_6 = "Click on \"Breed\" button below to breed your\n\t\tadult pets. ";
    public static readonly string BUY_COINS = "Buy Coins";
    public static readonly string COIN = "Coin";
    public static readonly string GROW = "Raise";
    public static readonly string CARD_REQUIRED = "Card required";
    public static readonly string GROWN_TO_MAXIMUM = "Grown to maximum";
    public static readonly string MAX_LEVEL = "Max Level";
    public static readonly string TAP_TO_OPEN = "Tap To Open";
    public static readonly string TAP_TO_CLAIM = "Tap To Claim";
    public static readonly string TAP_TO_STOP = "Tap To Stop";
    public static readonly string TAP_TO_SPIN = "Tap To Spin";
    public static readonly string BUY_DIAMONDS = "Diamonds";
    public static readonly string CHANGE_USER_NAME = "Change User Name";
    public static readonly string CHANGE_ROOM_NAME = "Change Room Name";
    public static readonly string CHANGE_PET_NAME = "Change Pet Name";
    public static readonly string SHOP_TITLE = "Shop";
    public static readonly string HELP = "Help";
    /// <summary>
    /// Help content paired by number, with each HELP_TITLE heading the HELP_DESC of the same
    /// number. The descriptions embed \n\n, \n and \t, so their list layout comes from these
    /// characters.
    /// </summary>
    public static readonly string HELP_TITLE1 = "Lovely Pets Help";
    public static readonly string HELP_DESC1 = "Hi! We hope you enjoy playing Lovely Pets, here you can find some help, get answers on most frequent questions, understand the game basics and a lot more! We'll try to keep this page up to date.";
    public static readonly string HELP_TITLE2 = "What is Lovely Pets?";
    public static readonly string HELP_DESC2 = "Lovely Pets is a game where you can have a lot of cute and nice pets, feed them, play with them, breed them and do a lot more like decorating each of your rooms, buy toys for your pets and many other things to keep your pets happy and the room cool! The more you play the more experience you get, which results in getting you a higher Level and unlocking new cool features! In Lovely Pets you can also visit your Lovely Pets neighbors, feed their pets and clean their rooms, and of course collect your daily rewards.";
    public static readonly string HELP_TITLE3 = "How to earn coins?";
    public static readonly string HELP_DESC3 = "There are plenty of ways to earn coins in Lovely Pets, here are some of them: \n\n1) Collect coins that your dogs generate in your room. The higher Level your dogs are the more coins they are able to generate.\n2) You can get a coin reward buy completing goals.\n\t\t3) Your rooms may get messy anytime. You can receive a coin reward by cleaning them.\n4) You will receive a coin pack for every completed story quest. The amount of coins in the pack will be bigger at higher levels.\n\t\t5) You can also receive some coins by selling your decorations.";
    public static readonly string HELP_TITLE4 = "How do I get more neighbors?";
    public static readonly string HELP_DESC4 = "Here is what you need to do to get more neighbors: \n\t\t\n\t\t1) Click on Neighbors icon (in bottom left part of menu, with a human Silhouette on it)\n\t\t2) Choose the Community tab\n\t\t3) Browse through thousands of people, to choose a neighbor! You can have up to 50 neighbors.";
    public static readonly string HELP_TITLE5 = "How do I spend my coins";
    public static readonly string HELP_DESC5 = "1) Buy some cool decorations and accessories for your pets and rooms, you get brand new cool items on Leveling up.\n2) Your pets need food and you spend your coins on keeping your feeders full.";
    public static readonly string SETTINGS = "Settings";
    public static readonly string GOALS = "Goals";
    public static readonly string TODO = "To Do";
    public static readonly string BREEDING_LAB = "Breeding Lab";
    /// <summary>
    /// Ends with a trailing space, so a time value is concatenated after it.
    /// </summary>
    public static readonly string BREED_TIME = "Breed Time: ";
    public static readonly string FRIENDS = "Neighbors";
    public static readonly string COMMUNITY = "Community";
    public static readonly string PET_LIST = "Pet List";
    public static readonly string PET_NEWS = "Petnews";
    public static readonly string ROOMS = "Rooms";
    public static readonly string ROOM = "Room";
    public static readonly string BREEDING_TIP = "Breeding Tip";
    public static readonly string COLLECTED = "Collected";
    public static readonly string UPGRADE = "Upgrade";
	public static readonly string UPGRADING_DOTTED="Upgrading...";
	public static readonly string UPGRADING="Upgrading";
	/// <summary>
	/// Prompt text that pairs with COLLECTION_INFO_TEXT and COLLECTION_BTN_TEXT below; none of the
	/// three takes a placeholder.
	/// </summary>
	public static readonly string NOT_SURE_TEXT="Not sure what to breed?";
    public static readonly string COLLECTION_INFO_TEXT = "Collect cards to unlock more dogs for breed";
    public static readonly string COLLECTION_BTN_TEXT = "Dog Collection";

    public static readonly string UNLOCK_MORE_DOGS = "Unlock More Dogs";
    public static readonly string FRIENDINFO_TEXT= "Dummy info text";
    public static readonly string GIFT_LEFT_TEXT= "Gifts left";
    /// <summary>
    /// These empty-state texts carry hard \n breaks, so each shows on two lines whatever the
    /// label's width.
    /// </summary>
    public static readonly string EMPTY_QUEST_DOG_TEXT= "You don`t have any dog \nat the moment";
    public static readonly string EMPTY_GOALS_TEXT= "Level up to unlock more goals";
    public static readonly string EMPTY_QUESTS_TEXT= "Level up to unlock more quests";
    public static readonly string EMPTY_MALE_PETS_TEXT= "You don`t have any \n male dog";
    public static readonly string EMPTY_FEMALE_PETS_TEXT= "You don`t have any \n female dog";
    public static readonly string NEW_DOG= "New Dog";
	public static readonly string OPEN_CHEST= "Open chest";
	public static readonly string PICK_A_DOG= "Pick a dog";
	public static readonly string IN_PROGRESS= "In progress";
    public static readonly string COMPLETED = "Completed";
    public static readonly string CLAIM = "Claim";
    public static readonly string SPIN_THE_WHEEL = "See the puppy";
    public static readonly string YOU_WILL_SPIN = "You will spin";
    public static readonly string CLAIMED = "Claimed";
    public static readonly string START = "Start";
    public static readonly string SUCCESS_CHANCE = "Success chance";
    /// <summary>
    /// PERCENT is just the sign, so a rate is shown by appending it; for example, 80 + PERCENT
    /// gives "80%".
    /// </summary>
    public static readonly string SUCCESS_RATE_PERCENT = "Your dogs need more points.";
    public static readonly string PERCENT = "%";

    public static readonly string DURATION = "Duration";
    public static readonly string SPPEDUP = "Speedup";
    public static readonly string FOR = "for";
    public static readonly string RENAME = "Rename";
    public static readonly string OR = "or";
    public static readonly string BUY_EXP = "Buy XP";
    public static readonly string SELL_PRICE = "Sell price";
    public static readonly string BACK = "Back";
    public static readonly string SELL = "Sell";

    public static readonly string BACK_AFTER = "Back in";
    public static readonly string GO_TO_SHOP = "Go to shop";
    public static readonly string GO= "Go";
    public static readonly string OPEN = "Open";
    public static readonly string ON = "On";
    public static readonly string OFF = "Off";
    public static readonly string HIGH = "High";
    public static readonly string LOW = "Low";
    public static readonly string TUTORIAL="Tutorial";
    public static readonly string SHOW="Show";
    public static readonly string BREED = "Breed";
    public static readonly string LOVE_STORY = "Love Story";
    public static readonly string STORY = "Story";
    public static readonly string DAILY_QUESTS = "Daily Quests";
    public static readonly string LOGS = "Logs";
    public static readonly string NOT_GROWING= "Not growing";
    public static readonly string GROWING = "Growing";
    public static readonly string MALE = "Male";
    public static readonly string FEMALE = "Female";
    public static readonly string ALL = "ALL";
    /// <summary>
    /// Sign-in labels with a hard \n, so the service name always sits on the second line of the
    /// button.
    /// </summary>
    public static readonly string FACEBOOK_SIGN_IN="Sign in with\nFACEBOOK";
    public static readonly string SIGN_OUT="Sign out";
    public static readonly string GOOGLE_SIGN_IN="Sign in with\nGOOGLE+";
    public static readonly string GOOGLE_SIGN_OUT="Sign out with\nGOOGLE+";
    public static readonly string REMOVE_FRIENDS = "Remove neighbors";
    /// <summary>
    /// The empty-list text contains a line break, and ADD_FRIENDS_BTN_LABEL is the separate button
    /// caption.
    /// </summary>
    public static readonly string ADD_FRIENDS="There are no neighbors in your list.\nAdd them now!";
    public static readonly string ADD_FRIENDS_BTN_LABEL="Add neighbors";
    public static readonly string VISIT = "Visit";
    public static readonly string REMOVE = "Remove";
    public static readonly string VISITED = "Visited!";
    public static readonly string ADD = "Add";
    public static readonly string YOU = "You";

    public static readonly string BREED_HOUSE = "Breed House";
    public static readonly string NURSERY = "Nursery";
    /// <summary>
    /// SUCCESSED and SUCCESS are distinct words with different spelling and punctuation, so picking
    /// one field over the other changes what the player reads.
    /// </summary>
    public static readonly string SUCCESSED = "Succeded!";
    public static readonly string SUCCESS = "Success";
    public static readonly string MOVE_TO_NURSERY = "Spin the wheel";

    public static readonly string BREED_ROOM_IS_EMPTY = "Breed room is empty";
    public static readonly string NEST_EMPTY = "Nest is empty";
    public static readonly string EMPTY_NURSERY = "Nursery is empty";
    public static readonly string READY = "Ready!";
    public static readonly string NEXT_QUEST = "Next Quest";
    public static readonly string PLACE = "Place";
    public static readonly string HAPPY = "Happy";
    public static readonly string HUNGER = "Hunger";
    public static readonly string FOCUS = "Focus";
    public static readonly string GIVE = "Give";
    public static readonly string MOVE = "Move";
    public static readonly string STORE_DECOR_BTN = "Store";
    public static readonly string INFO = "Info";
    public static readonly string READY_TO_BREED = "Ready to breed";

    public static readonly string LEFT = "Left";
    public static readonly string RIGHT = "Right";
    public static readonly string LOCKED = "Locked";
    public static readonly string HOME = "Home";

    public static readonly string EXIT = "Exit";
    public static readonly string DOGS_COLLECTED = "Dogs Collected";
	public static readonly string LOADING= "Loading";
    public static readonly string REQUEST = "Request";
    public static readonly string DONT_HAVE_REQUESTS_FOR_NOW = "You don't have any request for now";
    /// <summary>
    /// Holds bracketed markup tags around the words " more for " and no placeholder. It is meant to
    /// be concatenated between other values, and the tags only take effect in a label that parses
    /// them.
    /// </summary>
    public static readonly string MORE_FOR = "[c][77593A] more for [-][/c]";
    /// <summary>
    /// Starts with a space, so it is appended directly after a number; for example, 120 + PTS gives
    /// "120 pts".
    /// </summary>
    public static readonly string PTS = " pts";
    public static readonly string ACCEPT = "Accept";
    /// <summary>
    /// Label text ending in a colon with no trailing space, so a value concatenated straight after
    /// it touches the colon.
    /// </summary>
    public static readonly string SUPPORT_KEY = "Support Key:";
    public static readonly string VERSION = "Version:";
    public static readonly string QUEST_COMPLETED = "Quest Completed";
    public static readonly string WAITING_FOR_RESPONSE = "Waiting...";
    /// <summary>
    /// Two states of one request: the first is shown to the player who received it, the second to
    /// the one who sent it.
    /// </summary>
    public static readonly string HAS_SENT_YOU_FRIEND_REQUEST = "Neighbor request";
    public static readonly string YOU_HAVE_SENT_FRIEND_REQUEST = "Neighbor request sent";
    public static readonly string INVITE = "Invite";
    public static readonly string INVITE_FRIENDS = "Invite neighbors";
    public static readonly string GIFT = "Gift";
    public static readonly string CONNECT = "Connect";
    public static readonly string GET_FREE = "Get Free";
    public static readonly string FREE_SPEED_UP = "Free Speedup";
    public static readonly string ROTATE = "Rotate";
    public static readonly string SENT_YOU_A_GIFT = "Sent you a gift";
    public static readonly string FIND_IN_COMMUNITY = "Find in community";
    public static readonly string NEXT_IN = "Next in: ";
    public static readonly string CHOOSE_A_PROFILE_PICTURE = "Choose a profile picture";
    public static readonly string SELECT_A_PICTURE = "Select a picture from the list";
    public static readonly string SUCCESSFULLY_SENT_FRIEND_REQUEST = "Successfully sent";
    public static readonly string SUCCESSFULLY_ACCEPTED_FRIEND_REQUEST = "Successfully accepted";

    /// <summary>
    /// These messages cover adding, removing and limit cases for neighbor requests.
    /// WARNING_FRIENDS_LIMIT is the only one with a slot, where {0} is the limit.
    /// </summary>
    public static readonly string SUCCESSSFULLY_ADDED_FRINED_REQUESTED = "This user already sent you request, succesfully added to neighbors";
    public static readonly string SUCCESSSFULLY_REMOVED_FRINED_REQUEST = "Successfully removed";
    public static readonly string WARNING_FRIENDS_LIMIT = "This neighbor already have {0} neighbors";
    public static readonly string WARNING_ACCEPTING_REMOVED_REQUEST = "Request removed, can't accept";
    public static readonly string LV = "LV.";
    public static readonly string LATER = "Later";
    public static readonly string ADULT_DOG_REQUIRED = "Adult Dog required";
    public static readonly string QUEST_BUBBLE_TOP_TEXT = "I have heard you have lots of cute pups.";
    public static readonly string QUEST_BUBBLE_BOTTOM_TEXT = "Can I see them?";
    /// <summary>
    /// QUEST_RETURN_IN ends with a bare colon and RETURN_IN with a colon and a space. Appending
    /// "3m" therefore gives "Will Return in:3m" and "Returns in: 3m" respectively.
    /// </summary>
    public static readonly string QUEST_RETURN_IN = "Will Return in:";
    public static readonly string RETURN_IN = "Returns in: ";
    public static readonly string LEVEL = "Level";
    public static readonly string CHAPTER = "Chapter";
    /// <summary>
    /// Slide texts numbered 1 to 4 by their field names, each a single fixed line with no
    /// placeholder.
    /// </summary>
    public static readonly string CHAPTER_SLIDE_1_TEXT = "Oh hello there! I am Chloe! Thank you for visiting our kindergarten!";
    public static readonly string CHAPTER_SLIDE_2_TEXT = "Children will be happy to see new puppies! They love puppies very much!";
    public static readonly string CHAPTER_SLIDE_3_TEXT = "I hope you have brought many puppies today!";
    public static readonly string CHAPTER_SLIDE_4_TEXT = "Kids are going to be so happy! They cannot wait to play with them!";
    
    /// <summary>
    /// Intro lines for the two quest types. NEW_QUEST_AVAILABLE_IN ends with a trailing space so a
    /// remaining time can be appended.
    /// </summary>
    public static readonly string LOVE_STORY_TITLE = "The more dogs we have, more fun we will have. Breed your dogs to get new ones.";
    public static readonly string DAILY_QUEST_TITLE = "Raising dogs is very tiring for both you and the dogs. Take a time out, the rest is important too.";
    public static readonly string FINISHED_ALL_DAILY_QUESTS = "You`ve finished all quests for today!";
    public static readonly string NEW_QUEST_AVAILABLE_IN = "New quests available in: ";

    public static readonly string FREE_START = "Free Start";
    /// <summary>
    /// Fixed texts for the oven's order limit and for a room upgrade. The upgrade toast states a
    /// gain of one more dog, a number that no placeholder can change.
    /// </summary>
    public static readonly string OVEN_LAST_CONTRACT = "Max order reached";
    public static readonly string ROOM_UPGRADE_TOAST = "Now you can keep one more dog in this room";

}
