/*
 * Holds one pet's catalogue and user data, filled from a server JSON dictionary and from shared
 * loaders. Behaviour and speed tables come from DogJsonLoader, animation clips are cached in
 * DataManager's anim dictionary on the main thread, and level and rarity limits come from the
 * user's config data. Age is stored as one of the codes egg, teenage or adult, and many methods
 * branch on it. Period fields are stored in seconds.
 */
using UnityEngine;
using System.Collections;
using MiniJSON;
using System.Collections.Generic;
using loader;
using data;
using System;
using util;
using animation;

namespace data
{
	public class BirdData:GlobalData, FlingerItemData{

		public Texture texture;

		public static int DOG_ADULT_LEVEL = 5;

		// serv data
		public string userBirdId;
		public string birdId;
		public string name;
		public string description;
		public string Url{get;set;}

		public string bundleName;
		public string birthDate;
		public int price;
		public int priceBone;
		public int breedPriceTokens;
		public int sellPriceCoins;
		public int buyPriceFeather;
		public int sellPriceFeather;
		public long ageUpdatedAtMillis;
		public long breedTimeUpdatedAtMillis;
		public long breedRestTimeAtMillis;
		public float eatValue;
		public long breedRestTime;
		public long breedTime;
		public string specie;
		public string specieName;
		public bool fromEmbed;
		/// <summary>
		/// Gender codes are female 0 and male 1. Both gender-string methods treat any value other
		/// than male as female.
		/// </summary>
		public static readonly int female = 0;
		public static readonly int male = female + 1;
		public int gender;

		public string title;
		public string Path{get;set;}
		public int salePercent;
		public int sellExp;
		public int age;
		/// <summary>
		/// Age codes are egg 1, teenage 2 and adult 3.
		/// </summary>
		public static readonly int egg = 1;
		public static readonly int teenage = egg + 1;
		public static readonly int adult = teenage + 1;
		
		
		/// <summary>
		/// These defaults last only for the parameterless constructor; the JSON constructor
		/// overwrites each of them.
		/// </summary>
		public int version = 1;
		public float happy = 3;
		public float dirt = 2;
		public float hunger = 3;	
	
		public int maxValue = 100;
		public int maxValueHappy = 100;	
		public int ageChangeTimeSeconds = 128;
		
		//Egg
		public int breedPeriod;
		public int breedRestPeriod;
		public int teenPeriod;
		public int eggPeriod;
		
		public string dogTextureName;
		
		public IList coloursOriginalList;
		public IList colours;	
		public IList baseColorsNames;
		public int eggType;
		
		public int breedCategory;
		public int breedPriceCoins;
		public static readonly float BABY_SCALE = 0.6f;
		
		public int capacity;		
		public float scale;
		
		public bool canShowNotification;
		public bool fromEgg;
		public RewardData sellReward;
		
		public int tall;
		public int tail;
		public int petLong;
		public int mouth;
		public int ears;
		public int eyes;
		public int nose;
		public int curvytail;
		public int hairy;
		
		public int behavior;
		public string animSpeed;
		public string moveSpeed;
		public IDictionary actionsList;
		public IDictionary curActionsList;
		public IDictionary interruptionsList;
		public IDictionary curSpeedsList;
		public float curBehaviourSpeed;

		public bool isBreeding;
		public bool isBusket;
		public bool inQuest;
		public bool inDailyQuest;

		public int geneId;
		public string geneName;

		public int rarityID;
		
		public int tokenId;
		public int fatherGeneId { get; private set; }
		public int motherGeneId { get; private set; }
		
		public bool isSpine=true;
	
		public bool isPausedTimer;
		public string pauseTimeType;
		public long pauseTimeValue;

		public string animationBase;
		
		public IList<int> coloursPlpl = new List<int>();			
		public IList<string> coloursList = new List<string>();
		
		public string level;
		public int currentLevelFood;
		public string economyType;

		public int cardId;
		public float trainPoint;

