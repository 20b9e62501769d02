/// <summary>
/// The current time that the daily gifts count from.
/// </summary>
public class NetworkTime
{
	public System.DateTime GetTime()
	{
		return System.DateTime.UtcNow;
	}
}
