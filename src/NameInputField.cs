/*
 * Wraps a TextMeshPro input field used for a player name. Every change is stripped of control
 * characters and cut to characterLimit, and a counter shows the current length against the limit.
 * The static FocusedInputField records which instance last called Focus, and it is cleared on
 * Unfocus or when that instance is destroyed. On Steam Deck, Android and iOS,
 * GetInputFromOnscreenKeyboard reads the name from the system on-screen keyboard.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class NameInputField : MonoBehaviour
{
    [SerializeField] public TMP_InputField inputField;
    [SerializeField] public CanvasGroup characterLimitCG;
    [SerializeField] public TextMeshProUGUI characterLimitText;
    [SerializeField] public int characterLimit;

    [Header ("Controller Settings")]
    [SerializeField] public bool focusOnEnable;
    [SerializeField] public bool updateTextLive;

    public static NameInputField FocusedInputField { get; set; }

    public string Name
    {
        get => inputField.text;
        set
        {
            // The text is written without notifying listeners. When updateTextLive is set, the
            // sanitizing callback runs instead, and its own Name write re-enters once: "ab\tc"
            // becomes "abc", which then passes unchanged on the second call.
            inputField.SetTextWithoutNotify(value);

            if (updateTextLive)
                ValueChangedCallback(value);
        }
    }

    public bool IsFocused => inputField.isFocused;
    public bool wasFocused;

    public TMP_InputField Input => inputField;

    public void Start()
    {
        ValueChangedCallback(Name);
    }

    public void Update()
    {
        // While the field is focused and updateTextLive is on, the text is re-checked every frame,
        // not only when it changes.
        if (IsFocused && updateTextLive)
            ValueChangedCallback(Name);
    }

    public void OnDestroy()
    {
        if (FocusedInputField == this)
        {
            Unfocus();
        }
    }

    public void ProcessInput()
    {
        Name = Name.Trim();

        // Trimming happens first, so a name made only of spaces also becomes "Player".
        if (Name == "")
            Name = "Player";
    }

    public void Focus()
    {
        NameInputField.FocusedInputField = this;
        inputField.ActivateInputField();
        StartCoroutine(InitiateTrueFocus());
    }

    public void Unfocus()
    {
        if (FocusedInputField == this)
            FocusedInputField = null;
    }

    public void ResetFocus()
    {
        inputField.DeactivateInputField(true);
        Focus();
    }

    public IEnumerator GetInputFromOnscreenKeyboard()
    {
        if (!Application.isEditor && Application.platform == RuntimePlatform.LinuxPlayer && Steamworks.SteamUtils.IsSteamRunningOnSteamDeck())
        {
            UnityEngine.Debug.LogError("Opening onscreenkeyboard platformspec");
            var osk = TouchScreenKeyboard.Open(Name, TouchScreenKeyboardType.Default, false, false, false, false, "Username");
            yield return new WaitWhile(() => !osk.done);
            Name = osk.text;
            // The caret and the selection anchor are both set past any text length, placing them
            // after the last character.
            Input.caretPosition = Int32.MaxValue;
            Input.caretSelectPosition = Int32.MaxValue;
            yield break;
        }
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Debug.Log("Android User Name Input");

            inputField.Select();

            TouchScreenKeyboard m_Keyboard = TouchScreenKeyboard.Open(inputField.text, TouchScreenKeyboardType.ASCIICapable, false, false, false, false);
            while (m_Keyboard != null && m_Keyboard.active)
            {
                yield return null;
                // Text longer than the limit is replaced by the last accepted Name, so on each
                // frame the keyboard text either grows within the limit or is reverted.
                if (m_Keyboard.text.Length > characterLimit) { m_Keyboard.text = Name; }
                Name = m_Keyboard.text;
            }

        }
    }

    /// <summary>
    /// When user types in a key this code runs
    /// Ensures minimum requirements for a user name
    /// </summary>
    /// <param name="newString">The new name string the user typed in</param>
    public void ValueChangedCallback(string newString)
    {
        var oldPos = inputField.caretPosition;

        // Removes tabs and line breaks, then any remaining control characters.
        string s = new string(Regex.Replace(newString, @"\t|\n|\r", "").Where(c => !char.IsControl(c)).ToArray());

        // After a sanitizing rewrite the method returns early. The length cap is then applied only
        // if the Name setter re-enters this method, which requires updateTextLive.
        if (s != newString)
        {
            Name = s;
            inputField.caretPosition = oldPos;
            inputField.caretSelectPosition = oldPos;
            return;
        }

        if (newString.Length > characterLimit)
        {
            // Keeps the first characterLimit characters: with a limit of 16, a 20-character paste
            // keeps characters 0 to 15.
            Name = newString[..characterLimit];
            UpdateCharacterLimit();

            inputField.caretPosition = oldPos;
            inputField.caretSelectPosition = oldPos;
        }
        else
        {
            UpdateCharacterLimit();
        }
    }

    public char ValidateInputCallback(string text, int charIndex, char addedChar)
    {
        // The length checked is that of text before addedChar is added. With a limit of 16, length
        // 15 shows the normal colour, and length 16 shows the warning colour but still accepts the
        // character. Anything longer turns the counter red and returns '\0', which rejects the
        // character.
        if (text.Length > characterLimit)
        {
            characterLimitText.color = ColorLib.RedStatus;
            return '\0';
        }
        else if (text.Length == characterLimit)
        {
            characterLimitText.color = ColorLib.YellowStatusWarning;
            return addedChar;
        }
        else
        {
            characterLimitText.color = ColorLib.TextColor;
            return addedChar;
        }
    }

    public void UpdateCharacterLimit()
    {
        characterLimitText.text = inputField.text.Length + " / " + characterLimit;
    }
}
