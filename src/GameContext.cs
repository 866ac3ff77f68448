/*
 * Component that makes itself the static instance on Awake and holds the aim transforms and the
 * headless server state.
 */
using UnityEngine;

public partial class GameContext : MonoBehaviour
{
    public static GameContext instance;

    public Transform aimingTransform;
    public Transform aimTarget;
    public HeadlessServerState serverState;

    public enum HeadlessServerState
    {
        LocalSession,
        Dedicated,
        PublishedDedicated
    }

    public void Awake()
    {
        // If several GameContext objects wake, the last one to wake becomes the instance.
        instance = this;
    }
}
