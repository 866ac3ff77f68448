/*
 * Shared tooltip list: each new tooltip first drops the expired ones, then is stamped with the
 * current time and added.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_Tooltips
{
    public class Tooltip
    {
        public string text;
        public float shownAt;
        public float duration;
        public float fadeTime;

        /// <summary>
        /// Stays visible until both duration and fadeTime have passed, so a tooltip shown at 10
        /// with 2 and 1 is visible until 13.
        /// </summary>
        public bool isVisible => Time.time < shownAt + duration + fadeTime;
    }

    public static UI_Tooltips singleton = new UI_Tooltips();

    public readonly List<Tooltip> tooltips = new List<Tooltip>();

    public Tooltip NewTooltip(string text, float duration, float fadeTime)
    {
        tooltips.RemoveAll(t => !t.isVisible);
        Tooltip tooltip = new Tooltip { text = text, shownAt = Time.time, duration = duration, fadeTime = fadeTime };
        tooltips.Add(tooltip);
        return tooltip;
    }
}
