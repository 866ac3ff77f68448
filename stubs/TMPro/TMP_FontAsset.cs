// Stand-in for TMPro.TMP_FontAsset and TextureMappingOptions: a font asset and how a texture is laid across text.
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
    }

    public enum TextureMappingOptions
    {
        Character = 0,
        Line = 1,
        Paragraph = 2,
        MatchAspect = 3
    }
}
