// Stand-in for UnityEngine.Animator and its controller assets: parameters, the state asked to play and settings are kept; nothing is animated.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode
    {
        Normal = 0
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        string playing;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public AnimatorUpdateMode updateMode { get; set; }

        public void SetTrigger(string name) => parameters[name] = true;

        public void ResetTrigger(string name) => parameters[name] = false;

        public void SetBool(string name, bool value) => parameters[name] = value;

        public void SetFloat(string name, float value) => parameters[name] = value;

        public void Play(string stateName) => playing = stateName;

        public void Play(string stateName, int layer, float normalizedTime) => playing = stateName;

        /// <summary>
        /// Searches descendants for a transform named like the enum value; Unity maps bones through
        /// the humanoid avatar, whatever the transforms are called.
        /// </summary>
        public Transform GetBoneTransform(HumanBodyBones humanBoneId) => Find(transform, humanBoneId.ToString());

        static Transform Find(Transform node, string name)
        {
            foreach (Transform child in node.children)
            {
                Transform found = child.name == name ? child : Find(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
