/*
 * Floating miss marker built like the damage label, with only alpha and position tweens and a
 * sprite instead of text.
 */
using UnityEngine;

public class GMBattleMissLabel : MonoBehaviour
{
	public TweenAlpha	tweenAlpha;
	public TweenPosition	tweenPos;
	public UISprite			sprite;

	private Transform		_thisTRS;

	public Vector2 _Offset = Vector2.zero;

	private void Awake()
	{
		_thisTRS = transform;
	}

	private void OnDisable()
	{
		gameObject.SetActive(false);

		// Restores the sprite's local position and full alpha so the next Play starts from the
		// start of the tweens.
		sprite.cachedTransform.localPosition = Vector3.zero;
		sprite.alpha = 1;
	}

	public void Play(Transform target)
	{
		Vector3 pos = GMSceneManager.SceneMgr.BattleScene._camera.WorldToViewportPoint(target.position);
		pos = GMSceneManager.SceneMgr.BattleScene._uiCamera.ViewportToWorldPoint(pos);
		pos.x += _Offset.x;
		pos.y += _Offset.y;
		pos.z = 0;
		_thisTRS.position = pos;

		// The position is set before activation, so the marker appears already in place.
		tweenAlpha.ResetToBeginning();

		tweenPos.ResetToBeginning();
		
		tweenAlpha.Play(true);
		
		tweenPos.Play(true);

		gameObject.SetActive(true);
	}

	public void Stop()
	{
		gameObject.SetActive(false);
	}
}
