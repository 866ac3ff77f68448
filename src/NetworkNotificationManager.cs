/// <summary>
/// Plays a notification sound through the local player's ClientRpc, so a local player must exist.
/// </summary>
public static class NetworkNotificationManager
{
    public static void PlaySound(string sound)
    {
        NetworkLibrary.LocalPlayer.RpcPlayNotificationSound(sound);
    }
}
