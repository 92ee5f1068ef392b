using System;

/// <summary>
/// Paces ads: each kind may show again only once IntervalSEC has passed since it was last shown.
/// It also remembers that the app is being paused by an ad the game opened itself, so the resume
/// that follows is not taken for the player coming back.
/// </summary>
public class AdsIntervalManager
{
	// Three minutes, the same wait as the shop's ad reward (ADSReward.ADSWaitCoolSEC).
	public const double IntervalSEC = GMData.ADSReward.ADSWaitCoolSEC;

	private static AdsIntervalManager _instance;
	public static AdsIntervalManager Instance
	{
		get
		{
			if (_instance == null)
				_instance = new AdsIntervalManager();
			return _instance;
		}
	}

	// Last show time per eIntervalType; MinValue means never shown, so the first ad is allowed.
	private DateTime[] lastShowTime = new DateTime[Enum.GetValues(typeof(eIntervalType)).Length];
	private bool isPause = false;

	AdsIntervalManager()
	{
		for (int i = 0; i < lastShowTime.Length; i++)
			lastShowTime[i] = DateTime.MinValue;
	}

	public bool isItPossibleToShowAds(eIntervalType type)
	{
		return (UnbiasedTime.Instance.Now() - lastShowTime[(int)type]).TotalSeconds >= IntervalSEC;
	}

	public void RefreshAdsInterval(eIntervalType type)
	{
		lastShowTime[(int)type] = UnbiasedTime.Instance.Now();
	}

	/// <summary>
	/// Called just before the game opens an ad, which pauses the app.
	/// </summary>
	public void PauseNow()
	{
		isPause = true;
	}

	public bool isPauseByReward()
	{
		return isPause;
	}

	public void ClearPauseInformation()
	{
		isPause = false;
	}
}
