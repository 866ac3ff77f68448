// Stand-in for UnityEngine.GameObject: holds components, the active flag, the layer and the scene it lives in.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal Scene owner;

        public GameObject(string name)
        {
            this.name = name;
            owner = Engine.SceneForNewObjects;
            Engine.objects.Add(this);
            AddComponent<Transform>();
        }

        public Transform transform { get; private set; }

        public GameObject gameObject => this;

        public Scene scene => transform.root.gameObject.owner;

        /// <summary>
        /// Any int is stored here unchecked, while Unity accepts only layers 0 to 31 and reports an
        /// error for others.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == active)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            active = value;
            if (wasActive != activeInHierarchy)
            {
                Engine.ActiveChanged(this, activeInHierarchy);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!components.Exists(required.type.IsInstanceOfType))
                {
                    AddComponent(required.type);
                }
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.gameObject = this;
            // Any Transform added here replaces the current one and takes index 0; Unity swaps in
            // only a RectTransform this way and refuses a second plain Transform.
            if (component is Transform replacement)
            {
                components.Remove(transform);
                transform?.MoveTo(replacement);
                transform = replacement;
                components.Insert(0, component);
            }
            else
            {
                components.Add(component);
            }
            Engine.Added(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component component in components)
            {
                if (component is T match)
                {
                    found.Add(match);
                }
            }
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
            Collect(transform, found, includeInactive);
            return found.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform node = transform; node != null; node = node.parent)
            {
                if (node.gameObject.activeInHierarchy && node.gameObject.TryGetComponent(out T found))
                {
                    return found;
                }
            }
            return default;
        }

        static void Collect<T>(Transform node, List<T> found, bool includeInactive)
        {
            if (!includeInactive && !node.gameObject.activeInHierarchy)
            {
                return;
            }
            found.AddRange(node.gameObject.GetComponents<T>());
            foreach (Transform child in node.children)
            {
                Collect(child, found, includeInactive);
            }
        }
    }
}
