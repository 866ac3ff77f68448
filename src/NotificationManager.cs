/// <summary>
/// Relays permission-denied messages to a networked player through one shared static instance.
/// </summary>
public class NotificationManager
{
    public static NotificationManager ServerSingleton = new NotificationManager();

    public void PlayerDoesntHavePermssionNotification(NetworkedPlayer player, string message)
    {
        // A null player is ignored, so callers need not check first.
        if (player != null)
            player.TargetPermissionNotification(message);
    }
}
