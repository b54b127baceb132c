/*
 * Reads one inventory tier: id, bird and item limits, and expansion price. A missing birds_limit
 * defaults to 10; the other fields default to 0.
 */
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using util;

namespace data
{
	public class InventoryTypeData
	{
		public int id;
		public int maxBirds;
		public int maxItems;
		public int expandPrice;

		public InventoryTypeData (IDictionary json)
		{
			id = util.Util.OptInt (json, "id", 0);
			maxBirds = util.Util.OptInt (json, "birds_limit", 10);
			maxItems = util.Util.OptInt (json, "items_limit", 0);
			expandPrice = util.Util.OptInt (json, "expand_feather", 0);
		}
	}
}
