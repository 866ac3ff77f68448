// Stand-in for the post-processing effect settings: the base with its active flag, Bloom, AmbientOcclusion and the attribute that registers an effect.
using System;

namespace UnityEngine.Rendering.PostProcessing
{
    /// <summary>
    /// Only AfterStack exists here; the library also defines BeforeTransparent and BeforeStack.
    /// </summary>
    public enum PostProcessEvent
    {
        AfterStack = 2,
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class PostProcessAttribute : Attribute
    {
        public readonly Type renderer;
        public readonly PostProcessEvent eventType;
        public readonly string menuItem;
        public readonly bool allowInSceneView;

        public PostProcessAttribute(Type renderer, PostProcessEvent eventType, string menuItem, bool allowInSceneView = true)
        {
            this.renderer = renderer;
            this.eventType = eventType;
            this.menuItem = menuItem;
            this.allowInSceneView = allowInSceneView;
        }
    }

    public class PostProcessEffectSettings : ScriptableObject
    {
        public bool active = true;
    }

    /// <summary>
    /// Bloom and AmbientOcclusion hold no parameters here, unlike the library's versions.
    /// </summary>
    public sealed class Bloom : PostProcessEffectSettings
    {
    }

    public sealed class AmbientOcclusion : PostProcessEffectSettings
    {
    }
}
