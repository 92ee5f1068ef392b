using System.Collections;
using UnityEngine;

/// <summary>
/// Pooled particle shown at a tap; the caller activates it and sets trs.position, and it
/// deactivates itself once the particle stops.
/// </summary>
public class GMParticleEffect : MonoBehaviour
{
	public ParticleSystem _particle;
	[HideInInspector]
	public Transform trs;

	void Awake()
	{
		trs = transform;
	}

	void OnEnable()
	{
		StartCoroutine(EndCoroutine());
	}

	IEnumerator EndCoroutine()
	{
		yield return new WaitForEndOfFrame();
		while (_particle != null && _particle.isPlaying)
		{
			yield return new WaitForEndOfFrame();
		}
		gameObject.SetActive(false);
	}
}
