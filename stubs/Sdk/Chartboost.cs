// Stand-in for the Chartboost ads SDK: no interstitial is ever loaded.
namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation();
	}

	public class Chartboost
	{
		public static bool hasInterstitial(CBLocation location) { return false; }
		// Used by src/CBAdsManager.cs; with no interstitial loaded there is nothing to show.
		public static void showInterstitial(CBLocation location) { }
	}
}