		public void CalculateTrainPoint()
		{
			// trainPoint = pointRatioByLevel * level * rarity + pointRatioByRarity * rarity. For
			// example, ratios 2 and 3, level 4 and rarity 2 give 16 + 6 = 22. level must be
			// integer text, or int.Parse throws.
			trainPoint = DataManager.GetInstanse().userData.configData.pointRatioByLevel * int.Parse(level) * rarityID + DataManager.GetInstanse().userData.configData.pointRatioByRarity * rarityID;
		}

		public bool isResLaded=true;
		public bool onlyDogObject;
		public int oldCageId;
		public int cageId;

		public override string GetUserItemId()
		{
			return this.userBirdId;
		}

		/// <summary>
		/// Teenage returns ageChangeTimeSeconds, adult returns breedRestTime, and any other age
		/// returns 0. The result is also stored in pauseTimeValue and pairs with GetPauseTimeType.
		/// </summary>
		public long GetPauseTimeValue()
		{
			if(age == teenage)
			{
					this.pauseTimeValue = this.ageChangeTimeSeconds;
			}else if(age == adult)
			{
				this.pauseTimeValue = this.breedRestTime;
			}else {
				this.pauseTimeValue = 0;
			}

			return this.pauseTimeValue;
		}

		public string GetPauseTimeType()
		{
			if(age == teenage)
			{
				this.pauseTimeType =  "age_remaining_time";
			}else if(age == adult){
				this.pauseTimeType = "breed_remaining_time";
			}else {
				this.pauseTimeType = string.Empty;
			}
			return this.pauseTimeType;
		}

		public BirdData()
		{
		}

