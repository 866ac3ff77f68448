// Stand-in for UnityEngine.Object: the base of engine objects, with Unity's "destroyed equals null" rule.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16
    }

    public enum FindObjectsInactive
    {
        Exclude,
        Include
    }

    public enum FindObjectsSortMode
    {
        None
    }

    public class Object
    {
        static int nextInstanceId;
        internal bool destroyed;
        int instanceId = --nextInstanceId;

        public virtual string name { get; set; } = "";

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() => instanceId;

        internal Object Copy()
        {
            var copy = (Object)MemberwiseClone();
            copy.instanceId = --nextInstanceId;
            return copy;
        }

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";

        public static implicit operator bool(Object exists) => !IsNull(exists);

        public static bool operator ==(Object x, Object y) => IsNull(x) || IsNull(y) ? IsNull(x) && IsNull(y) : ReferenceEquals(x, y);

        public static bool operator !=(Object x, Object y) => !(x == y);

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            // Any object is kept here by moving its root, while Unity keeps only root GameObjects,
            // or components on them, and warns for others.
            go.transform.root.gameObject.owner = Engine.DontDestroyScene;
        }

        public static void Destroy(Object target) => Engine.DestroyAtEndOfFrame(target);

        public static void DestroyImmediate(Object target) => Engine.DestroyNow(target);

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, false);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent, false);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Engine.Clone(original, parent, worldPositionStays);

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (T found in Engine.FindAll<T>(false))
            {
                return found;
            }
            return null;
        }

        public static T FindFirstObjectByType<T>() where T : Object => FindObjectOfType<T>();

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => new List<T>(Engine.FindAll<T>(includeInactive)).ToArray();

        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object => FindObjectsOfType<T>(false);

        public static T[] FindObjectsByType<T>(FindObjectsInactive findObjectsInactive, FindObjectsSortMode sortMode) where T : Object => FindObjectsOfType<T>(findObjectsInactive == FindObjectsInactive.Include);
    }
}
