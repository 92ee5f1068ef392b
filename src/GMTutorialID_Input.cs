/*
 * Stores the typed nickname and advances the tutorial, or shows the error object when the label is
 * empty.
 */
using UnityEngine;

public class GMTutorialID_Input : MonoBehaviour {

    public GMTutorialUI tutorial;
	public UILabel labelUI;
    public GameObject ErrorMsg;

    public void Clk_OK()
    {
		if (string.IsNullOrEmpty(labelUI.text)) {
			ErrorMsg.SetActive(true);
		} else {
			GMData.Player.Playdata.NickName = labelUI.text;
	        tutorial.NextTutorial();
	        this.gameObject.SetActive(false);
		}
    }
}
