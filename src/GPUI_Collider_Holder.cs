/*
 * Static list of active colliders. GetActiveCollidersOfTypeStatic returns a ToArray snapshot, so
 * later changes to the list do not reach arrays already handed out.
 */
using System.Collections.Generic;

public static class GPUI_Collider_Holder
{
    public struct SharedColliderData
    {
        public int ownerId;
    }

    public struct ActiveCollider
    {
        public int MachineColliderStartIndex;
    }

    public static readonly List<ActiveCollider> activeColliders = new List<ActiveCollider>();

    public static ActiveCollider[] GetActiveCollidersOfTypeStatic()
    {
        return activeColliders.ToArray();
    }
}
