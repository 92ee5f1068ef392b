// Stand-in for the OneWay rewarded-video SDK: init makes it ready (the ready event follows on the
// next frame), and showPlacementID "plays" the video: start at once, then on a later frame
// finish with state "COMPLETED". Deferral runs on a hidden MonoBehaviour of the engine stand-in.
using System;
using System.Collections;
using UnityEngine;

public class OneWaySDK
{
	public delegate void ReadyHandler(string placementId);
	public delegate void StartHandler(string placementId);
	public delegate void FinishHandler(string placementId, string state);
	public delegate void ErrorHandler(string error, string message);

	public static event ReadyHandler onOneWaySDKReadyEvent;
	public static event StartHandler onOneWaySDKDidStartEvent;
	public static event FinishHandler onOneWaySDKDidFinishEvent;
	public static event ErrorHandler onOneWaySDKDidErrorEvent;

	static bool ready;
	static Runner runner;

	public static void init(string publisherId, string userId, bool testMode)
	{
		ready = true;
		Later(() => { if (onOneWaySDKReadyEvent != null) onOneWaySDKReadyEvent(string.Empty); });
	}

	public static bool IsReady() { return ready; }

	// EngineHost.Reset: the next boot is a new app, with the SDK not started and no handlers.
	internal static void Reset()
	{
		ready = false;
		onOneWaySDKReadyEvent = null; onOneWaySDKDidStartEvent = null; onOneWaySDKDidFinishEvent = null; onOneWaySDKDidErrorEvent = null;
	}

	public static void showPlacementID(string placementId)
	{
		if (!ready)
		{
			if (onOneWaySDKDidErrorEvent != null) onOneWaySDKDidErrorEvent("NOT_INITIALIZED", "init was not called");
			return;
		}
		if (onOneWaySDKDidStartEvent != null) onOneWaySDKDidStartEvent(placementId);
		Later(() => { if (onOneWaySDKDidFinishEvent != null) onOneWaySDKDidFinishEvent(placementId, "COMPLETED"); });
	}

	static void Later(Action action)
	{
		if (runner == null)
		{
			runner = new GameObject("OneWaySDK").AddComponent<Runner>();
			UnityEngine.Object.DontDestroyOnLoad(runner.gameObject);
		}
		runner.StartCoroutine(NextFrame(action));
	}

	static IEnumerator NextFrame(Action action)
	{
		yield return null;
		action();
	}

	class Runner : MonoBehaviour { }
}
