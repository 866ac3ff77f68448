/// <summary>
/// Contract for objects that receive a HitStruct through Hit.
/// </summary>
public interface IHittable
{
    void Hit(HitStruct hit);
}
