/*
 * Keeps a marker over a world-space target by projecting the target's position through the play
 * camera's viewport into the UI camera's world space, and hides the marker once the target is
 * null.
 */
using UnityEngine;

public class GMExclamationMark : MonoBehaviour
{
	private Transform _thisTRS;
	private Transform _target;
	
	void Awake()
	{
		_thisTRS = transform;
	}
	
	public void Play(Transform target)
	{
		_target = target;
		gameObject.SetActive(true);
	}
	
	public void Stop()
	{
		_target = null;
		gameObject.SetActive(false);
	}
	
	void LateUpdate ()
	{
		if (_target != null)
		{
			Vector3 viewPos = GMSceneManager.SceneMgr.PlayScene._mainCamera.WorldToViewportPoint(_target.position);
			viewPos = GMSceneManager.SceneMgr.UiScene._cam.ViewportToWorldPoint(viewPos);
			viewPos.z = 0;
			_thisTRS.position = viewPos;
		}
		else
		{
			Stop();
		}
	}
}
