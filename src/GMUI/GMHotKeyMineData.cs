/*
 * Serializable per-slot references for the mining hotkey bar; character is filled at runtime by
 * GMHotkey_Mine.Refresh.
 */
using UnityEngine;

namespace GMUI
{ 
	[System.Serializable]
	public class GMHotKeyMineData 
	{
		public UISprite skillSprite;
		public UISprite cooltimeSprite;
		public GMData.Character character;
		public GameObject _lock;
		public GameObject chefToggleEffect;
	}
}
