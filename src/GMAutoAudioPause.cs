/*
 * Each frame in LateUpdate, deactivates its own GameObject once the assigned AudioSource is no
 * longer playing.
 */
using UnityEngine;

public class GMAutoAudioPause : MonoBehaviour {
	public AudioSource audioSource;

	void LateUpdate () {
		if (!audioSource.isPlaying){
			gameObject.SetActive(false);
		}
	}
}
