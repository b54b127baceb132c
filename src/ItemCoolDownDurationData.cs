/*
 * Pairs a minimum count with a cooldown time that is read in minutes and stored in seconds, so 2
 * becomes 120.
 */
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using util;

public class ItemCoolDownDurationData
{
    public int minCount;
    public float coolDownDurationTime;

    public ItemCoolDownDurationData(IDictionary data)
    {
        this.minCount = Util.OptInt(data, "min_count", 0);
        this.coolDownDurationTime = Util.OptFloat(data, "remaining_cool_down_time", 0) * 60;
    }
}
