// Stand-in for the game's server: the world it keeps in memory (users with their cages, pets,
// items, themes, currencies, quests, chests, offers, gifts and friends; clans with their chat) and the
// data set's tables, with the JSON records built in the shapes the game's data classes read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using J = System.Collections.Generic.Dictionary<string, object>;
using L = System.Collections.Generic.List<object>;

namespace GameServer
{
	public class Cage
	{
		public int Id, CageId = 1, Order, Level = 1;
		public string Name = "";
		public bool Dirty;
		public L Pets = new L(), Items = new L(), Themes = new L();
	}

	public class User
	{
		public int Id, Level = 1, Money, Feather, Food, Bone, ClanId, Review, Chapter = 1;
		public long Exp;
		public string Name = "Player", Avatar = "1", Device = "", Google = "", Fb = "", DailyClaimed = "";
		public int DailyCount;
		// Unix times (0: none): when the wait for helping friends and the wait for new daily quests end.
		public long HelpUntil, DailyUntil;
		public string Registered = DateTime.UtcNow.ToString("yyyy-MM-dd");
		public bool FirstTime = true;
		public List<Cage> Cages = new List<Cage>();
		public L InvPets = new L(), InvItems = new L(), InvThemes = new L(), Gifts = new L(), Inbox = new L(), Elixirs = new L(), Quests = new L(), Offers = new L();
		public Dictionary<int, int> Cards = new Dictionary<int, int>(), Tokens = new Dictionary<int, int>(), Chests = new Dictionary<int, int>();
		public Dictionary<int, J> ChestClaims = new Dictionary<int, J>();
		public List<string> Unlocked = new List<string>(), CompletedCards = new List<string>(), ClaimedGoals = new List<string>(), Helped = new List<string>();
		public List<int> GiftedTo = new List<int>();
		public HashSet<int> Friends = new HashSet<int>();
		public J FoodContract;

		public Cage First { get { return Cages.OrderBy(c => c.Order).First(); } }
	}

	public class Clan
	{
		public int Id, Type = 1, Required, Level = 1, Exp, OwnerId;
		public string Name = "", Icon = "flag-1", Description = "";
		public L Members = new L(), Messages = new L();
		public List<string> Banned = new List<string>();
	}

	public class World
	{
		public readonly J Config, Shop, NewUser, QuestTable, Ads;
		public readonly L Goals, Tutorial, News, ChestTable;
		public readonly Dictionary<int, User> Users = new Dictionary<int, User>();
		public readonly Dictionary<int, Clan> Clans = new Dictionary<int, Clan>();
		public readonly L FriendRequests = new L();
		public static readonly string ResourcesUrl = "http://pets.example/petnew/resources/res_320_480/";
		int nextId = 1000;
		long lastStamp;

		public World(string tables)
		{
			Func<string, object> load = name => Read(File.ReadAllText(Path.Combine(tables, name + ".json")));
			Config = (J)load("config");
			Shop = (J)load("shop");
			NewUser = (J)load("newuser");
			QuestTable = (J)load("quests");
			Goals = (L)load("goals");
			Tutorial = (L)load("tutorial");
			News = (L)load("news");
			ChestTable = (L)load("chests");
			Ads = (J)load("ads");
		}

		public int NextId() { return ++nextId; }

