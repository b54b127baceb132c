/*
 * Orders food contracts by ascending level only, so level 2 sorts before 5 and equal levels
 * compare as 0.
 */
using System.Collections.Generic;
using data;

namespace data
{
	public class FoodContractsComparator : IComparer<FoodContractData>
	{
		public int Compare(FoodContractData object1, FoodContractData object2)
		{
			if (object1.level < object2.level)
			{
				return -1;
			}
			else if (object1.level > object2.level)
			{
				return 1;
			}

			return 0;
		}
	}
}
