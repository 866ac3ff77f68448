// Stand-in for UnityEngine.Rendering.PostProcessing.PostProcessEffectRenderer: the base an effect's renderer derives from, for its settings type.
namespace UnityEngine.Rendering.PostProcessing
{
    public abstract class PostProcessEffectRenderer<T> where T : PostProcessEffectSettings
    {
    }
}
