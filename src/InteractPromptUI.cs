/*
 * Holds an optional prompt override and counts its duration down each Update, dropping it once the
 * time runs out. The override bundles visibility, text, key label, colour and remaining seconds.
 * Awake stores the static instance.
 */
using UnityEngine;

public class InteractPromptUI : MonoBehaviour
{
    public class PromptOverride
    {
        public bool show;
        public string text;
        public string keyText;
        public Color color;
        public float duration;

        public PromptOverride(bool show, string text, string keyText, Color color, float duration)
        {
            this.show = show;
            this.text = text;
            this.keyText = keyText;
            this.color = color;
            this.duration = duration;
        }
    }

    public static InteractPromptUI instance;

    public PromptOverride maxPromptOverride;

    public void Awake()
    {
        instance = this;
    }

    public void Update()
    {
        if (maxPromptOverride == null)
        {
            return;
        }
        // Uses scaled frame time, so a 2-second override lasts about 2 seconds of play and stops
        // counting while the time scale is zero.
        maxPromptOverride.duration -= Time.deltaTime;
        if (maxPromptOverride.duration <= 0f)
        {
            maxPromptOverride = null;
        }
    }
}
