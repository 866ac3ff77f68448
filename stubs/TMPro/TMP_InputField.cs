// Stand-in for TMPro.TMP_InputField: an editable text field that keeps its text, focus and caret and fires onValueChanged when its text is set.
using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        string content = "";
        int caret;
        int selectCaret;

        public UnityEvent<string> onValueChanged { get; set; } = new UnityEvent<string>();

        public bool isFocused { get; private set; }

        public string text
        {
            get => content;
            set => SetText(value, true);
        }

        public int caretPosition
        {
            get => caret;
            set => caret = Math.Clamp(value, 0, content.Length);
        }

        public int caretSelectPosition
        {
            get => selectCaret;
            set => selectCaret = Math.Clamp(value, 0, content.Length);
        }

        public void SetTextWithoutNotify(string input) => SetText(input, false);

        public void ActivateInputField()
        {
            Select();
            // Focus is set at once here, while TMP_InputField sets it on the next update, so
            // isFocused reads false until then.
            isFocused = true;
            caret = selectCaret = content.Length;
        }

        public void DeactivateInputField(bool clearSelection = false)
        {
            isFocused = false;
            if (clearSelection)
            {
                selectCaret = caret;
            }
        }

        void SetText(string input, bool notify)
        {
            string next = input ?? "";
            if (next == content)
            {
                return;
            }
            content = next;
            caret = Math.Min(caret, content.Length);
            selectCaret = Math.Min(selectCaret, content.Length);
            if (notify)
            {
                onValueChanged.Invoke(content);
            }
        }
    }
}
