/*
 * Gives each resource definition a list of key/value text properties and a way to read one as a
 * float. For any subclass not listed in the attributes above, System.Text.Json falls back to the
 * nearest listed ancestor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Serialization;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToNearestAncestor)]
[JsonDerivedType(typeof(ResearchCoreDefinition), "ResearchCore")]
[JsonDerivedType(typeof(PickaxeInfo), "Pickaxe")]
[JsonDerivedType(typeof(ScannerInfo), "Scanner")]
[JsonDerivedType(typeof(HCDInfo), "HCD")]
[JsonDerivedType(typeof(HeadlampInfo), "Headlamp")]
[JsonDerivedType(typeof(FlashlightInfo), "Flashlight")]
[JsonDerivedType(typeof(RailRunnerInfo), "RailRunner")]
[JsonDerivedType(typeof(PersonalVehicleInfo), "PersonalVehicle")]
[JsonDerivedType(typeof(LaserGunInfo), "LaserGun")]
[JsonDerivedType(typeof(EquippableResourceInfo), "Equippable")]
public partial class ResourceInfo
{
	[Serializable]
	public struct ResourceProperty
	{
		public string key;
		public string value;
	}

	/// <summary>
	/// Keys can repeat, but lookups only ever see the first entry with a given key.
	/// </summary>
	public List<ResourceProperty> properties = new List<ResourceProperty>();

	public bool TryGetPropertyParsed(string key, out float value)
	{
		foreach (ResourceProperty property in properties)
		{
			// The first matching key wins. The invariant culture makes "2.5" give 2.5f on any
			// machine, while "2,5" fails and returns false.
			if (property.key == key)
				return float.TryParse(property.value, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		}
		// A missing key gives 0 and false, the same result as an unparsable value.
		value = 0f;
		return false;
	}
}
