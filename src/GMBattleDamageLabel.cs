/*
 * Pooled floating damage number. Play resets and runs the scale, alpha and position tweens and
 * places the label over a battle-world target, and OnDisable puts the tweened values back for the
 * next use.
 */
using UnityEngine;

public class GMBattleDamageLabel : MonoBehaviour
{
	public UILabel			_label;
	public TweenScale		_tweenScale;
	public TweenAlpha		_tweenAlpha;
	public TweenPosition	_tweenPos;
	private Transform		_thisTRS;
	public Vector2 _Offset = Vector2.zero;

	private void Awake()
	{
		_thisTRS	= transform;
	}

	private void OnDisable()
	{
		_label.cachedTransform.localPosition	= Vector3.zero;
		_label.cachedTransform.localScale		= _tweenScale.from;
		_label.alpha							= _tweenAlpha.from;

		gameObject.SetActive(false);
	}

	public void Play(Transform target, int dmg)
	{
		gameObject.SetActive(true);
		_label.text = dmg.ToString();
		_tweenScale.ResetToBeginning();
		_tweenAlpha.ResetToBeginning();
		_tweenPos.ResetToBeginning();
		_tweenScale.PlayForward();
		_tweenAlpha.PlayForward();
		_tweenPos.PlayForward();

		// The battle camera's world position becomes a viewport point and then a world point
		// through the UI camera, so the label sits over the target on the UI layer before the
		// offset is added.
		Vector3 pos = GMSceneManager.SceneMgr.BattleScene._camera.WorldToViewportPoint(target.position);
		pos = GMSceneManager.SceneMgr.BattleScene._uiCamera.ViewportToWorldPoint(pos);
		pos.x += _Offset.x;
		pos.y += _Offset.y;
		pos.z = 0;
		_thisTRS.position = pos;
	}

	public void Stop()
	{
		gameObject.SetActive(false);
	}
}
