/// <summary>
/// Stores the requested scene group and additive scenes in static fields; loading the "TITLE" group
/// also quits to the main menu.
/// </summary>
public static class AssetBundleManager
{
	public static string loadedSceneGroup;

	public static string[] loadedAdditiveScenes = new string[0];

	public static void LoadSceneGroup(string sceneGroup, string[] additiveScenes)
	{
		loadedSceneGroup = sceneGroup;
		loadedAdditiveScenes = additiveScenes;
		if (sceneGroup == "TITLE")
		{
			FlowManager.QuitToMainMenu();
		}
	}
}
