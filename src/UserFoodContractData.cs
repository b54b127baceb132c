/*
 * Holds one food contract of the user: its ids, the produced amount and two remaining times. It is
 * built either from a payload dictionary or from explicit values.
 */
using System.Collections;
using util;

public class UserFoodContractData
{
	public int id;
	public float producedFood;
	public int foodProduceRemainingTime;
	public int contractId;
	public int upgradeRemainingTime;


	public UserFoodContractData(IDictionary data)
	{
		id = util.Util.OptInt(data, "user_food_contract_id", 0);
		// amount is read through OptInt and stored in the float field.
		producedFood = util.Util.OptInt(data, "amount", 0);
		foodProduceRemainingTime = util.Util.OptInt(data, "remaining_time", 0); 
		contractId = util.Util.OptInt(data, "food_contract_id", 0);
		upgradeRemainingTime = util.Util.OptInt(data, "upgrade_remaining_time", 0);
	}

	/// <summary>
	/// upgradeRemainingTime is not set here, so it keeps its default of 0.
	/// </summary>
	public UserFoodContractData(int id, float producedFood, int foodProduceRemainingTime, int contractId)
	{
		this.id = id;
		this.producedFood = producedFood;
		this.foodProduceRemainingTime = foodProduceRemainingTime;
		this.contractId = contractId;
	}
}
