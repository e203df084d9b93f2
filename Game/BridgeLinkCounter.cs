/*
 * Maps every BridgeLinkType value to a count and starts each count at zero, so a lookup for any
 * type succeeds.
 */
using System;
using System.Collections.Generic;

public class BridgeLinkCounter : Dictionary<BridgeLinkType, int>
{
	public BridgeLinkCounter()
	{
		this.SetZero();
	}

	public void SetZero()
	{
		foreach (object value in Enum.GetValues(typeof(BridgeLinkType)))
		{
			BridgeLinkType linkType = (BridgeLinkType)value;
			this[linkType] = 0;
		}
	}
}
