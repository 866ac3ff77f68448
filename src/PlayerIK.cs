/*
 * Exposes a FinalIK full-body biped solver so callers can pin any of four limbs to a transform
 * with given position and rotation weights, and can ask whether a limb is currently pinned to a
 * given transform. Start zeroes the position weight of all four effectors, so no limb is pulled
 * until SetEffector is called. SetEffector and EffectorInUse map the enum to effectors the same
 * way, and both treat a null parent as this component's own transform, so a null SetEffector call
 * is matched by a null EffectorInUse check. The AimIK, LimbIK and SecondHandOnGun references are
 * only passed out through read-only properties.
 */
using UnityEngine;
using RootMotion.Demos;

public class PlayerIK : MonoBehaviour
{
    /// <summary>
    /// Four supported IK effectors.
    /// </summary>
    public enum Effector
    {
        RightHand,
        LeftHand,
        RightFoot,
        LeftFoot
    }

    /// <summary>
    /// Assigned in the inspector; the properties below wrap the first three, and ikSystem is read
    /// directly by every effector lookup.
    /// </summary>
    [SerializeField] public RootMotion.FinalIK.AimIK _aimIK;
    [SerializeField] public RootMotion.FinalIK.LimbIK _limbIK;
    [SerializeField] public RootMotion.Demos.SecondHandOnGun _secondHandOnGun;
    [SerializeField] public RootMotion.FinalIK.FullBodyBipedIK ikSystem;

    public RootMotion.FinalIK.AimIK aimIK { get { return _aimIK; } }
    public RootMotion.FinalIK.LimbIK limbIK { get { return _limbIK; } }
    public RootMotion.Demos.SecondHandOnGun secondHandOnGun { get { return _secondHandOnGun; } }

    /// <summary>
    /// Each access reads through ikSystem.solver at call time, so ikSystem must be assigned before
    /// any of these properties is read.
    /// </summary>
    public RootMotion.FinalIK.IKEffector rightHand { get { return ikSystem.solver.rightHandEffector; } }
    public RootMotion.FinalIK.IKEffector leftHand { get { return ikSystem.solver.leftHandEffector; } }
    public RootMotion.FinalIK.IKEffector rightFoot { get { return ikSystem.solver.rightFootEffector; } }
    public RootMotion.FinalIK.IKEffector leftFoot { get { return ikSystem.solver.leftFootEffector; } }

    public void Start()
    {
        // Only position weights are reset; rotation weights keep whatever the solver was
        // configured with.
        ikSystem.solver.rightHandEffector.positionWeight = 0;
        ikSystem.solver.leftHandEffector.positionWeight = 0;
        ikSystem.solver.rightFootEffector.positionWeight = 0;
        ikSystem.solver.leftFootEffector.positionWeight = 0;
    }

    /// <summary>
    /// Example: SetEffector(null, Effector.LeftHand, 1, 0) targets this object's transform with
    /// full position pull and no rotation pull.
    /// </summary>
    public void SetEffector(Transform parent, Effector effector, float positionWeight, float rotationWeight)
    {
        RootMotion.FinalIK.IKEffector e = null;

        switch (effector)
        {
            case Effector.LeftFoot:
                e = ikSystem.solver.leftFootEffector;
                break;
            case Effector.RightFoot:
                e = ikSystem.solver.rightFootEffector;
                break;
            case Effector.LeftHand:
                e = ikSystem.solver.leftHandEffector;
                break;
            case Effector.RightHand:
                e = ikSystem.solver.rightHandEffector;
                break;
        }

        if (parent == null) parent = transform;

        // e stays null only for an integer cast to Effector that matches none of the four cases,
        // and then nothing is changed.
        if (e != null)
        {
            e.target = parent;
            e.positionWeight = positionWeight;
            e.rotationWeight = rotationWeight;
        }
    }

    public bool EffectorInUse(Effector effector)
    {
        // Passing null makes the check compare against this component's own transform.
        return EffectorInUse(effector, null);
    }

    public bool EffectorInUse(Effector effector, Transform parent)
    {
        RootMotion.FinalIK.IKEffector e = null;

        switch (effector)
        {
            case Effector.LeftFoot:
                e = ikSystem.solver.leftFootEffector;
                break;
            case Effector.RightFoot:
                e = ikSystem.solver.rightFootEffector;
                break;
            case Effector.LeftHand:
                e = ikSystem.solver.leftHandEffector;
                break;
            case Effector.RightHand:
                e = ikSystem.solver.rightHandEffector;
                break;
        }

        if (parent == null) 
            parent = transform;

        if (e != null && e.target == parent)
        {
            // A matching target with both weights at exactly 0 counts as not in use; either weight
            // above 0 counts as in use.
            if (e.positionWeight > 0f || e.rotationWeight > 0f)
                return true;
        }

        return false;
    }
}
