using UnityEngine;

public class InspectorUI : MonoBehaviour
{
    public static InspectorUI ins;

    public GameObject icon;
    public GameObject inspected;

    public void Awake()
    {
        ins = this;
    }

    public void TrySetIcon(GameObject target)
    {
        if (target == inspected)
        {
            return;
        }
        inspected = target;
        icon.SetActive(target != null);
    }
}
