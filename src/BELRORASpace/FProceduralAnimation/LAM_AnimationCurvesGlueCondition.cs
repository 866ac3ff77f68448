/*
 * Compares the current animation clip's name hash against a stored list of hashes. On a match, it
 * writes floor and height-glue overrides into each leg's solver. OnInit refreshes the three
 * variables and loads the list; Leg_LateUpdate then runs once per leg.
 */
using BELRORASpace.FEditor;
using System.Collections.Generic;
using UnityEngine;

namespace BELRORASpace.FProceduralAnimation
{
    [FPD_Icon("FEditor/OwnIcons/LegsIK_Icons/LAM_GlueConditionsInMotion")]
    public class LAM_AnimationCurvesGlueCondition : LegsAnimatorControlModuleBase
    {
        public LegsAnimator.LegsAnimatorCustomModuleHelper _useHelper;
        public LegsAnimator.Variable _play_FloorValueBelow;
        public LegsAnimator.Variable _play_IgnoreMidConditions;
        public LegsAnimator.Variable _play_AllowHeightGlueOnLevels;

        public LegsAnimator.Variable FloorValueBelowVar { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _play_FloorValueBelow; } }
        public LegsAnimator.Variable IgnoreMidConditionsVar { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _play_IgnoreMidConditions; } }
        public LegsAnimator.Variable AllowHeightGlueOnLevelVar { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _play_AllowHeightGlueOnLevels; } }

        /// <summary>
        /// Filled in OnInit from the ignore-mid-conditions variable's value; each entry is compared
        /// with the clip name hashes.
        /// </summary>
        public System.Collections.Generic.List<int> animatorHashes;
        public bool initialized = false;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void OnInit(LegsAnimator.LegsAnimatorCustomModuleHelper helper)
        {
            // CheckForChanges is called on every variable before any of them is read, here and in
            // Leg_LateUpdate.
            FloorValueBelowVar.CheckForChanges(helper.IndividualPelvisData);
            IgnoreMidConditionsVar.CheckForChanges(helper.IndividualPelvisData);
            AllowHeightGlueOnLevelVar.CheckForChanges(helper.IndividualPelvisData);

            animatorHashes = (List<int>)IgnoreMidConditionsVar.GetValue(helper.IndividualPelvisData);
            // Cleared on each init and set again after the first Leg_LateUpdate call.
            initialized = false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Leg_LateUpdate(LegsAnimator.LegsAnimatorCustomModuleHelper helper, LegsAnimator.Leg leg)
        {
            // The overrides are applied for each leg on every call, so a clip change is seen on
            // the next one; the flag marks that they have been applied once.
            for (int i = 0; i < animatorHashes.Count; i++)
            {
                bool found = false;

                // Checking for lower case or full compare
                if (animatorHashes[i] == helper.AnimationClipNameHashLOWER) { found = true; } else if (animatorHashes[i] == helper.AnimationClipNameHash) { found = true; }

                if (found)
                {
                    leg.LegSolverOverwrite_AnimatedFloorValueBelow = (float)FloorValueBelowVar.GetValue(helper.IndividualPelvisData);
                    // Derived from the floor value just written: 0 or -0.5 gives true, 0.2 gives
                    // false.
                    leg.LegSolverOverwrite_IgnoreMidConditions = leg.LegSolverOverwrite_AnimatedFloorValueBelow <= 0f;

                    leg.LegSolverOverwrite_AllowHeightGlueOnLevels = (float)AllowHeightGlueOnLevelVar.GetValue(helper.IndividualPelvisData);

                    // Stops at the first matching entry, so duplicates or later matches change
                    // nothing.
                    break;
                }
            }
            // Set after every call, whether or not any hash matched.
            initialized = true;

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public LAM_AnimationCurvesGlueCondition() { }
    }
}
