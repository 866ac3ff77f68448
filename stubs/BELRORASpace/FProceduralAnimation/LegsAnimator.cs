// Stand-in for the package's LegsAnimator: the animator, its current clip and layer weights that the leg modules read through their helper.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BELRORASpace.FProceduralAnimation
{
    public class LegsAnimator : MonoBehaviour
    {
        public Animator Mecanim;
        public string AnimationClipName = "";
        public List<AnimatorLayer> AnimatorLayers = new List<AnimatorLayer>();

        public Animator GetAnimator() => Mecanim;

        public float GetDeltaTime() => Time.deltaTime;

        public float GetAnimatorLayerWeight(int layer) => layer >= 0 && layer < AnimatorLayers.Count ? AnimatorLayers[layer].Weight : 0f;

        public float GetAnimatorLayerStateWeight(int stateHash, List<int> layers) => FindLayerWeight(layers, l => l.StateHash == stateHash);

        public float GetAnimatorLayerTagWeight(int tagHash, List<int> layers) => FindLayerWeight(layers, l => l.TagHash == tagHash);

        float FindLayerWeight(List<int> layers, Predicate<AnimatorLayer> match)
        {
            for (int i = 0; i < AnimatorLayers.Count; i++)
            {
                if ((layers == null || layers.Contains(i)) && match(AnimatorLayers[i]))
                {
                    return AnimatorLayers[i].Weight;
                }
            }
            return 0f;
        }

        [Serializable]
        public class Leg
        {
            public float LegSolverOverwrite_AnimatedFloorValueBelow;
            public bool LegSolverOverwrite_IgnoreMidConditions;
            public float LegSolverOverwrite_AllowHeightGlueOnLevels;
        }

        [Serializable]
        public class AnimatorLayer
        {
            public float Weight;
            public int StateHash;
            public int TagHash;
        }

        [Serializable]
        public class LegsAnimatorCustomModuleHelper
        {
            public LegsAnimator LegAnimator;
            public bool AreDebugLogsAllowed = true;
            public Dictionary<string, object> IndividualPelvisData = new Dictionary<string, object>();

            public LegsAnimator AnimatorLink => LegAnimator;

            public int AnimationClipNameHash => LegAnimator.AnimationClipName.GetHashCode();

            public int AnimationClipNameHashLOWER => LegAnimator.AnimationClipName.ToLowerInvariant().GetHashCode();
        }

        [Serializable]
        public class Variable
        {
            public string VariableName = "";
            public object Value;

            public void CheckForChanges(Dictionary<string, object> pelvisData)
            {
                pelvisData[VariableName] = Value;
            }

            public object GetValue(Dictionary<string, object> pelvisData)
            {
                return pelvisData != null && pelvisData.TryGetValue(VariableName, out object value) ? value : Value;
            }

            public T GetValueIList<T>(Dictionary<string, object> pelvisData)
            {
                object value = GetValue(pelvisData);
                if (value is IList list)
                {
                    value = list.Count > 0 ? list[0] : null;
                }
                if (value is T typed)
                {
                    return typed;
                }
                return value is IConvertible ? (T)Convert.ChangeType(value, typeof(T)) : default;
            }
        }
    }
}
