/*
 * Controls one mining dwarf in the work scene. It binds a party member, switches the Animator
 * between mine, idle and skill states, and moves the dwarf between random map blocks or a sculpt
 * spot. Block mining applies the dwarf's power, the tutorial hit rules, an extra two-line skill
 * hit and the exhausted check. Exhausted, Hospital and HospitalOut handle a dwarf leaving and
 * rejoining work. The Animator's "State" integer is 0 for mining, 1 for idle and -1 for skill, and
 * dwarfAniType mirrors it so isRepostion can refuse to move a dwarf mid-skill.
 */
using UnityEngine;
using UnityEngine.UI;

public class GMDwarf : MonoBehaviour
{
	public Transform _thisTRS;
	public Animator _animator;

	public SpriteRenderer _spriteRenderer_dwarf;
	public SpriteRenderer _spriteRenderer_weapon;

	/// <summary>
	/// Block this dwarf is linked to; RePosition unlinks it before choosing another.
	/// </summary>
	private GMBlock          _targetBlock;

	public GMData.Character  _character;

	/// <summary>
	/// Set by DwarfForceStop; while true, Work(true) shows idle instead of mining.
	/// </summary>
	private bool _isStop = false;

	private GMExclamationMark _exclamationMark;

	GMData.AnimationType dwarfAniType;

	/// <summary>
	/// Set at the end of Start; DwarfDelete does nothing before it.
	/// </summary>
	bool isStart = false;

	public void SetDwarf(int ID)
	{
		_character	= GMData.Player.party.FindMe(ID);
		_character.StatsRefresh(false);
		MyUtil.UnityResources.SetAnimator(ref _animator,GMDBData.instance._dwarfStatsLoader.FindDwarf(ID).controller);

		_animator.runtimeAnimatorController = GMDBData.instance._dwarfStatsLoader.FindDwarf(ID).controller;

        SetMining();

		if(_character.isNotWork)
		{
		    // A dwarf that cannot work is made fully transparent and idle.
		    _spriteRenderer_dwarf.color = _spriteRenderer_weapon.color = new Color(1, 1, 1, 0);
			Work(false);
		}
	}

	public void SetIdle()
	{
		_animator.SetInteger("Tier", _character.TIER + 1);
		_animator.SetInteger("State", 1);
		_animator.SetBool("SKILL", false);
		dwarfAniType = GMData.AnimationType.IDLE;
	}

	public void SetMining()
	{
		_animator.SetInteger("Tier", _character.TIER + 1);
		_animator.SetInteger("State", 0);
		_animator.SetBool("SKILL", false);
		dwarfAniType = GMData.AnimationType.MINE;
    }

    public void SetSkill()
    {
	    // 태그 전용 스킬 보유 시, 광산 스킬 사용 불가능.
        if(!_character.IsNotMineSkill)
	    {
		    _animator.SetInteger("Tier", _character.TIER + 1);
		    _animator.SetInteger("State", -1);
		    _animator.SetBool("SKILL", true);
		    dwarfAniType = GMData.AnimationType.SKILL;
	    }
    }

    private void Start()
	{
		if(_character != null)
		{
			if (!_character.isNotWork)
			{
				RePosition();
			}

			// The gauge opens even for dwarves that are not working.
			GMDwarfGauge.OnOpen(_thisTRS, this);
		}

		isStart = true;
	}

	public void DwarfDelete()
	{
		if (isStart)
		{
			_character = null;
			Destroy(this.gameObject);
		}
	}

	public void WaitTime()
	{
		// Detaches the dwarf, shows idle after 0.3 s and looks for a new block after 0.6 s.
		_thisTRS.localPosition	= new Vector3(0, -6, 0 - 0.0002f);
		_thisTRS.parent			= null;
		Invoke("SetIdle", 0.3f);
		Invoke("RePosition", 0.6f);
	}

