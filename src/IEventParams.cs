/// <summary>
/// Generic wrapper carrying one value of type T, set in the constructor.
/// </summary>
public class IEventParams<T>
{
	public T value;

	public IEventParams(T value)
	{
		this.value = value;
	}
}
