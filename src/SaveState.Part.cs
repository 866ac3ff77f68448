/*
 * Serializable player section of a save: the toolbar selection and slot ids, inventory entries of
 * resource id and amount, position, rotation, last username and progress.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class SaveState
{
	[Serializable]
	public class ToolbarSettingsData
	{
		public int selectedIndex;
		public List<int> slotResIds = new List<int>();
	}

	[Serializable]
	public class InventorySaveInfo
	{
		[Serializable]
		public class ResourceStackSaveInfo
		{
			public int resourceId;
			public int amount;
			/// <summary>
			/// ServerInventory.SaveStateTo never sets this, so entries written there keep false.
			/// </summary>
			public bool isAdded;
		}

		public List<ResourceStackSaveInfo> slots = new List<ResourceStackSaveInfo>();
	}

	[Serializable]
	public class PlayerSaveInfo
	{
		public ToolbarSettingsData toolbarData = new ToolbarSettingsData();
		public InventorySaveInfo inventory = new InventorySaveInfo();
		public Vector3 desiredPosition;
		/// <summary>
		/// Defaults to identity because an all-zero Quaternion is not a valid rotation.
		/// </summary>
		public Quaternion rotation = Quaternion.identity;
		public string lastUsedUsername;
		public PlayerProgressionTracking myProgress;

		public void SetPosition(Vector3 position)
		{
			desiredPosition = position;
		}

		public void SetRotation(Quaternion newRotation)
		{
			rotation = newRotation;
		}
	}

	public PlayerSaveInfo playerSaveInfo = new PlayerSaveInfo();
}
