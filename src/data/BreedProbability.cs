/*
 * Plain holder for a name and egg colour and parent probabilities, with no parsing.
 */
using MiniJSON;
using util;

namespace data
{
	public class BreedProbability
	{
		public float eggColoredProb1;
		public float eggColoredProb2;
		public float eggColoredProb3;
		public float eggParentProb;
		public string name;
	}
}
