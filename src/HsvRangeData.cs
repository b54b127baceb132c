/*
 * Reads a named HSV range set whose JSON "range" array is a flat sequence of min, max pairs,
 * keeping both the raw integers in rangeList and one RangeData per pair in range.
 */
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using util;

public class HsvRangeData
{
    public string name;
    public int[] rangeList;

    public IList<RangeData> range = new List<RangeData>();

    public HsvRangeData(IDictionary json)
    {
        name = Util.OptString(json, "name");

        IList rangeJsonList = (List<object>)json["range"];
        rangeList = new int[rangeJsonList.Count];

        RangeData rangeData = null;

        // Steps by two, so [10, 40, 200, 255] yields ranges (10, 40) and (200, 255); the array
        // needs an even length.
        for (int i = 0; i < rangeJsonList.Count; i += 2)
        {
            rangeList[i] = int.Parse(rangeJsonList[i].ToString());
            rangeList[i + 1] = int.Parse(rangeJsonList[i + 1].ToString());
            rangeData = new RangeData();
            rangeData.min = rangeList[i];
            rangeData.max = rangeList[i + 1];
            range.Add(rangeData);
        }
    }

    public class RangeData
    {
        public int min;
        public int max;
    }
}
