/*
 * A machine reference plus a serializable collider description with an int type and center, size,
 * radius and height fields.
 */
using System;
using UnityEngine;

public class StreamableData
{
    public GenericMachineInstanceRef _instanceRef;

    [Serializable]
    public struct ColliderData
    {
        public int type;
        public Vector3 center;
        public Vector3 size;
        public float radius;
        public float height;
    }
}