	public void Work(bool isActive)
	{
		if(isActive)
		{
			// Mining needs the work scene, a working dwarf and no force stop, and its speed comes
			// from the current minerSpeed; any other case idles.
			if (GMSceneManager.SceneMgr.isWorkScene && !_character.isNotWork && !_isStop)
			{
				_animator.speed = _character.currentStats.minerSpeed;
				SetMining();
			}
			else
			{
				SetIdle();
			}
		}
		else
		{
			SetIdle();
		}
	}

	public void DwarfForceStop(bool isStop)
	{
		_isStop = isStop;
	}

	/// <summary>
	/// A dwarf is not moved when it has no character, cannot work, is using a skill or the sculpt
	/// screen is open.
	/// </summary>
	bool isRepostion
	{
		get
		{
			if(_character == null)
			{
				return false;
			}

			if(_character.isNotWork)
			{
				return false;
			}

			if(dwarfAniType == GMData.AnimationType.SKILL)
			{
				return false;
			}

			if (GMSculptMgr.IsOpen)
			{
				return false;
			}

			return true;
		}
	}

	public void RePosition()
	{
		if (!isRepostion)
			return;

		if (_targetBlock != null)
		{
			_targetBlock.SetUnLink(this);
		}

		// During an action the old block is already released but no new one is chosen.
		if (GMSceneManager.SceneMgr.isAction)
		{
			return;
		}

		_targetBlock = GMMapMaker.RandomBlock();

		if (_targetBlock != null)
		{
			Work(true);
			// Facing is picked at random for each new block.
			SetDirectioin(Random.Range(0, 2) == 0 ? DIRECTION.LEFT : DIRECTION.RIGHT);
			_targetBlock.SetLink(this);

			if (_character.isNotWork)
			{
				Work(false);
			}
		}
		else
		{
			// With no block available the dwarf idles and its coroutines stop.
			Work(false);
			StopAllCoroutines();
		}
	}

	public void SetBlock(Transform parent, float YOffset)
	{
		_thisTRS.parent			= parent;
		_thisTRS.localPosition = new Vector3(0, YOffset, 0 - 0.0002f);
	}

	public enum DIRECTION
	{
		LEFT,
		RIGHT
	}

	// Animator State values (see SetIdle); the boss scene stands the party in the idle branch.
	public enum STATE
	{
		READY = 1,
	}

	public void SetDirectioin(DIRECTION direction)
	{
		// LEFT flips the x scale to -1; RIGHT keeps it at 1.
		_thisTRS.localScale = new Vector3((int)direction == 0 ? -1f : 1f, 1);
	}

	public void Mining()
	{
		if (GMSculptMgr.IsOpen) 
		{
			SculptMining();
		}
		else
		{
			BlockMining();
		}
	}

	void SculptMining()
	{
		GMSculptMgr.MakeDarfSculpt(_character);
	}

	void BlockMining()
	{
		if (_targetBlock != null)
		{
			// Early tutorial hits do 1 damage and are counted: from 0 the counter climbs to 5,
			// calling the tutorial at 3, 4 and 5, and after that normal power is used.
			if (GMTutorialManager.IsTutorialPlay && GMTutorialManager.TutoriaSaveID < 2 && GMTutorialManager.MiningCount < 5)
			{
				GMTutorialManager.MiningCount++;
				if (GMTutorialManager.MiningCount >= 3)
				{
					GMTutorialManager.OnPlaySceneTutorial();
				}
				_targetBlock.Mining(_character, 1, true);
			}
			else
			{
				_targetBlock.Mining(_character, _character.currentStats.Power, true);
			}
		}
		else
		{
			// With no block the dwarf looks for one and skips the skill hit and the exhaustion
			// check.
			RePosition();
			return;
		}

		// While the two-line skill flag is on, this one character ID adds a two-line hit, passing
		// the percent computed from its first skill's level.
		if (MineSkill.TwoBlockPatternAniDmg.Skill_Char_skill_11034_Active && _character.ID == 10304)
		{
			GMData.DwarfSkillData skillData = GMDBData.instance._dwarfSkillLoader.FindItem("Char_skill_11034");
			if (skillData != null)
			{
				float percent = skillData.valueData[0].CalculationValue(_character.characterSkill[0].LEVEL);
				GMMapMaker.TwoLineBlockDamage(_character, percent);
			}
		}

		// A positive hospital_ST_Time stops the dwarf after this hit.
		if (_character.hospital_ST_Time > 0)
		{
			Exhausted();
		}
	}

