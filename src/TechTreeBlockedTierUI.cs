/*
 * Holds the RectTransform and unlock-message canvas group of a blocked tier in the tech tree, and
 * exposes the transform read-only through xfm.
 */
using UnityEngine;

public class TechTreeBlockedTierUI : MonoBehaviour
{
    [SerializeField] public RectTransform _xfm;
    public RectTransform xfm { get { return _xfm; } }
    
    [SerializeField] public CanvasGroup unlockMessageCG;

    public void ToggleUnlockMessage(bool on)
    {
    }
}
