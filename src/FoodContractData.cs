/*
 * Parses one food contract level from a JSON dictionary, converting minute values to seconds and
 * keeping only positive costs.
 */
using System.Collections;
using System.Collections.Generic;
using util;

public class FoodContractData
{
    public int id;
    public int level;
    public int unlockLevel;
    public int upgradeCost;
    public string upgradeCurrency;
    public int upgradeTime; // sec
    public int food;
    public int duration; // sec
    public List<int> costs = new List<int>(); 

    public FoodContractData(IDictionary data)
    {
        level = Util.OptInt(data, "level", 0);
        unlockLevel = Util.OptInt(data, "unlock_level", 0);
        upgradeCost = Util.OptInt(data, "upgrade_cost", 0);
        upgradeCurrency = Util.OptString(data, "upgrade_currency");
        // The JSON value is in minutes, so 5 becomes 300 seconds.
        upgradeTime = Util.OptInt(data, "upgrade_time", 0) * 60;
        food = Util.OptInt(data, "food", 0);
        // Duration may be fractional minutes: 1.5 gives 90 seconds, and the int cast truncates any
        // remainder toward zero.
        duration = (int)(Util.OptFloat(data, "duration", 0) * 60);
        IList costListJson = (IList)data["costs"];
        int costInt;
        // Zero and negative costs are dropped, so costs can be shorter than the JSON list and its
        // indexes may not match the JSON positions.
        foreach (var cost in costListJson)
        {
            costInt = int.Parse(cost.ToString());
            if (costInt > 0)
            {
                costs.Add(costInt);
            }
        }
    }
}
