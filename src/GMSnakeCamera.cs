using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes the play camera around a resting point for a while, then puts it back and calls back.
/// </summary>
public class GMSnakeCamera : MonoBehaviour
{
	public void Shake(Vector3 origin, float duration, float amount, Action complete)
	{
		StartCoroutine(ShakeCoroutine(origin, duration, amount, complete));
	}

	IEnumerator ShakeCoroutine(Vector3 origin, float duration, float amount, Action complete)
	{
		Transform cameraTRS = GMSceneManager.SceneMgr.PlayScene._mainCameraTRS;
		float time = 0f;

		// Each frame the camera jumps to a random spot up to amount away in x and y; z stays.
		while (time < duration)
		{
			cameraTRS.localPosition = origin + new Vector3(UnityEngine.Random.Range(-amount, amount), UnityEngine.Random.Range(-amount, amount), 0f);
			time += Time.deltaTime;
			yield return null;
		}

		cameraTRS.localPosition = origin;

		if (complete != null)
			complete();
	}
}
