/*
 * A lazily created scene singleton for a lock that opens only once and records the player who
 * opened it. Later attempts and null players fail.
 */
using UnityEngine;

public class MultiplayerHatch : MonoBehaviour
{
    public static MultiplayerHatch serverHatch;

    public bool isLocked = true;
    public NetworkedPlayer unlockedBy;

    public static MultiplayerHatch GetServerHatch()
    {
        if (serverHatch == null)
        {
            serverHatch = new GameObject("MultiplayerHatch").AddComponent<MultiplayerHatch>();
        }
        return serverHatch;
    }

    public bool TryUnlock(NetworkedPlayer operative)
    {
        if (!isLocked || operative == null)
        {
            return false;
        }
        isLocked = false;
        unlockedBy = operative;
        return true;
    }
}
