/*
 * Builds a daily reward entry by passing the nested "rewards" dictionary to the RewardData base
 * constructor; day and rewardType are not set here.
 */
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using util;
using manager;
using data;

public class DailyRewardData : RewardData
{
    public static readonly string ORDINARY = "ordinary";
    public static readonly string ROULETTE = "roulette";

    public string day;
    public string rewardType;

    public DailyRewardData(IDictionary dailyRewardData) : base((IDictionary)dailyRewardData["rewards"])
    {
    }
}
