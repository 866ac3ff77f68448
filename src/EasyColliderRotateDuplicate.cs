using System;
using UnityEngine;

/// <summary>
/// Makes multiple colliders by duplicating an existing, rotating them around a certain pivot so they create a circle (appear to)
/// </summary>
[Serializable]
public class EasyColliderRotateDuplicate
{
    public bool enabled;
    public ROTATE_AXIS axis;
    /// <summary>
    /// Copies are spread from StartRotation to EndRotation around pivot on the chosen axis.
    /// </summary>
    public int NumberOfDuplications;
    public float StartRotation;
    public float EndRotation;
    public GameObject pivot;
    public GameObject attachTo;

    public enum ROTATE_AXIS
    {
        X,
        Y,
        Z
    }
}
