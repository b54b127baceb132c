/*
 * Three fund kinds, numbered zero to two in declaration order.
 */
using UnityEngine;

namespace manager
{
	public enum Funds
	{
		FUND_TYPE_FEATHER,
		FUND_TYPE_COIN,
		FUND_TYPE_FOOD
	}
}
