// Stand-in for the Tapjoy offer-wall SDK: it never connects, so placements are never ready and
// a content request never succeeds.
using UnityEngine;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public static bool IsConnected { get { return false; } }
		public static void SetPushNotificationDisabled(bool disabled) { }
	}

	public class TJPlacement
	{
		public delegate void OnRequestSuccessHandler(TJPlacement placement);
		public static event OnRequestSuccessHandler OnRequestSuccess;

		public static TJPlacement CreatePlacement(string name) { return new TJPlacement(); }
		public bool IsContentReady() { return false; }
		public void RequestContent() { }
		public void ShowContent() { }
	}

	public abstract class TapjoyRuntimeCallbacks : MonoBehaviour
	{
		public abstract string GetFyberUserId();
	}
}
