/*
 * Shows a localized steal result, then fades it out and hides it again once the fade ends.
 */
using UnityEngine;

public class GMBattleStealMsg : MonoBehaviour
{
	public LocalChange localChange;

	void Start()
	{
		gameObject.SetActive(false);
	}

	public void Play(string itemName, int count)
	{
		// Fades alpha to 0 over one second after a 0.58 second delay, then sends "Stop" to this
		// object.
		TweenAlpha tween		= TweenAlpha.Begin(gameObject, 1, 0);
		tween.eventReceiver		= gameObject;
		tween.callWhenFinished	= "Stop";
		tween.delay				= 0.58f; //Offset

		localChange.SetID("UI_TEXT_SEAL_COMP", LocalChange.LocalTarget.UI);
		// The item name and count fill the localized template's two slots.
		localChange.Mix(new string[] { itemName, count.ToString()});

		gameObject.gameObject.SetActive(true);
	}

	public void PlayFail()
	{
		TweenAlpha tween = TweenAlpha.Begin(gameObject, 1, 0);
		tween.eventReceiver = gameObject;
		tween.callWhenFinished = "Stop";
		tween.delay = 0.58f; //Offset

		localChange.SetID("UI_TEXT_SEAL_FAIL", LocalChange.LocalTarget.UI);

		gameObject.gameObject.SetActive(true);
	}

	void Stop()
	{
		// Alpha goes back to 1 so the next Play starts fully visible.
		gameObject.GetComponent<UIWidget>().alpha = 1;
		gameObject.gameObject.SetActive(false);
	}
}