		/// <summary>
		/// Keys such as user_parrot_id, gender, stage, price, cleanness and scale are read through
		/// the indexer, so a missing one throws; the others go through the Opt helpers with
		/// defaults. The constructor also needs DogJsonLoader's tables and GlobalScene.instance.
		/// </summary>
		public BirdData(IDictionary birdDataJson)
		{
			userBirdId = birdDataJson ["user_parrot_id"].ToString();
			birdId = birdDataJson ["parrot_id"].ToString();
			name = birdDataJson ["name"].ToString();
			description = Util.OptString(birdDataJson, "description");

			title = birdDataJson ["title"].ToString();
			version = Util.OptInt (birdDataJson, "bundle_version");
			bundleName = Util.OptString(birdDataJson, "bundle_name", "dalmatian");
			dogTextureName = Util.OptString(birdDataJson, "texture", "dalmatian");
			
			gender = int.Parse(birdDataJson ["gender"].ToString());
			maxValue= int.Parse(birdDataJson ["max_value"].ToString());
			maxValueHappy = 100;
			// Integer division happens before the float assignment, so max_value 10 gives eatValue
			// 2, not 2.5.
			eatValue = maxValue/4;
			happy = float.Parse(birdDataJson ["happiness"].ToString());
			
			// hunger must be integer text, since it goes through int.Parse, while happiness and
			// cleanness accept decimals.
			hunger = int.Parse(birdDataJson ["hunger"].ToString());
			birthDate =  birdDataJson ["birthdate"].ToString();
			string ageString = birdDataJson ["stage"].ToString();
			// Unknown stage text leaves age at 0, which matches no age code.
			setAge (ageString);
			sellExp = Util.OptInt(birdDataJson, "sell_exp");
			specie = birdDataJson ["specie"].ToString();
			specieName = birdDataJson ["specie_name"].ToString();
			
			price = int.Parse(birdDataJson ["price"].ToString());
			priceBone = int.Parse(birdDataJson ["price_bone"].ToString());
			breedPriceTokens = Util.OptInt(birdDataJson, "breed_price_tokens");
			buyPriceFeather = Util.OptInt(birdDataJson, "buy_price_feather");
			sellPriceFeather = Util.OptInt(birdDataJson, "sell_price_feather");
			
			salePercent = Util.OptInt(birdDataJson, "sele");
					
			// ageChangeTimeSeconds comes from the "age" key, while the life stage comes from
			// "stage".
			ageChangeTimeSeconds = int.Parse(birdDataJson["age"].ToString());
					
					
			Url = UtilConstants.SHOP_BIRDS_SMALL_URL + birdId + ".png";
			Path = UtilConstants.SHOP_BIRD_SMALL_PATH;
			capacity = Util.OptInt(birdDataJson, "capacity", 1);
			rarityID = Util.OptInt(birdDataJson, "rarity_id");
			
			// Only the first matching state sets a flag, so at most one of the four flags is true
			// after construction.
			if(Util.OptString(birdDataJson, "state").Equals("is_breeding"))
			{
				isBreeding = true;
				
			}else if(Util.OptString(birdDataJson, "state").Equals("is_basket"))
			{
				isBusket = true;
			}else if(Util.OptString(birdDataJson, "state").Equals("in_quest"))
			{
				inQuest = true;
			}else if(Util.OptString(birdDataJson, "state").Equals("in_daily_quest"))
			{
				inDailyQuest = true;
			}
			
			economyType = Util.OptString(birdDataJson, "economy_type");
			dirt = float.Parse(birdDataJson ["cleanness"].ToString());	
			breedRestTime =  Util.OptLong(birdDataJson, "remain_breed_rest_seconds");
			breedTime =  Util.OptLong(birdDataJson, "remain_breed_seconds");

			ageUpdatedAtMillis =  Util.GetUnixTimestamp(DateTime.Now);
			breedRestTimeAtMillis =  Util.GetUnixTimestamp(DateTime.Now);
			breedTimeUpdatedAtMillis =  Util.GetUnixTimestamp(DateTime.Now);

			// Periods arrive in minutes and are stored in seconds; a missing key gives 300
			// minutes, which is 18000 seconds.
			breedPeriod =  Util.OptInt(birdDataJson, "breed_period", 300) * 60;
			breedRestPeriod =  Util.OptInt(birdDataJson, "breed_rest_period", 300) * 60;
			eggPeriod =  Util.OptInt(birdDataJson, "egg_period" ,300) * 60;
			teenPeriod =  Util.OptInt(birdDataJson, "teen_period" ,300) * 60;

			if (birdDataJson.Contains("spine"))
			{
				// With the key present, a null value or any number other than 1 turns isSpine off;
				// without the key it stays true.
				this.isSpine = birdDataJson["spine"] != null && int.Parse(birdDataJson["spine"].ToString()) == 1;
			}

			if(birdDataJson.Contains("breed_category"))
			{
				breedCategory = int.Parse(birdDataJson ["breed_category"].ToString());
			}
			if(birdDataJson.Contains("breed_price_coins"))
			{
				breedPriceCoins = int.Parse(birdDataJson ["breed_price_coins"].ToString());
			}
			// Example: a scale of 0.6 on a screen no larger than the mini-tablet diagonal becomes
			// 0.6 / 0.6 = 1.0 for an adult.
			scale = float.Parse(birdDataJson ["scale"].ToString());
			if(Global.SCREEN_DIAGONAL>UtilConstants.MINI_TABLET_DIAGONAL)
			{
				scale = scale * UtilConstants.SCALE_FOR_BIG_DISPLAYS;
			}

			if(this.age == adult)
			{
				scale = scale / BABY_SCALE;
			}

			#region multiRigidBody
			
			behavior = Util.OptInt(birdDataJson, "behaviour");
			animSpeed = Util.OptString(birdDataJson, "speed_json");
			moveSpeed = Util.OptString(birdDataJson, "move_speed");

			sellReward = new RewardData((IDictionary)birdDataJson["sell_reward"]);

			// The reward count is overwritten with half of price_bone by integer division, so 7
			// becomes 3.
			sellReward.valueObject.count = priceBone / 2;

			// The "interruptions" entry must be read before actionsList is replaced by its own
			// "actions" entry.
			actionsList = (IDictionary)DogJsonLoader.getInstance().GetJsonByName(DogJsonLoader.STANDARD_BEHAVIOUR_NAME);
			interruptionsList = (IDictionary)actionsList["interruptions"];
			actionsList = (IDictionary)actionsList["actions"];

			curActionsList = (IDictionary)DogJsonLoader.getInstance().GetJsonByName(behavior.ToString());
			curBehaviourSpeed = Util.OptFloat(curActionsList, "AnimSpeed");

			curSpeedsList = (IDictionary)DogJsonLoader.getInstance().GetJsonByName(animSpeed);
			
			animationBase = Util.OptString(birdDataJson, "animation_base");
			
			geneId  = Util.OptInt(birdDataJson, "gene");
			fatherGeneId = Util.OptInt(birdDataJson, "father_gene_id");
			motherGeneId = Util.OptInt(birdDataJson, "mother_gene_id");
			geneName = Util.OptString(birdDataJson, "gene_name");
			
			tokenId = Util.OptInt(birdDataJson, "token_id");
			oldCageId = Util.OptInt(birdDataJson, "old_cage_id");
			cageId = Util.OptInt(birdDataJson, "current_cage_id");

			// The check runs inside the main-thread callback, so only the first queued load for an
			// animationBase fills the shared cache.
			GlobalScene.instance.RunOnMainThread(() =>
				{
					if(!DataManager.GetInstanse().anim.ContainsKey(animationBase))
					{
						DataManager.GetInstanse().anim.Add(animationBase,Resources.LoadAll("Animation/Animations/@Anims/"+animationBase+"/"));
					}
				});
		
				
			level = Util.OptString(birdDataJson, "pet_level");
			collectedAmount = Util.OptFloat(birdDataJson, "collected_money");
			currentLevelFood = Util.OptInt(birdDataJson, "current_level_food");
			
			cardId = Util.OptInt(birdDataJson, "card_id");
			#endregion
		}

