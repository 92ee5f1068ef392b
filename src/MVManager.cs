/*
 * Drives a reward-video and interstitial ad SDK. InitMVSDK initialises it and preloads both reward
 * units. ShowInterstitial loads an interstitial and shows it once loaded. ShowRewardAds plays a
 * loaded video and reports completion and dismissal through caller delegates. The SDK callbacks
 * are static fields, so each Show call replaces the handlers from the previous call. GetSign
 * hashes the iOS app ID and key together.
 */
using AssemblyCSharpMVpass;
using UnityEngine;
using System.Security.Cryptography;
using System.Text;

public class MVManager : MonoBehaviour {
    public static string MV_UNIT_ID_REWARD_KEY = "YOUR_MV_REWARD_KEY_UNIT_ID";
    public static string MV_UNIT_ID_REWARD_GIFT = "YOUR_MV_REWARD_GIFT_UNIT_ID";
    public static string MV_REWARD_ID = "YOUR_MV_REWARD_ID";

    public static string MV_UNIT_ID_FULL_RESUME = "YOUR_MV_FULL_RESUME_UNIT_ID";

    public delegate void OnFinishedIntersitialAds();
    public delegate void OnVideoFinished(string _placement, string _state);
    public delegate void OnVideoDissmissed();

    const string MVSDKAppIDForiOS = "YOUR_MV_APP_ID";
    const string MVSDKApiKeyForiOS = "YOUR_MV_API_KEY";

    private MVInterstitialUnity interstitialAd;

    private static MVManager _instance;

    private static OnVideoFinished onVideoFinished_ = null;
    private static OnVideoDissmissed onDissMiised_ = null;
    
    public static MVManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(MVManager)) as MVManager;
                if (_instance == null)
                {
                    _instance = new GameObject().AddComponent<MVManager>();
                    _instance.gameObject.name = _instance.GetType().Name;
                }

                DontDestroyOnLoad(_instance);
            }
            return _instance;
        }
    }

    public void InitMVSDK()
    {
        string s1 = null; //ie appId
        string s2 = null; //ie appKey
        string s3 = null; //ie UserId
        MVUnity.InitMVSDKInUnity(s1,s2,s3); //init

        // Starts loading both reward units right after init, so isRewardAdsReady can turn true
        // without a further call.
        LoadRewardAds();
    }

    public void InitBanner()
    {
        
    }

    public void ShowInterstitial(string _unit_id, OnFinishedIntersitialAds _on_video_finished = null) {
        // Each call builds a new interstitial object and overwrites the field.
        interstitialAd = new MVInterstitialUnity();
        interstitialAd.InitInterstitialInUnity(_unit_id, MVAdCategory.MV_AD_CATEGORY_NORMAL);//init Interstitial

        if (interstitialAd != null)
        {
            // Shows as soon as loading finishes, so callers make no separate ready check. The
            // lambda reads the field, so it shows whichever interstitial was stored last.
            MVInterstitialUnity.InterstitialAdDidLoad = () =>
            {
                interstitialAd.ShowInterstitialInUnity();
            };
            MVInterstitialUnity.InterstitialAdDidFailWithError = (string error) =>
            {
                
            };
            MVInterstitialUnity.InterstitialAdShowFailed = (string error) =>
            {
            };
            MVInterstitialUnity.InterstitialAdDidClick = () =>
            {
                
            };
            MVInterstitialUnity.InterstitialAdDidClosed = () =>
            {
                
            };
            // The caller's delegate runs when the ad is shown, not when it closes.
            MVInterstitialUnity.InterstitialAdShowSuccess = () =>
            {
                if (_on_video_finished != null)
                {
                    _on_video_finished();
                }
            };

            // The handlers are assigned before loading starts, so even a fast load finds them in
            // place.
            interstitialAd.LoadInterstitialInUnity();//loadAds
        }
    }

    public void LoadRewardAds()
    {
        // Load results are ignored here; callers poll readiness through isRewardAdsReady.
        MVRewardAdsUnity.RewardWallAdDidLoad = (string unitId) =>
        {
        };

        MVRewardAdsUnity.RewardWallAdDidFailWithError = (string unitId, string error) =>
        {
        };

        MVRewardAdsUnity.LoadVideoInUnity(MV_UNIT_ID_REWARD_GIFT);
        MVRewardAdsUnity.LoadVideoInUnity(MV_UNIT_ID_REWARD_KEY);
    }
    
    public bool isRewardAdsReady(string _unit_id) { 
        return MVRewardAdsUnity.IsVideoReadyToPlayInUnity(_unit_id);
    }

    public void ShowRewardAds(string _unit_id, OnVideoFinished _on_video_finished, OnVideoDissmissed _on_video_dissmissed)
    {
        if (MVRewardAdsUnity.IsVideoReadyToPlayInUnity(_unit_id) == false)
        {
            // An early return calls neither delegate and leaves the previously stored ones in
            // place.
            return;
        }

        // These are static, so a second ShowRewardAds before the first video ends redirects both
        // callbacks to the newer caller.
        onVideoFinished_ = _on_video_finished;
        onDissMiised_ = _on_video_dissmissed;

        MVRewardAdsUnity.RewardWallAdShowSuccess = (string unitId) =>
        {
            if (onVideoFinished_ == null)
            {
                return;
            }

            // The state argument is always empty here, whereas OneWayManager forwards the state
            // the SDK reports.
            onVideoFinished_(unitId, string.Empty);
        };

        MVRewardAdsUnity.RewardWallAdShowFailed = (string unitId, string error) =>
        {
        };

        MVRewardAdsUnity.RewardWallAdDidClick = (string unitId) =>
        {
        };

        // The dismiss delegate runs whatever the converted flag says.
        MVRewardAdsUnity.RewardWallOnVideoAdDismissed = (string unitId, bool converted, MVRewardAdInfo rewardInfo) =>
        {
            if (onDissMiised_ == null)
            {
                return;
            }

            onDissMiised_();
        };

        // Passes the persistent install ID from DukeUtil as the user for the reward.
        MVRewardAdsUnity.ShowVideoInUnity(_unit_id, MV_REWARD_ID, DukeUtil.GetUniqueID());
    }
    
    public static string GetSign()
    {
        return MD5Hash(MVSDKAppIDForiOS + MVSDKApiKeyForiOS);
    }

    /// <summary>
    /// Returns the MD5 digest as lowercase hex, two characters per byte, so the result is 32
    /// characters long.
    /// </summary>
    public static string MD5Hash(string input)
    {
        StringBuilder hash = new StringBuilder();
        MD5CryptoServiceProvider md5provider = new MD5CryptoServiceProvider();
        byte[] bytes = md5provider.ComputeHash(new UTF8Encoding().GetBytes(input));
        for (int i = 0; i < bytes.Length; i++)
        {
            hash.Append(bytes[i].ToString("x2"));
        }
        return hash.ToString();
    }
}
