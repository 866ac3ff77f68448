using MessagePack;
using Rewired.Integration.UnityUI;
using UnityEngine;

[System.Serializable]
public class CustomSaveInfo
{
	[SerializeField]
	public string _saveName;

	public string saveName
	{
		get
		{
#if UNITY_EDITOR
			return _saveName + "_" + (LocalPlayerID.localIDEditor == this ? "editor" : "shipping");
#else
            return _saveName + "_shipping";
#endif
		}
	}
}
