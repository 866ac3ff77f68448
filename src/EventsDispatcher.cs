/// <summary>
/// Global instance holder; ClearInstance sets Instance to null and does not recreate it.
/// </summary>
public class EventsDispatcher
{
	public static EventsDispatcher Instance = new EventsDispatcher();

	public static void ClearInstance()
	{
		Instance = null;
	}
}
