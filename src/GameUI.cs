/// <summary>
/// Singleton created with the class that holds one ScannerUI instance.
/// </summary>
public class GameUI
{
    public static GameUI _instance = new GameUI();

    public readonly ScannerUI Scanner = new ScannerUI();
}
