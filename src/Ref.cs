/// <summary>
/// Class box wrapping one mutable value of any type T.
/// </summary>
public class Ref<T>
{
    public T t;
}
