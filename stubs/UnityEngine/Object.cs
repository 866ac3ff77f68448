// Stand-in for UnityEngine.Object: the base of engine objects, with Unity's "destroyed equals null" rule.
namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; } = "";

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

        public override int GetHashCode() => base.GetHashCode();

        public static implicit operator bool(Object exists) => !IsNull(exists);

        public static bool operator ==(Object x, Object y) => IsNull(x) || IsNull(y) ? IsNull(x) && IsNull(y) : ReferenceEquals(x, y);

        public static bool operator !=(Object x, Object y) => !(x == y);

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.owner = Engine.DontDestroyScene;
        }

        public static void Destroy(Object target) => Engine.DestroyAtEndOfFrame(target);

        public static void DestroyImmediate(Object target) => Engine.DestroyNow(target);

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (T found in Engine.FindAll<T>())
            {
                return found;
            }
            return null;
        }
    }
}
