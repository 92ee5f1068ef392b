// Stand-in for the Mobvista ads SDK (AssemblyCSharpMVpass): it loads no ads. Every load reports
// a failure through the caller's callback, and no video is ever ready.
using System;

namespace AssemblyCSharpMVpass
{
	public enum MVAdCategory { MV_AD_CATEGORY_NORMAL, MV_AD_CATEGORY_SPECIAL_TRAFFIC }
	public enum MVAdTemplateType { MV_TEMPLATE_NORMAL, MV_TEMPLATE_NORMAL_WITH_TERMS }

	public class MVTemplate
	{
		public MVAdTemplateType templateType;
		public int adsNum;
	}

	public class MVCampaign
	{
		public string appName;
		public string iconUrl;
		public string adCall;
	}

	public class MVRewardAdInfo { }

	public class MVUnity
	{
		/// <summary>
		/// Initialising does nothing here, and no SDK is set up.
		/// </summary>
		public static void InitMVSDKInUnity(string appId, string appKey, string userId) { }
		public static void PreloadNativeAdsInUnity(string unitId, string fbPlacementId, bool isLayoutAdSize, MVAdCategory category, MVTemplate[] templates) { }
	}

	public class MVInterstitialUnity
	{
		public static Action InterstitialAdDidLoad;
		public static Action<string> InterstitialAdDidFailWithError;
		public static Action<string> InterstitialAdShowFailed;
		public static Action InterstitialAdDidClick;
		public static Action InterstitialAdDidClosed;
		public static Action InterstitialAdShowSuccess;

		public void InitInterstitialInUnity(string unitId, MVAdCategory category) { }
		/// <summary>
		/// The failure callback runs synchronously, inside this call and before it returns, whereas
		/// the SDK answers only after its network request; ShowInterstitialInUnity likewise fails
		/// at once.
		/// </summary>
		public void LoadInterstitialInUnity() { if (InterstitialAdDidFailWithError != null) InterstitialAdDidFailWithError("no ad"); }
		public void ShowInterstitialInUnity() { if (InterstitialAdShowFailed != null) InterstitialAdShowFailed("no ad"); }
	}

	public class MVRewardAdsUnity
	{
		public static Action<string> RewardWallAdDidLoad;
		public static Action<string, string> RewardWallAdDidFailWithError;
		public static Action<string> RewardWallAdShowSuccess;
		public static Action<string, string> RewardWallAdShowFailed;
		public static Action<string> RewardWallAdDidClick;
		public static Action<string, bool, MVRewardAdInfo> RewardWallOnVideoAdDismissed;

		public static void LoadVideoInUnity(string unitId) { if (RewardWallAdDidFailWithError != null) RewardWallAdDidFailWithError(unitId, "no ad"); }
		/// <summary>
		/// Always false here, so a caller that checks readiness first never reaches
		/// ShowVideoInUnity.
		/// </summary>
		public static bool IsVideoReadyToPlayInUnity(string unitId) { return false; }
		public static void ShowVideoInUnity(string unitId, string rewardId, string userId) { if (RewardWallAdShowFailed != null) RewardWallAdShowFailed(unitId, "no ad"); }
	}

	public class MVNativeAdsUnity
	{
		public static Action<MVCampaign[]> NativeAdDidLoad;
		public static Action<string> NativeAdDidFailWithError;
		public static Action<MVCampaign> NativeAdDidClick;
		public static Action<string> NativeAdClickUrlWillStartToJump;
		public static Action<string> NativeAdClickUrlWillDidToJump;
		public static Action<string, string> NativeAdClickUrlWillDidToJumpError;

		public void InitNativeAdsInUnity(string unitId, string fbPlacementId, int width, bool isLayoutAdSize, MVAdCategory category, MVTemplate[] templates) { }
		public void AddAdsTappedCallBackForiOS() { }
		public void LoadNativeAdsInUnity() { if (NativeAdDidFailWithError != null) NativeAdDidFailWithError("no ad"); }
	}
}
