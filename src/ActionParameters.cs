/*
 * Collects keyed action parameters through chained Append calls; a repeated key makes
 * Dictionary.Add throw, and GetParameters returns the same live dictionary, not a copy.
 */
using System.Collections.Generic;
using Object = System.Object;

public class ActionParameters
{
    private Dictionary<ActionParametersKeys, Object> dictionary = new Dictionary<ActionParametersKeys, Object>();
    
    public ActionParameters()
    {
    }

    public ActionParameters Append(ActionParametersKeys key, Object value)
    {
        dictionary.Add(key, value);
        return this;
    }

    public Dictionary<ActionParametersKeys, Object> GetParameters()
    {
        return dictionary;
    }
}
