/*
 * Shows a skill's level and its pending card count, hiding the plus group at zero and coloring the
 * count red when the level plus the count exceeds the character level, e.g. 9 + 2 against level
 * 10.
 */
using System;

namespace GMUI
{

	[Serializable]
	public class SkillInfoUI
	{
		public UILabel countlabel;
		public LocalChange levelLabel;
		public UnityEngine.GameObject plusGroup;

		public void Set(int charLv,int lv, int plus)
		{
			levelLabel.Mix(lv.ToString());
			plusGroup.SetActive(plus>0);
			countlabel.text = plus.ToString();

			if(charLv < (lv+plus))
				countlabel.color = UnityEngine.Color.red;
			else
				countlabel.color = UnityEngine.Color.white;
		}
	}
}
