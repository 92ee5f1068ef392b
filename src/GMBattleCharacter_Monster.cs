/*
 * Binds a monster record to its battle sprite and applies attacks, critical hits, touch damage and
 * death to that record. After each change it asks the battle manager to refresh the monster UI.
 */
using UnityEngine;
using UnityEngine.UI;

public class GMBattleCharacter_Monster : GMBattleCharacter
{
	[HideInInspector]
	public GMData.MonsterDB _link_monster;

	public void SetMonster(GMData.MonsterDB monster)
	{
		if (monster != null)
		{
			_link_monster = monster;

			_animator.runtimeAnimatorController = monster.controller;
			// "Sub" selects the monster variant within the shared controller.
			_animator.SetInteger("Sub", monster.selectedMonsterID);
		}
	}

	public void AttackDamaage()
	{
		GMSceneManager.SceneMgr.BattleScene._battleManager.Attack((int)_link_monster.Attack);
	}

	public override void Damage(float damage, bool isCri)
	{
		GMBattleDamageLabel damageLabel = null;

		float tDamage = damage;

		if (isCri)
		{
			damageLabel = GMSpawn.GetSpawn<GMBattleDamageLabel>("Cri Number");
			// A critical hit doubles the damage and uses the crit label, so 40 becomes 80.
			tDamage = tDamage + tDamage;
		}
		else
		{
			damageLabel = GMSpawn.GetSpawn<GMBattleDamageLabel>("Damage Number");
		}

		damageLabel.Play(_thisTRS, (int)tDamage);

		_link_monster.Health -= tDamage;

		// Health is truncated before the check, so 0.4 left already counts as dead.
		if ((int)_link_monster.Health <= 0)
		{
			SetState(GMData.AnimationType.DIE);
		}
		else
		{
			SetState(GMData.AnimationType.DAMAGE);
		}

        Refresh();
    }

    /// <summary>
    /// Touch hits never crit and play no DAMAGE state, and the float check here means 0.4 left is
    /// still alive.
    /// </summary>
    public void TouchDamage(float damage)//터치 데미지.
    {
		GMBattleDamageLabel damageLabel = GMSpawn.GetSpawn<GMBattleDamageLabel>("Damage Number");
		damageLabel.Play(_thisTRS, (int)damage);

		_link_monster.Health -= damage;

		if (_link_monster.Health <= 0)
		{
			SetState(GMData.AnimationType.DIE);
		}
		Refresh();
	}

    public void Die()
    {
        // A dead monster is handed to the battle manager's TagMonster.
        GMSceneManager.SceneMgr.BattleScene._battleManager.TagMonster(_link_monster);
    }

    public override void Refresh()
    {
        GMSceneManager.SceneMgr.BattleScene._battleManager._ui.RefreshMonster();
    }
}
