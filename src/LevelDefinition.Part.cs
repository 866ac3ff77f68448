/*
 * Returns the map list held by the GameModeSetting singleton as every level definition.
 */
using System.Collections.Generic;

public partial class LevelDefinition
{
	public static List<LevelDefinition> GetAllLevelDefinitions()
	{
		return GameModeSetting.instance.MapsToSelectFrom;
	}
}
