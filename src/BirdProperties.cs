/*
 * Holds a bird's egg type and colour list. The dictionary constructor passes 1 as the egg-type
 * default, and uses an empty list when the dictionary or its "colours" key is missing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using util;

public struct BirdProperties
{
	public IList colors;
	public int eggType;

	public BirdProperties(IDictionary properties)
	{
		eggType = Util.OptInt(properties, "egg_type", 1);
		
		if (properties != null)
		{
			if (properties.Contains("colours"))
			{
				colors = (IList)properties["colours"];
			}
			else
			{
				colors = new List<object>();
			}
		}
		else
		{
			colors = new List<object>();
		}
	}

	public BirdProperties(IList colors, int eggType = 0)
	{
		this.colors = colors;
		this.eggType = eggType;
	}
}
