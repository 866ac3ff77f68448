/*
 * Scene singleton set in Awake and cleared on destroy only if it still points here.
 */
using UnityEngine;

public class PlayerHandler : MonoBehaviour
{
    public static PlayerHandler instance;

    public float cranksPerMinuteAdjusted = 30f;

    public void Awake()
    {
        instance = this;
    }

    public void OnDestroy()
    {
        // The check keeps a newer instance's reference from being cleared.
        if (instance == this)
            instance = null;
    }
}
