/// <summary>
/// Singleton that stores the latest HUD text; each SetHUDText call replaces the previous string.
/// </summary>
public class HUDManager
{
    public static HUDManager main = new HUDManager();

    public string hudText;

    public void SetHUDText(string text)
    {
        hudText = text;
    }
}