	public void Battle(int MonsterID, int MonsterCnt)
	{
		// Detaches from its block before the battle scene starts.
		_thisTRS.localPosition = new Vector3(0, -6, 0 - 0.0002f);
		_thisTRS.parent        = null;
        GMSceneManager.SceneMgr.BattleScene.OnBattle(MonsterID, MonsterCnt);
	}

	public GMData.Stats MaxStats
	{
		get
		{
			if (_character != null)
			{
				return _character.maxStats;
			}
			return null;
		}
	}

	public GMData.Stats CurrentStats
	{
		get
		{
			if (_character != null)
			{
				return _character.currentStats;
			}
			return null;
		}
	}

	public void Exhausted()
	{
		// Freezes the animation and greys both sprites under a spawned exhausted marker.
		_animator.speed = 0f;
		GMDwarfExhausted obj = GMSpawn.GetSpawn<GMDwarfExhausted>("Dwarf exhausted");
		_spriteRenderer_dwarf.color = _spriteRenderer_weapon.color = Color.gray * 1.2f;
		obj.SetPosition(this);
	}

	public void Hospital()
	{
		_animator.speed = 0f;
        _spriteRenderer_dwarf.color = _spriteRenderer_weapon.color = new Color(1, 1, 1, 0);

		GMSceneManager.SceneMgr.UiScene._hospitalUI.InHospital(_character);

		// Turning the object off and on stops the coroutines started by this behaviour.
		gameObject.SetActive(false);
		gameObject.SetActive(true);
	}

	public void HospitalOut()
	{
		_spriteRenderer_dwarf.color = _spriteRenderer_weapon.color = new Color(1, 1, 1, 1);
		gameObject.SetActive(false);
		gameObject.SetActive(true);
		RePosition();
		// Resumes at the maximum minerSpeed, whereas Work sets the current value.
		_animator.speed = _character.maxStats.minerSpeed;

		GMSceneManager.SceneMgr.UiScene.HotkeyRefresh();
	}

	public void ExclamationMark(bool isActive, Transform parent = null)
	{
		
		if (isActive)
		{
			// The mark is parented to the given transform, with null meaning the scene root, and
			// is played on this dwarf's transform.
			_exclamationMark = GMSpawn.GetSpawn<GMExclamationMark>("Exclamation mark");

			if (_exclamationMark != null)
			{
				Transform _exclamationMarkTRS   = _exclamationMark.transform;
				_exclamationMarkTRS.parent      = parent;
				_exclamationMarkTRS.localScale  = Vector3.one;
				_exclamationMark.Play(_thisTRS);
			}
		}
		else
		{
			if(_exclamationMark != null)
			{
				// Hides the mark and forgets it, so a later call spawns a new one.
				_exclamationMark.gameObject.SetActive(false);
				_exclamationMark = null;
			}
		}
	}

    public void OnPlayMineSkill()
    {
		// The skill animation starts only while a block pattern exists.
		if (GMMapMaker.CurrentPattern != null)
        {
		    SetSkill();
		}
	}

    public void OnStopMineSkill()
    {
        Work(true);
    }

    public void SetSculptDwarf(Transform SculptPos)
    {
		_thisTRS.parent = SculptPos;
		// A flipped sculpt sprite makes the dwarf face LEFT.
		SetDirectioin((SculptPos.GetComponent<SpriteRenderer>().flipX)?DIRECTION.LEFT : DIRECTION.RIGHT);
		_thisTRS.localPosition = Vector2.zero;
	}
}
