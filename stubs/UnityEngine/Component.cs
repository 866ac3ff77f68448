// Stand-in for UnityEngine.Component: a part of a GameObject, with the lookups Unity offers on it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public bool CompareTag(string tag) => gameObject.tag == tag;

        public T GetComponent<T>()
        {
            foreach (Component component in gameObject.components)
            {
                if (component is T found && component)
                {
                    return found;
                }
            }
            return default;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            Collect(this, found, false);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, found, true, includeInactive);
            return found.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.GetComponent<T>();
                if (found != null && t.gameObject.activeInHierarchy)
                {
                    return found;
                }
            }
            return default;
        }

        static void Collect<T>(Component from, List<T> found, bool children, bool includeInactive = true)
        {
            if (!includeInactive && !from.gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in from.gameObject.components)
            {
                if (component is T match && component)
                {
                    found.Add(match);
                }
            }
            if (children)
            {
                foreach (Transform child in from.transform.children)
                {
                    Collect(child, found, true, includeInactive);
                }
            }
        }
    }
}
