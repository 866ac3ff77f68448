/*
 * Third-person model of one equippable tool with its own look-IK angle range and weights; the
 * model shows only while the tool's own resource is equipped.
 */
using UnityEngine;

public class ThirdPersonTool : MonoBehaviour
{
    public GameObject toolObj;
    public EquippableResourceInfo equipmentInfo;
    public AnimatorOverrideController overrideController;
    [Space(10f), FPD_MinMaxSlider(-90, 90)]
    public Vector2 lookAngleRange = new Vector2(90f, 90f);
    [Range(0.0f, 1f)]
    public float lookHeadAmount = 1f;
    [Range(0.0f, 1f)]
    public float lookSpineAmount = 0.5f;
    [Range(0.0f, 1f)]
    public float lookSpine2Amount = 0.5f;
    [Range(0.0f, 1f)]
    public float lookSpine3Amount = 0.5f;
    public bool isVisible;

    public void UpdateVisibility(EquippableResourceInfo equippedInfo)
    {
        // A tool with no equipmentInfo stays hidden even when nothing is equipped, because two
        // nulls would otherwise compare equal.
        isVisible = equipmentInfo != null && equippedInfo == equipmentInfo;
        toolObj.SetActive(isVisible);
    }

    public bool IsActive() => isVisible;

    public virtual void UpdateEffects(bool inUse, bool eventHappened = false)
    {
    }
}