		/// <summary>
		/// Returns null for any age that is not one of the three codes, such as the 0 left by an
		/// unknown stage.
		/// </summary>
		public string getAgeAsString()
		{
			if(age == egg)
			{
				return "egg";
			}else if(age == teenage)
			{
				return "teenage";
			}else if(age == adult)
			{
				return "adult";
			}
			return null;
		}

		public void setAge(string ageString)
		{
			if(ageString.Equals("teenage"))
			{
				age = teenage;
			}else if(ageString.Equals("egg"))
			{
				age = egg;
			}else if(ageString.Equals("adult"))
			{
				age = adult;
			}
		}

		/// <summary>
		/// Unlike setAge, this returns int.MinValue for unknown text.
		/// </summary>
		public static int convertAge(string ageString)
		{
			if(ageString.Equals("teenage"))
			{
				return teenage;//2
			}else if(ageString.Equals("egg"))
			{
				return egg;//1
			}else if(ageString.Equals("adult"))
			{
				return adult;//3
			}
			return int.MinValue;
		}

		public string getGenderString()
		{
			if(gender == male)
			{
				return "male";
			}
			return "female";
		}

		public static string getGenderSting(int pGender)
		{
			if(pGender == male)
			{
				return "male";
			}
			return "female";
		}
		
		/// <summary>
		/// Uses the coin price when it is above zero, otherwise the feather price. For example,
		/// price 250 with salePercent 20 gives 250 - 50 = 200, truncated by the int cast.
		/// </summary>
		public int getSalePrice()
		{
			if(price>0)
			{
				return (int) (price - price*(salePercent/100.0));
			}else
			{
				return (int) (buyPriceFeather - buyPriceFeather*(salePercent/100.0));
			}
		}
		
		public bool underSale()
		{
			if(salePercent > 0)
			{
				return true;
			}
			return false;
		}

		public bool IsMaleFemaleBirdSpecie()
		{
			if(DataManager.GetInstanse().userData.configData.maleFemaleBirdSpecie.Contains(specie)){
				return true;
			}

			return false;
		}

