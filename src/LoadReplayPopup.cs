/*
 * Rebuilds the list of cloud saves by clearing existing rows, then adding one row per save.
 * Loading a row switches to the game screen, loads that save and closes the main menu. Deleting
 * asks for confirmation first.
 */
using UnityEngine;

public class LoadReplayPopup : MonoBehaviour
{
	public SaveDescriptionUI savePrefab;

	public void ListSaves()
	{
		foreach (Transform old in transform)
		{
			Destroy(old.gameObject);
		}
		foreach (string file in Platform.cloudSaves.ListCloudSaves())
		{
			Platform.cloudSaves.LoadCachedMetadata(file, out SaveState.SaveMetadata metadata);
			SaveDescriptionUI row = Instantiate(savePrefab, transform);
			row.name = file;
			ReplayOption option = row.GetComponent<ReplayOption>();
			option.Init(this, metadata.GetPlaytimeText(), file);
			row.Setup(metadata, true, null, null, () =>
			{
				FlowManager.LoadScreen(FlowManager.ScreenType.Game, () => FlowManager.LoadSaveGame(PlayerData.ReadSave(option.fileName)));
				MainMenuUI.instance.Close();
			}, () => GameplayUI.OpenPopupYesNo("Delete Save", option.fileName, "Delete", confirm =>
			{
				// The row is removed only when the user confirms and the cloud delete reports OK.
				if (confirm && Platform.cloudSaves.DeleteCloudSave(option.fileName) == FileCloudSaveMgr.OK)
				{
					Destroy(row.gameObject);
				}
			}, false));
		}
	}
}
