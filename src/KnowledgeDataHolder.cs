/*
 * Scene-wide lookup tables for schematics header text and color overrides and for each knowledge
 * object's unlock type, published as a static instance in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class KnowledgeDataHolder : MonoBehaviour
{
	public enum SchematicsUnlockType
	{
		None,
		Recipe,
		MachineVariant
	}

	public class MachineVariant
	{
		public Sprite specialIcon;
	}

	/// <summary>
	/// Null until an Awake runs; with several holders, the last one to wake wins.
	/// </summary>
	public static KnowledgeDataHolder instance;

	public Dictionary<SchematicsSubHeader, string> schematicsHeaderTextOverrides = new Dictionary<SchematicsSubHeader, string>();
	public Dictionary<SchematicsSubHeader, Color> schematicsHeaderColorOverrides = new Dictionary<SchematicsSubHeader, Color>();
	public Dictionary<GameObject, SchematicsUnlockType> schematicsTypes = new Dictionary<GameObject, SchematicsUnlockType>();

	public void Awake()
	{
		instance = this;
	}

	public SchematicsUnlockType GetSchematicsTypeByKnowledgeID(GameObject knowledgeObject)
	{
		// A null object or one never added to schematicsTypes yields None instead of throwing.
		return knowledgeObject != null && schematicsTypes.TryGetValue(knowledgeObject, out SchematicsUnlockType type) ? type : SchematicsUnlockType.None;
	}
}
