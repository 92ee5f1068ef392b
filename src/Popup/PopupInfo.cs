using System;
using UnityEngine;

namespace Popup
{
	/// <summary>
	/// Serializable link between a popup and a string ID, editable in the inspector.
	/// </summary>
	[Serializable]
	public class PopupInfo
	{
		public GMPopupBase target;
		public string PopupID = string.Empty;
	}
}
