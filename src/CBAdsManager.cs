using ChartboostSDK;

/// <summary>
/// Full-screen ads through Chartboost at the default location.
/// </summary>
public class CBAdsManager
{
	private static CBAdsManager _instance;
	public static CBAdsManager Instance
	{
		get
		{
			if (_instance == null)
				_instance = new CBAdsManager();
			return _instance;
		}
	}

	public bool isReady()
	{
		return Chartboost.hasInterstitial(CBLocation.Default);
	}

	public void Show()
	{
		Chartboost.showInterstitial(CBLocation.Default);
	}
}
