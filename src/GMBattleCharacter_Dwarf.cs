/*
 * Drives a dwarf's battle sprite. It picks the sprite's animator, turns hits into miss or damage
 * results and animation states, and runs its tag and battle skills through the battle manager and
 * UI. The skillData field is shared: TagSkill and OnSKill set it, UIEffect reads it, and
 * CheckedNextTuren uses it to decide whether a skill ends the turn. OnEffect, CheckedTagSkill,
 * OnSKill and CheckedNextTuren all branch on the current STATE, so their result depends on the
 * animation state the sprite is in when they run.
 */
using UnityEngine;
using UnityEngine.UI;

public class GMBattleCharacter_Dwarf : GMBattleCharacter
{
	[HideInInspector]
	public GMData.Character _link_player;
	public Transform effectTRS;

	GMData.DwarfSkillData skillData;

	/// <summary>
	/// Raid battles use the dwarf's raid controller; a null character leaves the sprite untouched.
	/// </summary>
	public void SetDwarf(GMData.Character character)
	{
		if (character != null)
		{
			_link_player = character;
			
			if (GMSceneManager.SceneMgr.BattleScene.isRaid)
				MyUtil.UnityResources.SetAnimator(ref _animator, GMDBData.instance._dwarfStatsLoader.FindDwarf(character.ID).battleRaidController);
			else
				MyUtil.UnityResources.SetAnimator(ref _animator,GMDBData.instance._dwarfStatsLoader.FindDwarf(character.ID).battleController);

			// Animator tiers are one-based, so TIER 0 is sent as 1.
			_animator.SetInteger("Tier", _link_player.TIER + 1);
            SetState(GMData.AnimationType.IDLE);
		}
	}

	public void TagOut()
	{
		// Parks the sprite 50 units to the left of its parent origin.
		_thisTRS.localPosition = Vector3.left * 50;
	}

	public void AttackDamaage()
	{
		// Current Attack is truncated to int, so 57.9 hits for 57.
		GMSceneManager.SceneMgr.BattleScene._battleManager.Attack((int)_link_player.currentStats.Attack);//자신이 가지고 있는 데미지.
	}

	public override void Damage(float damage, bool isCri)
	{
		bool miss = false;
		// Dodge roll: Random.Range(0, 100) gives 0 to 99, so Avoid 15 misses on 15 of the 100
		// values, about 15%.
		if (Random.Range(0, 100) < _link_player.maxStats.Avoid)
		{
			GMBattleMissLabel obj = GMSpawn.GetSpawn<GMBattleMissLabel>("Miss Number");
			obj.Play(_thisTRS);
			miss = true;
		}
		else
		{
			GMBattleDamageLabel obj = GMSpawn.GetSpawn<GMBattleDamageLabel>("Damage Number");
			obj.Play(_thisTRS, (int)damage);
		}

		// Only an IDLE dwarf reacts. A hit goes to _link_player.Damage, and a true result means
		// DIE, otherwise DAMAGE; a miss still plays DAMAGE. In any other state the label shows but
		// no health is taken.
		if(STATE == GMData.AnimationType.IDLE)
		{
            if (!miss)
            {
				if (_link_player.Damage(damage))
				{
					SetState(GMData.AnimationType.DIE);
				}
				else
				{
					SetState(GMData.AnimationType.DAMAGE);
				}
			}
			else
			{
				SetState(GMData.AnimationType.DAMAGE);
			}
		}
        Refresh();
		// Every hit before tutorial step 6 advances the tutorial.
		if (GMTutorialManager.IsTutorialPlay && GMTutorialManager.TutoriaSaveID < 6)
		{
			GMTutorialManager.OnPlaySceneTutorial();
		}
	}
	
	/// <summary>
	/// The dead dwarf is reported, then the pending tag target is cleared to -1, then a tag with -1
	/// is requested.
	/// </summary>
	public void Die()
	{
        GMSceneManager.SceneMgr.BattleScene._battleManager.DieDwarf(_link_player);
		GMSceneManager.SceneMgr.BattleScene._battleManager.tagWaitIndex = -1;
		GMSceneManager.SceneMgr.BattleScene._battleManager.TagDwarf(-1);
	}

	public override void Refresh()
	{
		GMSceneManager.SceneMgr.BattleScene._battleManager._ui.RefreshDwarfPos(_link_player);
	}