		// Chat timestamps: milliseconds, strictly increasing.
		public string Stamp()
		{
			lastStamp = Math.Max(lastStamp + 1, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
			return lastStamp.ToString();
		}

		// ---- JSON helpers: values as MiniJSON gives them (J, L, long, double, string, bool) ----

		public static object Read(string json)
		{
			if (string.IsNullOrEmpty(json)) return null;
			try { using (var doc = JsonDocument.Parse(json)) return Convert(doc.RootElement); }
			catch (JsonException) { return null; }
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
			case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value));
			case JsonValueKind.Array: return e.EnumerateArray().Select(Convert).ToList();
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number: long l; return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
			}
		}

		public static string Write(object o) { return JsonSerializer.Serialize(o); }

		public static object Copy(object o)
		{
			if (o is J) return ((J)o).ToDictionary(kv => kv.Key, kv => Copy(kv.Value));
			if (o is L) return ((L)o).Select(Copy).ToList();
			return o;
		}

		public static string S(IDictionary<string, object> d, string key, string def = "")
		{
			object v;
			return d != null && d.TryGetValue(key, out v) && v != null ? System.Convert.ToString(v, CultureInfo.InvariantCulture) : def;
		}

		public static long N(IDictionary<string, object> d, string key, long def = 0)
		{
			double r;
			return double.TryParse(S(d, key), NumberStyles.Float, CultureInfo.InvariantCulture, out r) ? (long)r : def;
		}

		public static IEnumerable<J> Each(object list) { return list is L ? ((L)list).OfType<J>() : Enumerable.Empty<J>(); }

		// ---- lookups ----

		public J ShopEntry(string list, string key, string id) { return Each(Shop[list]).FirstOrDefault(e => S(e, key) == id); }

		public User UserOf(Cage cage) { return Users.Values.FirstOrDefault(u => u.Cages.Contains(cage)); }

		public Cage FindCage(string userCageId) { return Users.Values.SelectMany(u => u.Cages).FirstOrDefault(c => c.Id.ToString() == userCageId); }

		// The list holding the record (a cage's or an inventory list) whose key equals id, or null.
		public L FindList(User u, string kind, string key, string id)
		{
			var lists = u.Cages.Select(c => kind == "pets" ? c.Pets : kind == "items" ? c.Items : c.Themes)
				.Concat(new[] { kind == "pets" ? u.InvPets : kind == "items" ? u.InvItems : u.InvThemes });
			return lists.FirstOrDefault(l => Each(l).Any(e => S(e, key) == id));
		}

		public J Find(L list, string key, string id) { return Each(list).FirstOrDefault(e => S(e, key) == id); }

		// A pet anywhere in the world (friends' pets get fed too), with its list.
		public J FindPet(string id, out L list)
		{
			foreach (User u in Users.Values)
			{
				list = FindList(u, "pets", "user_parrot_id", id);
				if (list != null) return Find(list, "user_parrot_id", id);
			}
			list = null;
			return null;
		}

		public int LevelFor(long exp)
		{
			var steps = ((L)Config["leveling"]).Select(v => System.Convert.ToInt64(v)).ToList();
			int level = 1;
			while (level < steps.Count - 1 && exp >= steps[level]) level++;
			return level;
		}

		// ---- new records, copied from the shop's entries plus the user's own keys ----

		public J NewPet(J shop, string name, int gender, string stage, string behaviour, Cage cage)
		{
			var p = (J)Copy(shop);
			p["user_parrot_id"] = NextId().ToString();
			p["name"] = name;
			p["gender"] = gender;
			p["stage"] = stage;
			p["behaviour"] = behaviour;
			p["birthdate"] = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
			p["happiness"] = 100;
			p["hunger"] = 100;
			p["cleanness"] = 100;
			p["age"] = stage == "egg" ? N(shop, "egg_period") * 60 : stage == "teenage" ? N(shop, "teen_period") * 60 : 0;
			p["state"] = stage == "egg" ? "is_basket" : "";
			p["pet_level"] = "1";
			p["collected_money"] = 0;
			p["current_level_food"] = 0;
			p["current_cage_id"] = cage == null ? 0 : cage.Id;
			p["sell_reward"] = new J { ["type"] = "bone", ["value"] = new J { ["id"] = "0", ["count"] = "0" } };
			return p;
		}

		public J NewItem(J shop, string position, Cage cage)
		{
			var i = (J)Copy(shop);
			i["user_item_id"] = NextId().ToString();
			i["user_cage_id"] = cage == null ? "" : cage.Id.ToString();
			i["position"] = position ?? "x:0,y:0,z:0,rotateY:0,wallIndex:1,onOff:false";
			i["value"] = N(shop, "max_value");
			i["claim_time"] = 0;
			i["usage_count"] = 0;
			return i;
		}

		public J NewTheme(J shop)
		{
			return new J
			{
				["id"] = NextId().ToString(), ["theme_id"] = S(shop, "item_id"), ["type"] = S(shop, "type"), ["name"] = S(shop, "name"),
				["bundle_name"] = S(shop, "bundle_name"), ["bundle_version"] = N(shop, "bundle_version"),
				["price_coins"] = N(shop, "price"), ["price_feathers"] = N(shop, "buy_price_feather"),
			};
		}

		public Cage NewCage(User u, int cageId)
		{
			var cage = new Cage { Id = NextId(), CageId = cageId, Order = u.Cages.Count == 0 ? 0 : u.Cages.Max(c => c.Order) + 1 };
			foreach (object t in (L)NewUser["themes"]) cage.Themes.Add(NewTheme(ShopEntry("themes", "item_id", t.ToString())));
			u.Cages.Add(cage);
			return cage;
		}

		public User NewUserRecord(int id)
		{
			var u = new User { Id = id > 0 ? id : NextId() };
			u.Name = "Player " + u.Id;
			u.Money = (int)N(NewUser, "money");
			u.Feather = (int)N(NewUser, "feather");
			u.Food = (int)N(NewUser, "food");
			u.Bone = (int)N(NewUser, "bone");
			Cage cage = NewCage(u, 1);
			cage.Dirty = true;
			foreach (J it in Each(NewUser["items"])) cage.Items.Add(NewItem(ShopEntry("items", "item_id", S(it, "item_id")), S(it, "position"), cage));
			foreach (J p in Each(NewUser["pets"]))
				cage.Pets.Add(NewPet(ShopEntry("parrots", "parrot_id", S(p, "parrot_id")), S(p, "name"), (int)N(p, "gender"), S(p, "stage"), S(p, "behaviour", "1"), cage));
			foreach (J p in Each(cage.Pets)) u.Unlocked.Add(S(p, "parrot_id"));
			foreach (KeyValuePair<string, object> c in (J)NewUser["cards"]) u.Cards[int.Parse(c.Key)] = System.Convert.ToInt32(c.Value);
			int quest = 0;
			foreach (J q in Each(QuestTable["daily"])) u.Quests.Add(NewQuest(q, "daily", 0, quest++ == 0));
			quest = 0; // one story quest is current: the first of the first chapter
			foreach (KeyValuePair<string, object> chapter in (J)QuestTable["story"])
				foreach (J q in Each(chapter.Value)) u.Quests.Add(NewQuest(q, "story", int.Parse(chapter.Key), quest++ == 0));
			foreach (J c in Each(ChestTable).Where(c => S(c, "type") == "free" || S(c, "type") == "daily"))
				u.ChestClaims[(int)N(c, "chest_id")] = new J
				{
					["chest_id"] = N(c, "chest_id"), ["level"] = N(c, "level"), ["user_chest_claim_id"] = NextId(), ["remaining_time"] = 0,
					["is_opened"] = 0, ["max_count"] = 1, ["curront_count"] = 0,
				};
			foreach (J o in Each(NewUser["offers"]))
				u.Offers.Add(new J
				{
					["user_offer_id"] = NextId().ToString(), ["name"] = S(o, "name"), ["description"] = S(o, "description"),
					["reward"] = o["reward"], ["until"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + N(o, "duration"),
				});
			// the oven comes with the first contract, idle until food is ordered
			u.FoodContract = new J { ["user_food_contract_id"] = NextId(), ["food_contract_id"] = 1, ["amount"] = 0, ["remaining_time"] = 0, ["upgrade_remaining_time"] = 0 };
			Users[u.Id] = u;
			return u;
		}

		J NewQuest(J table, string type, int chapter, bool current)
		{
			var q = (J)Copy(table);
			q["user_quest_id"] = NextId();
			q["type"] = type;
			q["chapter_id"] = chapter;
			q["is_current_quest"] = current ? 1 : 0;
			q["is_started"] = 0;
			q["is_completed"] = 0;
			q["remaining_time"] = 0;
			q["success_percent"] = 0;
			q["quest_input_data"] = new L();
			return q;
		}

		// ---- records the game reads ----

		public J FullCage(Cage c)
		{
			User owner = UserOf(c);
			J cage = SummaryCage(c);
			cage["user_id"] = owner == null ? "0" : owner.Id.ToString();
			cage["dirty"] = c.Dirty ? 1 : 0;
			cage["cageChestMoneyIsUsed"] = 1;
			cage["from_embed"] = 0;
			cage["bundle_name"] = "room";
			cage["bundle_version"] = 1;
			cage["screen_width"] = 800;
			cage["screen_height"] = 480;
			cage["items"] = c.Items;
			cage["exp"] = 0;
			return cage;
		}

		public J SummaryCage(Cage c)
		{
			return new J
			{
				["user_cage_id"] = c.Id.ToString(), ["cage_id"] = c.CageId, ["name"] = c.Name, ["cage_order"] = c.Order.ToString(),
				["level"] = c.Level, ["max_parrot"] = 6, ["parrots"] = c.Pets, ["themes"] = c.Themes,
			};
		}

		// The first-name shape of FriendData, used for friends, neighbours and searches.
		public J FriendRecord(User u)
		{
			return new J
			{
				["uid"] = u.Id.ToString(), ["first_name"] = u.Name, ["last_name"] = "", ["pic_url"] = "", ["picture"] = u.Avatar,
				["fb_id"] = u.Fb, ["experience"] = u.Exp, ["level"] = u.Level,
			};
		}

		public J ClanRecord(Clan c)
		{
			return new J
			{
				["id"] = c.Id, ["name"] = c.Name, ["icon"] = c.Icon, ["description"] = c.Description, ["clan_type_id"] = c.Type,
				["required_rating"] = c.Required, ["level"] = c.Level, ["exp"] = c.Exp, ["owner_id"] = c.OwnerId,
				["current_coin"] = 0, ["current_elixir"] = 0, ["members"] = c.Members, ["banned_users"] = c.Banned,
			};
		}

		public J Message(Clan c, string type, User sender, string text, string target, string targetId, J extra)
		{
			var m = new J
			{
				["message_id"] = NextId().ToString(), ["timestamp"] = Stamp(), ["type"] = type, ["sender_name"] = sender.Name,
				["sender_user_id"] = sender.Id.ToString(), ["message"] = text ?? "", ["target_name"] = target ?? "",
				["target_user_id"] = targetId ?? "", ["role"] = "", ["extra_object"] = extra,
			};
			c.Messages.Insert(0, m);
			return m;
		}

		// Newest first, as the chat reads them.
		public L MessagesAfter(Clan c, string stamp)
		{
			double after;
			double.TryParse(stamp, NumberStyles.Float, CultureInfo.InvariantCulture, out after);
			return c == null ? new L() : Each(c.Messages).Where(m => double.Parse(S(m, "timestamp"), CultureInfo.InvariantCulture) > after).Cast<object>().ToList();
		}

		public J UserInfo(User u)
		{
			Cage first = u.First;
			EndHelpWait(u);
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			var info = new J
			{
				["uid"] = u.Id.ToString(), ["first_name"] = u.Name, ["last_name"] = "", ["pic_url"] = "", ["picture"] = u.Avatar,
				["fb_id"] = u.Fb, ["google_plus_id"] = u.Google, ["registration_date"] = u.Registered,
				["level"] = u.Level, ["experience"] = u.Exp, ["money"] = u.Money, ["feather"] = u.Feather, ["food"] = u.Food, ["bone"] = u.Bone,
				["first_time"] = u.FirstTime ? 1 : 0, ["open_chest"] = 0, ["has_easter_basket"] = 0,
				["has_gift_box"] = u.Cages.SelectMany(c => Each(c.Items)).Concat(Each(u.InvItems)).Any(i => S(i, "type") == "gift_box") ? 1 : 0,
				["inventory"] = 1, ["app_review_state"] = u.Review, ["last_claimed_reward_day"] = DailyDay(u),
				["current_chapter_id"] = u.Chapter, ["server_time"] = now,
				["daily_rewards"] = NewUser["daily_rewards"],
				["user_cages"] = new[] { first }.Concat(u.Cages.Where(c => c != first).OrderBy(c => c.Order)).Select(SummaryCage).ToList(),
				["user_themes"] = u.Cages.SelectMany(c => Each(c.Themes)).Concat(Each(u.InvThemes)).Select(t => new J { ["theme_id"] = S(t, "theme_id") }).ToList(),
				["elixirs"] = u.Elixirs,
				["unlocked_pet_ids"] = u.Unlocked,
				["completed_card_ids"] = u.CompletedCards,
				["completed_goals"] = string.Join(",", u.ClaimedGoals),
				["user_cards"] = u.Cards.Select(c => new J { ["card_id"] = c.Key, ["count"] = c.Value }).ToList(),
				["user_tokens"] = u.Tokens.Select(t => new J { ["token_id"] = t.Key, ["count"] = t.Value }).ToList(),
				["user_items_count"] = u.Cages.SelectMany(c => Each(c.Items)).Concat(Each(u.InvItems)).GroupBy(i => S(i, "item_id"))
					.Select(g => new J { ["item_id"] = g.Key, ["item_count"] = g.Count() }).ToList(),
				["user_gifts"] = u.Gifts,
				["user_sent_gifts_info"] = new J { ["remaining_time_for_gifting_phase"] = 0, ["receiver_ids"] = u.GiftedTo },
				["friends_help_info"] = new J { ["remaining_time"] = Math.Max(0, u.HelpUntil - now), ["friend_ids"] = u.Helped },
				// end_date: the seconds the offer has left
				["user_offers"] = Each(u.Offers).Where(o => N(o, "until") > now).Select(o => new J
				{
					["user_offer_id"] = o["user_offer_id"], ["name"] = o["name"], ["description"] = o["description"], ["reward"] = o["reward"],
					["end_date"] = N(o, "until") - now,
				}).ToList(),
				["food_contract"] = Oven(u),
			};
			Clan clan;
			if (Clans.TryGetValue(u.ClanId, out clan)) info["clan"] = ClanRecord(clan);
			return new J
			{
				["user_info"] = info,
				["current_cage"] = FullCage(first),
				["config"] = Config,
				["friends"] = new[] { u }.Concat(u.Friends.Where(Users.ContainsKey).Select(f => Users[f])).Select(FriendRecord).ToList(),
				["friend_requests"] = Each(FriendRequests).Where(r => N(r, "from") == u.Id || N(r, "to") == u.Id).Select(r => RequestRecord(r, u)).ToList(),
				["clan_levels"] = NewUser["clan_levels"],
			};
		}

		public J Contract(string id)
		{
			object c;
			((J)Config["food_contracts"]).TryGetValue(id, out c);
			return c as J;
		}

		// The oven's record with the time its orders have left (until: when the last one ends), the
		// upgrade's (upgrade_until: when it ends) and the food made by now: each second of orders since
		// the last count (at) makes the contract's food over its duration, rounded once the orders end.
		public J Oven(User u)
		{
			J o = u.FoodContract, c = Contract(S(o, "food_contract_id"));
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), until = N(o, "until");
			o["amount"] = System.Convert.ToDouble(o["amount"]) + (double)N(c, "food") * Math.Max(0, Math.Min(now, until) - N(o, "at")) / (N(c, "duration") * 60);
			if (until <= now) o["amount"] = Math.Round((double)o["amount"]);
			o["at"] = now;
			o["remaining_time"] = Math.Max(0, until - now);
			o["upgrade_remaining_time"] = Math.Max(0, N(o, "upgrade_until") - now);
			return o;
		}

		// A wait for helping friends that is over starts the helped list anew.
		public void EndHelpWait(User u)
		{
			if (u.HelpUntil == 0 || u.HelpUntil > DateTimeOffset.UtcNow.ToUnixTimeSeconds()) return;
			u.HelpUntil = 0;
			u.Helped.Clear();
		}

		// The daily reward due today ("1", "2", ... round the table), or "0" once today's is claimed.
		public string DailyDay(User u)
		{
			int days = ((J)NewUser["daily_rewards"]).Count;
			return u.DailyClaimed == DateTime.UtcNow.ToString("yyyy-MM-dd") ? "0" : (u.DailyCount % days + 1).ToString();
		}

		public J RequestRecord(J r, User viewer)
		{
			bool sent = N(r, "from") == viewer.Id;
			User other;
			Users.TryGetValue((int)N(r, sent ? "to" : "from"), out other);
			other = other ?? new User();
			return new J
			{
				["id"] = S(r, "id"), ["user_id"] = other.Id.ToString(), ["name"] = other.Name, ["from_to"] = sent ? "to" : "from",
				["picture"] = other.Avatar, ["level"] = other.Level, ["experience"] = other.Exp,
			};
		}

		// The asset bundles the loading scene and the cage loader walk: every bundle the shop names.
		public J Resources()
		{
			Func<J, J> bundle = e => new J { ["bundle_name"] = S(e, "bundle_name"), ["bundle_version"] = N(e, "bundle_version", 1), ["bundle_type"] = S(e, "type") };
			return new J
			{
				["url"] = ResourcesUrl,
				["birds"] = Each(Shop["parrots"]).GroupBy(p => S(p, "bundle_name")).Select(g => bundle(g.First())).ToList(),
				["items_new"] = Each(Shop["items"]).GroupBy(p => S(p, "bundle_name")).Select(g => bundle(g.First())).ToList(),
				["back_new"] = Each(Shop["themes"]).Select(bundle).ToList(),
				["trash_res"] = NewUser["trash_res"],
				["prologue_res"] = NewUser["prologue_res"],
			};
		}
	}
}
