/*
 * Adds focus handling to an input field. LateUpdate compares this frame's focus with the last
 * frame's, and on focus loss processes the input and raises OnFinishedEditing with the name.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class NameInputField
{
    public event Action<string> OnFinishedEditing;

    public void Awake()
    {
        inputField.onValueChanged.AddListener(ValueChangedCallback);
    }

    public void OnEnable()
    {
        if (focusOnEnable)
            Focus();
    }

    public void LateUpdate()
    {
        if (wasFocused && !IsFocused)
        {
            ProcessInput();
            OnFinishedEditing?.Invoke(Name);
        }
        wasFocused = IsFocused;
    }

    public void InSetValueWithoutNotify(string value)
    {
        inputField.SetTextWithoutNotify(value);
        UpdateCharacterLimit();
    }

    public void OnFocus()
    {
        Focus();
    }

    public void OnUnfocus()
    {
        inputField.DeactivateInputField();
        Unfocus();
    }

    /// <summary>
    /// Waits one frame, then activates the field only if it is still the focused field and not yet
    /// active, before running the on-screen keyboard routine.
    /// </summary>
    public IEnumerator InitiateTrueFocus()
    {
        yield return null;
        if (FocusedInputField == this && !IsFocused)
            inputField.ActivateInputField();
        yield return GetInputFromOnscreenKeyboard();
    }
}
