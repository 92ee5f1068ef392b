/*
 * Registers this object by name for the tutorial once the map maker exists, then removes itself.
 */
using UnityEngine;

public class GMTutorialItem : MonoBehaviour 
{
	void OnEnable()
	{
		if (GMMapMaker.Instance != null) {
			GMUI.Tutorial.Add (this.name, this.transform);
			GameObject.Destroy (this);
		}
	}
}
