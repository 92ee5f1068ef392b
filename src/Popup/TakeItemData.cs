using System;
using UnityEngine;

namespace Popup
{
	/// <summary>
	/// Serializable pair of an item ID and a count.
	/// </summary>
	[Serializable]
	public class TakeItemData
	{
		public int ID;
		public int Cnt;
	}	
}