	/// <summary>
	/// Tag skills play only when the EXCHANGE skill level is above 0; when no skill data is found
	/// the method returns before the UI refresh below.
	/// </summary>
	public void TagSkill()
	{
		if (_link_player.characterSkill[(int)GMData.CharacterSkillData.TYPE.EXCHANGE].LEVEL > 0)
		{
			_link_player.tagSkillProc.Play();
			skillData = GMDBData.instance._dwarfSkillLoader.FindItem(_link_player.characterSkill[(int)GMData.CharacterSkillData.TYPE.EXCHANGE].ID);
			
			if (skillData == null)
			{
				return;
			}

			if (!string.IsNullOrEmpty(skillData.baUIEffect))
			{
                UIEffect(skillData.baUIEffect);
			}
		}

		GMSceneManager.SceneMgr.BattleScene._battleManager._ui.RefreshDwarfPos(_link_player);
		GMSceneManager.SceneMgr.BattleScene._battleManager._ui.RefreshMonster();
    }

    public void OnEffect(string effectName)
    {
       
        // During TAG_IN, a dwarf without an EXCHANGE skill spawns no effect and skips OnSKill.
        switch (STATE)
        {
            case GMData.AnimationType.TAG_IN:
            if(_link_player.characterSkill[(int)GMData.CharacterSkillData.TYPE.EXCHANGE].LEVEL <= 0)
            {
                return;
            }
            break;
        }

        Transform effect = GMSceneManager.SceneMgr.BattleScene.FindBattleEffect(effectName);
        if (effect != null)
        {
            Transform clone = MyUtil.UnityResources.Instantiate<Transform>(effect);
            clone.position = effectTRS.position;
        }
            // OnSKill itself acts only in the SKILL state.
            OnSKill();
    }

    public void CheckedTagSkill()
    {
        // Without an EXCHANGE skill, no effect event ends the tag, so the turn is advanced here.
        if (STATE == GMData.AnimationType.TAG_IN && _link_player.characterSkill[(int)GMData.CharacterSkillData.TYPE.EXCHANGE].LEVEL <= 0)
        {
            NextTurn();
        }
    }

    /// <summary>
    /// Places one copy of skillData.baUIEffect over each active awaiting-player widget, parented
    /// under ui.uiTRS.
    /// </summary>
    private void UIEffect(string effectName)
    {
        //발동 준비 / 발동 UI효과.
        if (!string.IsNullOrEmpty(skillData.baUIEffect))
        {
            Transform effect = GMSceneManager.SceneMgr.BattleScene.FindBattleEffect(skillData.baUIEffect);

            GMBattle.BattleUI ui = GMSceneManager.SceneMgr.BattleScene._battleManager._ui;

            if (ui != null)
            {
                for (int i = 0; i < ui.awaiterPlayer.Length; i++)
                {
                    if (ui.awaiterPlayer[i].gameObject.activeSelf)
                    {
                        if (effect != null)
                        {
                            Transform clone = MyUtil.UnityResources.Instantiate<Transform>(effect, ui.uiTRS);
                            clone.position = ui.awaiterPlayer[i].transform.position;
                        }
                    }
                }
            }
        }
    }

    public void OnSKill()
    {
        if(_link_player == null)
        {
            return;
        }

        // Runs only in the SKILL state.
        switch (STATE)
        {
            case GMData.AnimationType.SKILL:
            break;
            default:
            return;
        }

        // Skill data comes from characterSkill slot 1 and is kept in skillData for
        // CheckedNextTuren.
        skillData = GMDBData.instance._dwarfSkillLoader.FindItem(_link_player.characterSkill[1].ID);

        if(skillData == null)
        {
            return;
        }

        // 바로 발동!
        if(_link_player.battleSkillProc != null)
        {
            _link_player.battleSkillProc.PlayFunc();
        }

        GMSceneManager.SceneMgr.BattleScene._battleManager._ui.RefreshDwarfPos(_link_player);
        GMSceneManager.SceneMgr.BattleScene._battleManager._ui.RefreshMonster();
    }
    /// <summary>
    /// Returns the dwarf to IDLE whenever skill data exists, but advances the turn only for the
    /// listed skill IDs, compared upper-cased; other skills end here without NextTurn.
    /// </summary>
    public void CheckedNextTuren()
    {
        if(_link_player == null || skillData == null)
        {
            return;
        }

        SetState(GMData.AnimationType.IDLE);
        switch (skillData.ID.ToUpper())
        {
            case "CHAR_SKILL_11111":
            case "CHAR_SKILL_11112":
            case "CHAR_SKILL_11113":
            case "CHAR_SKILL_11114":
            case "CHAR_SKILL_11115":
            case "CHAR_SKILL_11121":
            case "CHAR_SKILL_11122":
            case "CHAR_SKILL_11123":
            case "CHAR_SKILL_11124":
            case "CHAR_SKILL_11125":
                NextTurn();
                break;

        }
    }
}
