/// <summary>
/// Builder with one shared static instance, created when the class initializes.
/// </summary>
public class BuilderMultiPlace : ProceduralBuilder
{
    public static readonly BuilderMultiPlace Singleton = new BuilderMultiPlace();
}
