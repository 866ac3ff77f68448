/*
 * Holds an on/off state and mirrors it onto the active object. Set updates the state and then
 * invokes OnToggle with the new value. SetWithoutNotify only updates and redraws. Toggle goes
 * through Set, so it always notifies.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public partial class ToggleUI : MonoBehaviour
{
    public Button toggle;
    [SerializeField] public GameObject active;

    public bool currentState;
    public Action<bool> OnToggle;
    
    public bool IsOn { get { return currentState; } }

    public void Toggle()
    {
        Set(!currentState);
    }

    public void Refresh()
    {
        if (currentState)
            active.SetActive(true);
        else
            active.SetActive(false);
    }

    public void Set(bool state)
    {
        SetWithoutNotify(state);
        OnToggle?.Invoke(state);
    }

    public void SetWithoutNotify(bool state)
    {
        currentState = state;
        Refresh();
    }
}
