/*
 * Reads one breeding rarity tier from JSON: id, rarity id, token cost and duration, each with a
 * default when its key is absent.
 */
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using util;

namespace data
{
	public class BreedingRarity
	{
		public int id;
		public int rarityId;
		public int costInTokens;
		public int duration;

		public BreedingRarity (IDictionary json)
		{
			id = util.Util.OptInt (json, "id", 0);
			// A missing rarity_id falls back to 10, not 0.
			rarityId = util.Util.OptInt (json, "rarity_id", 10);
			costInTokens = util.Util.OptInt (json, "cost_in_tokens", 0);
			duration = util.Util.OptInt (json, "duration", 0);
		}
	}
}
