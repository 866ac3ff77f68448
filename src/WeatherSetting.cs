/// <summary>
/// Stores an integer weather value that Apply overwrites with its argument.
/// </summary>
public class WeatherSetting
{
	public int value;

	public void Apply(int value)
	{
		this.value = value;
	}
}
