using BELRORASpace.FEditor;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

namespace BELRORASpace.FProceduralAnimation
{
    [FPD_Icon("FEditor/OwnIcons/LegsIK_Icons/777_ChangeModuleValues")]
    /// <summary>
    /// Helper Module for being able to modify legs animator behaviour based on animator layer
    /// </summary>
    public abstract class LAM_FadeOnAnimatorStatusBase : LegsAnimatorControlModuleBase
    {
        public LegsAnimator.Variable _fadeSpeedV;
        public LegsAnimator.Variable _layerV;

        public enum ELayerSelectMode { ByIndex, Auto }

        #region Variables for checking animator layer state


        public float enabledMultiplier;
        [NonSerialized] public float sd_eneMul;

        public List<int> stateHashes;
        public List<int> tagHashes;


        public LegsAnimator.Variable _layerMode;
        public LegsAnimator.Variable _layerSkip;
        public List<int> layersToCheck;
        public int lastAutoWeightIndex;

        #endregion

        public abstract void OnFadeAction(LegsAnimator.LegsAnimatorCustomModuleHelper helper, float fadeValue);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool InitLayerCheck(LegsAnimator.LegsAnimatorCustomModuleHelper helper) // Gathering values for performance reasons
        {
            bool usesHashes = false;
            bool usesTags = false;

            for (int i = 0; i < stateHashes.Count; i++)
            {
                if (stateHashes[i] != 0) { usesHashes = true; usesTags = false; break; }
                if (tagHashes[i] != 0) { usesTags = true; usesHashes = false; break; }
            }

            RuntimeAnimatorController ctrl = helper.AnimatorLink.GetAnimator().runtimeAnimatorController;
            var clips = ctrl.animationClips;
            for (int i = 0; i < clips.Length; i++)
            {
                if (clips[i] == null) continue;

                for (int j = 0; j < stateHashes.Count; j++)
                {
                    int hash = stateHashes[j];
                    if (hash == 0) continue;
                    if (clips[i].name.GetHashCode() == hash) { usesHashes = true; break; }
                }

                for (int j = 0; j < tagHashes.Count; j++)
                {
                    int hash = tagHashes[j];
                    if (hash == 0) continue;
                    if (clips[i].name.GetHashCode() == hash) { usesTags = true; break; }
                }

                if (usesHashes) break;
                if (usesTags) break;
            }

            if (usesHashes == false && usesTags == false)
            {
                if (helper.AreDebugLogsAllowed)
                    Debug.LogWarning("[" + this.GetType().ToString() + "] None of state names matches clip name in animator used by this legs animator (" + helper.AnimatorLink.GetAnimator().runtimeAnimatorController.name + "). Module will never be effective.", this);

                return true;
            }

            if (_layerSkip == null) layersToCheck = null;
            else
            {
                layersToCheck = _layerSkip.GetValue(helper.IndividualPelvisData) as List<int>;
            }

            return false;
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void OnInit(LegsAnimator.LegsAnimatorCustomModuleHelper helper)
        {
            _fadeSpeedV?.CheckForChanges(helper.IndividualPelvisData);
            _layerV?.CheckForChanges(helper.IndividualPelvisData);
            _layerMode?.CheckForChanges(helper.IndividualPelvisData);

            if (InitLayerCheck(helper)) return;

            lastAutoWeightIndex = 0;
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void OnAfterAnimatorCaptureUpdate(LegsAnimator.LegsAnimatorCustomModuleHelper helper)
        {
            float fadeSpeed = _fadeSpeedV == null ? 3f : _fadeSpeedV.GetValueIList<float>(helper.IndividualPelvisData);
            float dt = helper.LegAnimator.GetDeltaTime();
            float layerTarget = 1f;

            if (_layerV != null)
            {
                if (_layerMode != null)
                {
                    int mod = (int)_layerMode.GetValueIList<float>(helper.IndividualPelvisData);
                    if (mod == (int)ELayerSelectMode.Auto)
                    {
                        for (int i = 0; i < stateHashes.Count; i++)
                        {
                            float w = 0f;

                            if (stateHashes[i] != 0)
                                w = helper.LegAnimator.GetAnimatorLayerStateWeight(stateHashes[i], layersToCheck);
                            else if (tagHashes[i] != 0)
                                w = helper.LegAnimator.GetAnimatorLayerTagWeight(tagHashes[i], layersToCheck);

                            if (w > 0f)
                            {
                                lastAutoWeightIndex = i;
                                layerTarget = w;
                                break;
                            }
                        }
                    }
                    else
                        layerTarget = helper.LegAnimator.GetAnimatorLayerWeight((int)_layerV.GetValueIList<float>(helper.IndividualPelvisData));

                }
                else // by index
                {
                    layerTarget = helper.LegAnimator.GetAnimatorLayerWeight((int)_layerV.GetValueIList<float>(helper.IndividualPelvisData));
                }
            }

            enabledMultiplier = Mathf.Lerp(enabledMultiplier, layerTarget, fadeSpeed * dt);
            enabledMultiplier = Mathf.Clamp01(enabledMultiplier);

            OnFadeAction(helper, enabledMultiplier);
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public LAM_FadeOnAnimatorStatusBase() { }
    }


#region Editor Code for this module

#if UNITY_EDITOR
#pragma warning disable
    namespace Editor
    {
        [UnityEditor.CustomEditor(typeof(LAM_FadeOnAnimatorStatusBase), true)]
        [UnityEditor.CanEditMultipleObjects]
        public class LAM_FadeOnAnimatorStatusBaseEditor : UnityEditor.Editor
        {
            protected virtual void OnEnable()
            {
                try
                {
                    AssignDefinitions();
                    if (def == null) return;

                    if (def.dataHolders.TryGetValue("_layerMode", out def.tGetDataHolder)) { def.tGetDataHolder.guiContent = new GUIContent("Weight Mode", "How to select layers by which check for the weight, for Flying module use Auto to let it select mix of blend tree like animations in Flying layer"); }
                    if (def.dataHolders.TryGetValue("_layerV", out def.tGetDataHolder)) { def.tGetDataHolder.guiContent = new GUIContent("Layer Index Variable", "Which animator layer should be checked for the value, by value (0 - 1) which let it blend in/out the module's behaviour. (One layer can be used by many modules)"); }
                }
                catch (System.Exception) { }
            }

            FPD_VariableAssigns def = null;
            void AssignDefinitions()
            {
                def = new FPD_VariableAssigns("_shakeTransform");
                def.Register(this);
            }

            public override void OnInspectorGUI()
            {
                if (def == null)  // On recompile scripts during running editor
                {
                    OnEnable();
                }

                def.Draw(this);

                LAM_FadeOnAnimatorStatusBase helper = null;
                try
                {
                    helper = target as LAM_FadeOnAnimatorStatusBase;

                    if (helper._layerMode == null)
                    {
                        UnityEditor.EditorGUILayout.HelpBox("Checking layer index no.[Weight Mode] from input to check its weight via animator [Layer Index Variable] then blend in/out module behaviour", UnityEditor.MessageType.Info);
                    }
                    else
                    {
                        if (helper._layerMode.GetConstantValue() is float == false)
                        {
                            UnityEditor.EditorGUILayout.HelpBox("Use Layer Weight Mode Weight by defined index value for layer or Auto for blend tree animation layers", UnityEditor.MessageType.Info);
                        }
                        else
                        {
                            if ((int)(float)helper._layerMode.GetConstantValue() == (int)LAM_FadeOnAnimatorStatusBase.ELayerSelectMode.Auto)
                            {
                                UnityEditor.EditorGUILayout.HelpBox("Checking for weight of all the blend tree clips inside layer(s), can be useful for flying layer for example while working with mix of blendtree animations", UnityEditor.MessageType.Info);
                            }
                            else if ((int)(float)helper._layerMode.GetConstantValue() == (int)LAM_FadeOnAnimatorStatusBase.ELayerSelectMode.ByIndex)
                            {
                                UnityEditor.EditorGUILayout.HelpBox("Checking for defined layer index no.[Variabled in Weight Zone] from input to check its weight via animator [Variable in Layer Index Zone] then blend in/out module behaviour", UnityEditor.MessageType.Info);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    UnityEditor.EditorGUILayout.HelpBox("You can only use this on one of modules that derivates from LAM_FadeOnAnimatorStatusBase", UnityEditor.MessageType.Warning);
                }

                if (helper != null)
                {
                    if (helper.LegsAnimator != null)
                    {
                        try
                        {
                            GUIContent content = FGUI_Resources.GetHelpIcon("Debugging this module", "You can see the weight updating in play mode by checking LegsAnimator gizmo information (In scene view by default). You can also use [Animator Layer Checker] module for debugging layer weights.");
                            UnityEditor.EditorGUILayout.LabelField(content, UnityEditor.EditorStyles.miniLabel);
                        }
                        catch (Exception) { }
                    }
                }

            }
        }
    }
#pragma warning restore
#endif

#endregion

}
