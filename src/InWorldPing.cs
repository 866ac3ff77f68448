/*
 * Holds the data for an on-screen ping: a tracked transform plus an icon, name, distance, colour
 * and normalized time-on-screen, all set in one call. Both setup methods just store the target
 * transform. Visibility is read from whether the game object is active in the hierarchy.
 */
using TMPro;
using UnityEngine;

public class InWorldPing : MonoBehaviour
{
    public Transform VehicleRoot;
    public TextMeshProUGUI nameText;
    public GameObject itemRoot;
    public Transform trackedTarget;
    public Sprite icon;
    public string targetName;
    public int distance;
    public float normalizedTimeOnScreen;
    public Color uiColor;

    public bool isVisible
    {
        get
        {
            return gameObject.activeInHierarchy;
        }
    }

    public void SetupToBeTracking(Transform target)
    {
        trackedTarget = target;
    }

    public void SetupToBeTrackingObject(Transform target)
    {
        trackedTarget = target;
    }

    public void SetTargetInfo(Sprite icon, string targetName, int distance, float normalizedTimeOnScreen, Color uiColor)
    {
        this.icon = icon;
        this.targetName = targetName;
        this.distance = distance;
        this.normalizedTimeOnScreen = normalizedTimeOnScreen;
        this.uiColor = uiColor;
    }
}
