using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SaveState
{
	public const int SaveStateVersion = 1;

	public string name;
	public int day;
	public List<WorldSettingSaveInfo> worldSettings = new List<WorldSettingSaveInfo>();

	[NonSerialized]
	public bool inRAM;

	[Serializable]
	public class GameModeSettingSaveInfo
	{
		public string definitionName;
		public float value;
	}

	[Serializable]
	public class WorldSettingSaveInfo
	{
		public int value;
	}

	public static string SerializeObject<T>(T obj)
	{
		return Compression.CompressString(JsonUtility.ToJson(obj));
	}

	public static T DeserializeObject<T>(string data)
	{
		return JsonUtility.FromJson<T>(Compression.DecompressString(data));
	}
}
