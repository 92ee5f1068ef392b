/*
 * Destroys its game object once the assigned particle system stops playing.
 */
using UnityEngine;
using System.Collections;

public class GMCoin : MonoBehaviour {
	public ParticleSystem _particle;

	IEnumerator Start() {
		while (_particle.isPlaying) {
			yield return new WaitForEndOfFrame ();
		}
		Destroy (this.gameObject);
	}
}
