/*
 * Mine skills share Base, which keeps an encrypted cooldown. Base runs a skill's PlayFunc only
 * when the cooldown is spent and the dwarf is working, then resets the cooldown to the skill's
 * maximum. The subclasses damage blocks of the current pattern, one through a repeating coroutine
 * and two through GMMapMaker.TwoLineBlockDamage. Init has to run first, since Play and every
 * PlayFunc read the skill data and character it sets.
 */
namespace MineSkill
{
    public class Base
    {
        protected GMData.DwarfSkillData _skillData;
        protected GMData.Character _character;
        /// <summary>
        /// CoolTime decrypts this on read and encrypts on write.
        /// </summary>
        private string _cooltime = string.Empty;

        public float CoolTime
        {
            get
            {
                return MyUtil.MyEncrypt.DecryptFloat(_cooltime);
            }
            set
            {
                _cooltime = MyUtil.MyEncrypt.Encrypt(value);
            }
        }

        public float MAXCoolTime
        {
            get
            {
                return _skillData.coolTime;
            }
        }

        public void Init(GMData.DwarfSkillData skillData, GMData.Character character)
        {
            CoolTime = 0f;
            _skillData = skillData;
            _character = character;
        }

        public bool Play()
        {
            // The cooldown is not reset when PlayFunc returns false, so the skill can be tried
            // again at once.
            if( CoolTime <= 0 && _character.isNotWork == false)
            {
                if (PlayFunc() == true)
                {
                    CoolTime = _skillData.coolTime;
                    return true;
                }
            }

            return false;
        }

        protected virtual bool PlayFunc()
        {
	                 return true; 
        } 
    }

    /// <summary>
    /// 블럭 1열 DOT 데미지
    /// </summary>
    public class OneBlockPatternDotDmg : MineSkill.Base
    {
	    protected override bool PlayFunc()
        {
		    // Base is not a MonoBehaviour, so the play scene hosts the coroutine.
		    GMSceneManager.SceneMgr.PlayScene.StartCoroutine(OneLineCheckedCoroutine());

		    return true;
	    }

        System.Collections.IEnumerator OneLineCheckedCoroutine()
        {
            GMPattern savePattern = GMMapMaker.CurrentPattern;

            // With more than 25 blocks only indices 25 and up are hit, so 40 blocks gives 39 down
            // to 25; with 25 or fewer, every block is hit.
            int attCount = savePattern._blockList.Count > 25 ? 25 : 0;

            // Ticks once a second until the dwarf is gone or the pattern changes.
            while (_character.DWARF != null && savePattern == GMMapMaker.CurrentPattern)
	        {
		        yield return new UnityEngine.WaitForSeconds(1);

		        float percent = _skillData.valueData[0].CalculationValue(_character.characterSkill[(int)GMData.CharacterSkillData.TYPE.PATTERN].LEVEL);
		        // Power plus a percent of it: Power 100 at 20 percent gives 120.
		        float dmg = _character.maxStats.Power + (_character.maxStats.Power * percent * 0.01f);

		        for (int i = savePattern._blockList.Count - 1; i >= attCount; i--)
		        {
			        // Blocks broken between two steps leave the list, so an index past its end is skipped.
			        if (i < savePattern._blockList.Count && savePattern._blockList[i]._blockType == GMPatternData.BLOCK_TYPE.BLOCK)
			        {
                        savePattern._blockList[i].Mining(_character, dmg, false);
			        }
                    // Hits one block per frame.
                    yield return null;
                }
	        }
        }
    }

    public class TwoBlockPatternBlockDmg : MineSkill.Base
    {
	    protected override bool PlayFunc()
        {
		    float percent = _skillData.valueData[0].CalculationValue(_character.characterSkill[0].LEVEL);
		    // Damage is a share of the current block HP: HP 500 at 10 percent gives 50.
		    float dmg = GMMapMaker.CurrentBlockData.HP * percent * 0.01f;
		    GMMapMaker.TwoLineBlockDamage(_character, dmg);

		    return true;
	    }
    }

    public class TwoBlockPatternDmg : MineSkill.Base
    {
	    protected override bool PlayFunc()
        {
		    float percent = _skillData.valueData[0].CalculationValue(_character.characterSkill[0].LEVEL);
		    // Same power-plus-percent formula as the DOT skill, applied once to two lines.
		    float dmg = _character.maxStats.Power + (_character.maxStats.Power * percent * 0.01f);
		    GMMapMaker.TwoLineBlockDamage(_character, dmg);

		    return true;
	    }
    }


}
