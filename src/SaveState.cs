/*
 * Holds the whole saved game and converts data to and from text. SerializeObject writes Unity JSON
 * and compresses it, and DeserializeObject decompresses before parsing. Object and dynamic fields
 * on buildable records go through TypedDataConverter. It stores the runtime type name next to the
 * Unity JSON so the same type can be rebuilt on read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public partial class SaveState
{
	public const int SaveStateVersion = 1;

	public string name;
	public int day;
	public float playtime;
	public List<WorldSettingSaveInfo> worldSettings = new List<WorldSettingSaveInfo>();
	public List<BuildableSaveData> machines = new List<BuildableSaveData>();

	[NonSerialized]
	public bool inRAM;

	/// <summary>
	/// The current save shared across the game; StateManager replaces it when a new game starts.
	/// </summary>
	public static SaveState instance = new SaveState();

	public List<GameModeSettingSaveInfo> gameModeSettings = new List<GameModeSettingSaveInfo>();

	/// <summary>
	/// Any stored game-mode setting marks the save as custom.
	/// </summary>
	public bool HasCustomGameSettings => gameModeSettings.Count > 0;

	public bool speedrun;

	public int presetId = -1;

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

	[Serializable]
	public class SaveMetadata
	{
		public string filePath;
		public string gameVersion;
		public bool isCustomGame;
		public float playtime;
		public DateTime created;

		public string GetPlaytimeText()
		{
			TimeSpan time = TimeSpan.FromSeconds(playtime);
			// TotalHours lets whole days roll into the hour count: 3725 s gives "1h 02m" and 90000
			// s gives "25h 00m".
			return $"{(int)time.TotalHours}h {time.Minutes:00}m";
		}
	}

	[Serializable]
	public class BuildableSaveData
	{
		public uint machineId;
		public int resId;
		public Vector3Int originGridCoord;
		public int yawRotation;
		public int variationIndex;
		public bool isOn;
		public NetworkInventorySlot[][] itemSlots;
		[System.Text.Json.Serialization.JsonConverter(typeof(TypedDataConverter))]
		public dynamic extraData;
		[System.Text.Json.Serialization.JsonConverter(typeof(TypedDataConverter))]
		public object customMachineSaveData;
	}

	public class TypedDataConverter : System.Text.Json.Serialization.JsonConverter<object>
	{
		public override object Read(ref System.Text.Json.Utf8JsonReader reader, Type typeToConvert, System.Text.Json.JsonSerializerOptions options)
		{
			using System.Text.Json.JsonDocument document = System.Text.Json.JsonDocument.ParseValue(ref reader);
			System.Text.Json.JsonElement root = document.RootElement;
			// Reads the shape that Write produces: "type" holds an assembly-qualified name that
			// Type.GetType resolves, and "value" holds raw Unity JSON.
			return JsonUtility.FromJson(root.GetProperty("value").GetRawText(), Type.GetType(root.GetProperty("type").GetString()));
		}

		public override void Write(System.Text.Json.Utf8JsonWriter writer, object value, System.Text.Json.JsonSerializerOptions options)
		{
			writer.WriteStartObject();
			// The assembly-qualified name lets Read find the exact type again.
			writer.WriteString("type", value.GetType().AssemblyQualifiedName);
			writer.WritePropertyName("value");
			// WriteRawValue embeds the Unity JSON as is rather than as a quoted string.
			writer.WriteRawValue(JsonUtility.ToJson(value));
			writer.WriteEndObject();
		}
	}

	public static string SerializeObject<T>(T obj)
	{
		// The compression must be undone before JsonUtility can read the text, which
		// DeserializeObject does.
		return Compression.CompressString(JsonUtility.ToJson(obj));
	}

	public static T DeserializeObject<T>(string data)
	{
		return JsonUtility.FromJson<T>(Compression.DecompressString(data));
	}
}