		/// <summary>
		/// Only the breeding, basket and quest flags block collecting; inDailyQuest does not.
		/// </summary>
		public override bool CanCollect()
		{
			bool result = true;
			if(	isBreeding	||	isBusket	||	inQuest	)
			{
				result = false;
			}

			return result;
		}

		/// <summary>
		/// A rarity missing from dogRarityMaxLevels leaves maxLvl at -1, so the pet never counts as
		/// max level. With a limit of 10, level 10 returns true.
		/// </summary>
		public bool IsMaxLevel()
		{
			var configData = DataManager.GetInstanse().userData.configData;
			var lvl = int.Parse(level);
			var maxLvl = -1;
			
			if(configData.dogRarityMaxLevels.ContainsKey(rarityID.ToString()))
				maxLvl = int.Parse(configData.dogRarityMaxLevels[rarityID.ToString()].ToString());
			return maxLvl != -1 && lvl >= maxLvl;
		}


		public void ChangeAge()
		{
			age = BirdData.teenage;
		}



		/// <summary>
		/// Lists and dictionaries are assigned by reference, so the clone shares them with the
		/// original. Fields such as salePercent, breedTime, sellReward, the state flags, the parent
		/// gene ids and Url are not copied and keep their defaults.
		/// </summary>
		public BirdData clone()
		{
			var curBird = new BirdData();
			curBird.userBirdId = userBirdId;
			curBird.birdId = birdId;
			curBird.name = name;
			curBird.description = description;
			curBird.version = version;
			curBird.bundleName = bundleName;
			curBird.age = age;
			curBird.happy = happy;
			curBird.dirt = dirt;
			curBird.hunger = hunger;
			curBird.birthDate = birthDate;
			curBird.behavior = behavior;
			curBird.animSpeed = animSpeed;
			curBird.moveSpeed = moveSpeed;
			curBird.animationBase = animationBase;
			curBird.title = title;
			curBird.price = price;
			curBird.priceBone = priceBone;
			curBird.breedPriceCoins = breedPriceCoins;
			curBird.rarityID = rarityID;
			curBird.buyPriceFeather = buyPriceFeather;
			curBird.sellPriceFeather = sellPriceFeather;
			curBird.sellExp = sellExp;
			curBird.maxValue = maxValue;
			curBird.maxValueHappy = maxValueHappy;
			curBird.eatValue = eatValue;
			curBird.ageChangeTimeSeconds = ageChangeTimeSeconds;
			curBird.specie = specie;
			curBird.specieName = specieName;
			curBird.dogTextureName = dogTextureName;
			curBird.gender = gender;
			curBird.fromEmbed = fromEmbed;
			curBird.ageUpdatedAtMillis = ageUpdatedAtMillis;
			curBird.breedTimeUpdatedAtMillis = breedTimeUpdatedAtMillis;
			curBird.breedRestTimeAtMillis = breedRestTimeAtMillis;
			curBird.breedRestTime = breedRestTime;
			curBird.scale = scale;
			curBird.eggPeriod = eggPeriod;
			curBird.teenPeriod = teenPeriod;
			curBird.breedPeriod = breedPeriod;
			curBird.colours = colours;
			curBird.coloursPlpl = coloursPlpl;
			curBird.breedCategory = breedCategory;
			curBird.breedPriceCoins = breedPriceCoins;
			curBird.isSpine = isSpine;
			curBird.capacity = capacity;
			curBird.baseColorsNames = baseColorsNames;
			curBird.bundleName = bundleName;
			curBird.version = version;
			curBird.animSpeed = animSpeed;
			curBird.curSpeedsList = curSpeedsList;
			curBird.geneId = geneId;
			curBird.geneName = geneName;
			curBird.tokenId = tokenId;
			curBird.level = level;
			curBird.cageId = cageId;
			curBird.oldCageId = oldCageId;
			
			curBird.interruptionsList = interruptionsList;
			curBird.actionsList = actionsList;
			curBird.curActionsList = curActionsList;
			curBird.curBehaviourSpeed = curBehaviourSpeed;
			
			return curBird;
		}
	}
}
