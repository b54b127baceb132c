/*
 * Turns one reward entry into a type string plus a RewardValue. The JSON constructor accepts three
 * shapes. One is a value object with id and count. Another is a value object holding food, coin,
 * diamond or bone lists, plus a top-level rewards_count. The last is a bare number, which the
 * catch stores as count. The CardData constructor fills the same fields and builds matching JSON
 * for asJson. Clone returns a new object but shares asJson, containerData and the secondaryRewards
 * dictionary with the source.
 */
using data;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class RewardData {
	public string type;

	public RewardValue valueObject = new RewardValue();
	
	public RewardData(IDictionary rewardData) //type value
	{
		// Stored before parsing, so the raw dictionary is kept even when the try block fails part
		// way.
		asJson = rewardData;
		type = util.Util.OptString(rewardData, "type");
		try
		{			
			// When value is a number rather than a dictionary, this cast throws and the catch
			// reads the number as count. For example, {"type":"coin","value":50} gives count 50.
			if (((IDictionary)rewardData [ "value" ]).Contains ("id"))
			{		
				valueObject.id = int.Parse(((IDictionary)rewardData [ "value" ]) [ "id" ].ToString());
				// id is assigned before count is parsed, so a bad count sends control to the catch
				// with id already set.
				valueObject.count = int.Parse(((IDictionary)rewardData [ "value" ]) [ "count" ].ToString());				
			}
			else 
			{
				System.Collections.Generic.List<object> jsonContainer = null;
				if (((IDictionary)rewardData [ "value" ]).Contains("food"))
				{
					jsonContainer =(System.Collections.Generic.List<object>) ((IDictionary)rewardData [ "value" ]) ["food"];
					// Each JSON list element is turned into an int through ConverObjectToInt. Any
					// element whose text is not a whole number throws and ends in the catch.
					valueObject.secondaryRewards.Add("food", jsonContainer.ConvertAll<int>(ConverObjectToInt));					
				}
				
				if (((IDictionary)rewardData [ "value" ]).Contains("coin"))
				{
					jsonContainer =(System.Collections.Generic.List<object>) ((IDictionary)rewardData [ "value" ]) ["coin"];
					valueObject.secondaryRewards.Add("coin", jsonContainer.ConvertAll<int>(ConverObjectToInt));					
				}
				
				if (((IDictionary)rewardData [ "value" ]).Contains("diamond"))
				{
					jsonContainer =(System.Collections.Generic.List<object>) ((IDictionary)rewardData [ "value" ]) ["diamond"];
					valueObject.secondaryRewards.Add("diamond", jsonContainer.ConvertAll<int>(ConverObjectToInt));					
				}
								
				if (((IDictionary)rewardData [ "value" ]).Contains("bone"))
				{
					jsonContainer =(System.Collections.Generic.List<object>) ((IDictionary)rewardData [ "value" ]) ["bone"];
					valueObject.secondaryRewards.Add("bone", jsonContainer.ConvertAll<int>(ConverObjectToInt));					
				}
				
				
				// rewards_count is read from the outer dictionary, not from value. A failure here
				// reaches the catch after the lists have already been added.
				valueObject.rewardsCount = int.Parse(rewardData["rewards_count"].ToString());

			}
		}
		catch (System.Exception e)
		{			
			valueObject.count = (int)util.Util.OptFloat(rewardData, "value");
		}
		
		
	}
	
	public RewardData()
	{
		
	}
	
	/// <summary>
	/// Card rewards sometimes return count of cards to drop. Use this constructor to create card reward objects
	/// </summary>
	/// <param name="data"></param>
	public RewardData(CardData data)
	{
		type = RewardManager.TYPE_CARD;
		valueObject.id = data.id;
		valueObject.count = data.count;
		containerData = data;
		// id and count are written as quoted strings. The JSON constructor parses either form
		// through ToString and int.Parse, so the round trip holds.
		string json = "{\"type\":\"" + type + "\",\"value\":{\"id\":\"" + valueObject.id + "\",\"count\":\"" + valueObject.count + "\"}}";
		asJson = (IDictionary)Json.Deserialize (json);		                                                 
	}
	
	public ObjectData containerData{get;set;}
	
	public IDictionary asJson{get;set;}


	
	public static int ConverObjectToInt (object obj)
	{
		return 	int.Parse(obj.ToString());
	}
	
	public RewardData Clone ()
	{
		RewardData newObj = new RewardData();
		newObj.type = type;
		newObj.containerData = containerData;
		newObj.asJson = asJson;
		newObj.valueObject = valueObject.Clone();
		return newObj;
	}
	
	public class RewardValue
	{
		public int id;
		public int count;
		public Dictionary <string, System.Collections.Generic.List<int>> secondaryRewards = new Dictionary <string, System.Collections.Generic.List<int>> ();
		/// <summary>
		/// Stays 1 unless the list-shaped value sets it.
		/// </summary>
		public int rewardsCount = 1;
		
		public RewardValue ()
		{
			
		}
		
		public RewardData.RewardValue Clone ()
		{
			RewardData.RewardValue newObj = new RewardData.RewardValue();
			newObj.id = id;
			newObj.count = count;
			// The dictionary is shared, not copied, so edits to a clone's reward lists also show
			// in the original.
			newObj.secondaryRewards = secondaryRewards;
			newObj.rewardsCount = rewardsCount;
			return newObj;
		}
	}
}
