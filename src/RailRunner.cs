/*
 * Holds tuning values for hooking onto and riding rails, and exposes the hook and attach values
 * through read-only properties. Its per-update hook does nothing.
 */
using UnityEngine;

public class RailRunner : Equipment
{
    [SerializeField]
    public float _hookRadius = 0.5f;
    [SerializeField]
    public float _hookRange = 2f;
    [SerializeField]
    public float _hookSpeed = 15f;

    [SerializeField]
    public float _slowCheatHookSpeed = 10f;

    [SerializeField]
    public float _attachVelocity = 2.5f;
    [SerializeField]
    public float startSpeedPercent = 0;
    [SerializeField]
    public float accelerationFromStart = 7.5f;
    [SerializeField]
    public float accelerationSlopeRate = 7.5f;
    [SerializeField]
    public float minSpeedPercent = 3f;
    [SerializeField]
    public float maxSpeedPercent = 15f;

    /// <summary>
    /// curSpeed and reachedMinSpeed are declared here but never changed within this class.
    /// </summary>
    public float curSpeed;
    public bool reachedMinSpeed;

    public float hookRadius { get { return _hookRadius; } }

    public float hookRange { get { return _hookRange; } }

    public float hookSpeed { get { return _hookSpeed; } }

    public float attachVelocity { get { return _attachVelocity; } }

    /// <summary>
    /// True whenever the equipment's item reference is set.
    /// </summary>
    public bool hasInInventory { get { return item != null; } }

    public override void OnUpdate() { }
}
