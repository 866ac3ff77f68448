// Stand-in for the post-processing parameters: a value an effect setting holds, for floats, colours and textures.
using System;

namespace UnityEngine.Rendering.PostProcessing
{
    [Serializable]
    public class ParameterOverride<T>
    {
        public T value;
    }

    [Serializable]
    public sealed class FloatParameter : ParameterOverride<float>
    {
    }

    [Serializable]
    public sealed class ColorParameter : ParameterOverride<Color>
    {
    }

    [Serializable]
    public sealed class TextureParameter : ParameterOverride<Texture>
    {
    }
}
