/// <summary>
/// Wall-clock time as Unix seconds.
/// </summary>
public static class TimeManager
{
	public static long Now
	{
		get { return System.DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
	}
}
