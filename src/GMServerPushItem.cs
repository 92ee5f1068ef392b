using UnityEngine;

/// <summary>
/// Holder of the pushed timed-item save; GMTakeItemPopup runs it once when the reward popup
/// closes.
/// </summary>
public class GMServerPushItem : MonoBehaviour
{
	public static System.Action TimeItemSaveFunc;
}
