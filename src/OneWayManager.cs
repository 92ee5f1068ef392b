/*
 * Sets up a video SDK and relays its finish event to the most recent caller of ShowAds. Init,
 * called from DukeManager.Awake, passes the publish ID as both publisher and user ID, turns test
 * mode off and subscribes static handlers. EventOnOneWaySDKDidFinish forwards placement and state
 * to the delegate that ShowAds stored.
 */
using UnityEngine;

public class OneWayManager : MonoBehaviour {

    public delegate void OnVideoFinished(string _placement, string _state);
    public const string ONEWAY_PUBLISH_ID = "YOUR_ONEWAY_PUBLISH_ID";

    /// <summary>
    /// Stays true until Init sets it to false, just before handing it to the SDK.
    /// </summary>
    public static bool is_test_mode_ = true;

    private static OneWayManager _instance;

    private static OnVideoFinished onVideoFinished_ = null;
    public static OneWayManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(OneWayManager)) as OneWayManager;
                if (_instance == null)
                {
                    _instance = new GameObject().AddComponent<OneWayManager>();
                    _instance.gameObject.name = _instance.GetType().Name;
                }

                DontDestroyOnLoad(_instance);
            }
            return _instance;
        }
    }

    public static void Init()
    {
        is_test_mode_ = false;

        string publisherID = ONEWAY_PUBLISH_ID;
        string userID = ONEWAY_PUBLISH_ID;

        OneWaySDK.init(publisherID, userID, is_test_mode_);

        // Subscriptions use +=, so every Init call adds one more handler to each event.
        OneWaySDK.onOneWaySDKReadyEvent += EventOnOneWaySDKReady;
        OneWaySDK.onOneWaySDKDidStartEvent += EventOnOneWaySDKDidStart;
        OneWaySDK.onOneWaySDKDidFinishEvent += EventOnOneWaySDKDidFinish;
        OneWaySDK.onOneWaySDKDidErrorEvent += EventOnOneWaySDKDidError;
    }

    public bool isReadyToShow()
    {
        // An instance method, but it only asks the static SDK whether an ad is ready.
        return OneWaySDK.IsReady();
    }

    private static void EventOnOneWaySDKDidError(string err, string msg)
    {
    }

    private static void EventOnOneWaySDKDidFinish(string placement, string state)
    {
        if (onVideoFinished_ == null)
        {
            return;
        }
        // The delegate is not cleared after it runs, so a later finish event with no new ShowAds
        // call still reaches it.
        onVideoFinished_(placement, state);
    }

    private static void EventOnOneWaySDKDidStart(string placement)
    {
    }

    private static void EventOnOneWaySDKReady(string placement)
    {
    }

    public static void ShowAds(int _unit_id, OnVideoFinished _on_video_finished)
    {
        onVideoFinished_ = _on_video_finished;
        // The int unit is sent as its decimal string, so 3 becomes "3".
        OneWaySDK.showPlacementID(_unit_id.ToString());
    }
}
