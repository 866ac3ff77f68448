/*
 * Holds a recipe id and two power usage images for a UI element, and looks its CanvasGroup up
 * again on every read instead of caching it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MachineUsageInfoUI : MonoBehaviour
{
    public int recipeID;
    public Image powerUsage01;
    public Image powerUsage02;

    public CanvasGroup GetCanvasGroup => GetComponent<CanvasGroup>();
}
