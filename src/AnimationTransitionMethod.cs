/// <summary>
/// Two transition methods: going to zero or going to a target.
/// </summary>
public enum AnimationTransitionMethod
{
    GoToZero,
    GoToTarget
}
