/*
 * Queued notification requests: type selects which UI shows them, and the recovery subclass adds
 * the character ID and tier.
 */
using UnityEngine;

namespace GMUI
{
	public class NotifyUIData
	{
		public GMNotify.NotifyType type;
		public string localID = string.Empty;
	}
}

namespace GMUI{
    public class NotifyUIData_Recovery : NotifyUIData
    {
        public int charID;
        public int tier;
    }
}
