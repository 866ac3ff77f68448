/// <summary>
/// Holds one boxed value and returns it only when it is of the requested type T.
/// </summary>
public class StreamedDataHolder
{
    public object value;

    public bool TryGetT<T>(out T result)
    {
        if (value is T typed)
        {
            result = typed;
            return true;
        }
        result = default;
        return false;
    }
}
