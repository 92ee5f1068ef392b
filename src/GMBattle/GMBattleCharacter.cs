using UnityEngine;

/// <summary>
/// Base of the battle bodies (dwarf and monster). STATE mirrors the animator's State parameter;
/// the animation events end an action with NextTurn, which gives the turn back to the battle
/// manager.
/// </summary>
public abstract class GMBattleCharacter : MonoBehaviour
{
	/// <summary>
	/// Same values as GMData.AnimationType, which BattleManager casts straight to this type.
	/// </summary>
	public enum BATTLE_STATE
	{
		IDLE,
		DASH,
		SKILL,
		DAMAGE,
		DIE,
		TAG_IN,
		RETURN,
	}

	public Animator _animator;
	[HideInInspector]
	public Transform _thisTRS;
	[HideInInspector]
	public GMData.AnimationType STATE = GMData.AnimationType.IDLE;

	/// <summary>
	/// Shows the body and places it at a local position; 50 units out parks it off screen, 15 is
	/// the fighting spot.
	/// </summary>
	public void Init(Vector3 localPos)
	{
		gameObject.SetActive(true);
		_thisTRS = transform;
		_thisTRS.localPosition = localPos;
	}

	public void SetState(GMData.AnimationType state)
	{
		STATE = state;
		_animator.SetInteger("State", (int)state);
	}

	public void SetState(BATTLE_STATE state)
	{
		SetState((GMData.AnimationType)state);
	}

	public virtual void Damage(float damage, bool isCri)
	{
	}

	public virtual void Refresh()
	{
	}

	/// <summary>
	/// Ends this body's action: it goes back to idle and the other side takes the next turn.
	/// </summary>
	public void NextTurn()
	{
		SetState(GMData.AnimationType.IDLE);
		GMSceneManager.SceneMgr.BattleScene._battleManager.ChangeAttackCharacter();
	}
}
