using System;
using System.Collections.Generic;
using System.Globalization;

[System.Text.Json.Serialization.JsonPolymorphic(UnknownDerivedTypeHandling = System.Text.Json.Serialization.JsonUnknownDerivedTypeHandling.FallBackToNearestAncestor)]
[System.Text.Json.Serialization.JsonDerivedType(typeof(ResearchCoreDefinition), "ResearchCore")]
public partial class ResourceInfo
{
	[Serializable]
	public struct ResourceProperty
	{
		public string key;
		public string value;
	}

	public List<ResourceProperty> properties = new List<ResourceProperty>();

	public bool TryGetPropertyParsed(string key, out float value)
	{
		foreach (ResourceProperty property in properties)
		{
			if (property.key == key)
				return float.TryParse(property.value, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		}
		value = 0f;
		return false;
	}
}
