/*
 * Shows a panel naming whatever the player's inspector raycast hits, refreshed in LateUpdate. It
 * also tracks one inspected object and toggles an icon when that object changes. Awake stores the
 * static instance.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InspectorUI : MonoBehaviour
{
    public static InspectorUI ins;

    public GameObject icon;
    public GameObject inspected;
    public GameObject panel;
    public TextMeshProUGUI targetName;
    public Image targetIcon;

    public void Awake()
    {
        ins = this;
    }

    public void LateUpdate()
    {
        PlayerInspector.InspectorContext context = Player.instance.inspector.inspectorHitContext;
        string name = null;
        // The panel shows only in player context with a raycast hit and a resolvable name;
        // short-circuiting skips the name lookup otherwise.
        bool shown = MenuSystem.isPlayerContext && context.hasRaycast && context.TryGetTargetName(out name);
        panel.SetActive(shown);
        if (shown)
        {
            targetName.text = name;
            // With no icon resource id the sprite is cleared, rather than keeping the previous
            // target's icon.
            targetIcon.sprite = context.TryGetTargetIconResourceId(out int id) ? ResourceInfo.GetInfo(id).icon : null;
        }
    }

    public void TrySetIcon(GameObject target)
    {
        // A repeated call with the same target does nothing, so the icon only toggles on a change.
        if (target == inspected)
        {
            return;
        }
        inspected = target;
        icon.SetActive(target != null);
    }
}
