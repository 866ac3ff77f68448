// Stand-in for FluffyUnderware.Curvy.Generator.CurvyGenerator: a mesh generator graph that announces each refresh to its listeners.
using System;
using UnityEngine;

namespace FluffyUnderware.Curvy.Generator
{
    public class CurvyCGEventArgs : EventArgs
    {
    }

    public class CurvyCGEvent
    {
        event Action<CurvyCGEventArgs> listeners;

        public void AddListener(Action<CurvyCGEventArgs> listener) => listeners += listener;

        public void RemoveListener(Action<CurvyCGEventArgs> listener) => listeners -= listener;

        internal void Invoke(CurvyCGEventArgs args) => listeners?.Invoke(args);
    }

    public class CurvyGenerator : MonoBehaviour
    {
        public CurvyCGEvent OnRefresh = new CurvyCGEvent();

        public void Refresh()
        {
            OnRefresh.Invoke(new CurvyCGEventArgs());
        }
    }
}
