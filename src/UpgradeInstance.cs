/*
 * Serializable upgrade record whose id and value are copied from an UpgradeInfo's Type and
 * DefaultValue when it is constructed.
 */
using System;

[Serializable]
public class UpgradeInstance
{
	public int id;
	public float value;

	public UpgradeInstance(UpgradeInfo info)
	{
		id = info.Type;
		value = info.DefaultValue;
	}
}
