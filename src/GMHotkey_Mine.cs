/*
 * Drives the mining skill hotkey bar. Refresh packs party members whose first skill has a level
 * into consecutive slots, Update draws each cooldown and auto-fires a chef's skill when auto mode
 * is shown as on, and Clk_SKill handles taps.
 */
using UnityEngine;

public class GMHotkey_Mine : MonoBehaviour 
{
	public UIGrid _grid;
	
	public GMUI.GMHotKeyMineData[] _skill;
	
	void Awake ()
	{
		Refresh();
	}
	
	public void Update()
	{
		for (int i = 0; i < _skill.Length; ++i)
		{
			if (_skill[i].character != null)
			{
				_skill[i].cooltimeSprite.fillAmount = _skill[i].character.mineSkillProc.CoolTime / _skill[i].character.mineSkillProc.MAXCoolTime;
			
				if (_skill[i].character.job == GMData.JOB.CHEF)
				{
					// Fires once the cooldown is near zero; the check uses the visible toggle
					// effect, not the isAuto flag.
					if (_skill[i].cooltimeSprite.fillAmount <= 0.00001f && _skill[i].chefToggleEffect.activeSelf)
					{
						_skill[i].character.DWARF.OnPlayMineSkill();
					}
				}
			}
		}
	}
	
	public void Refresh()
	{
		for (int i = 0; i < _skill.Length; ++i)
		{
			// Every slot is cleared first so members who no longer qualify disappear; filled slots
			// then start at index 0 in party order.
			_skill[i].character = null;
			_skill[i].skillSprite.gameObject.SetActive(false);
			_skill[i].chefToggleEffect.SetActive(false);
		}
		
		int index = 0;
		for (int i = 0; i < GMData.Player.party.GetPartyList.Length; ++i)
		{
			if (GMData.Player.party.GetPartyList[i] != null)
			{
				if(GMData.Player.party.GetPartyList[i].characterSkill[0].LEVEL > 0)
				{
					GMData.Character ch = GMData.Player.party.GetPartyList[i];
					
					_skill[index].skillSprite.gameObject.SetActive(true);
					
					_skill[index].character = ch;
					_skill[index].skillSprite.spriteName = ch.characterSkill[0].ID;
					_skill[index]._lock.SetActive(ch.isNotWork);
					if (GMData.Player.party.GetPartyList[i].job == GMData.JOB.CHEF)
					{
						_skill[index].chefToggleEffect.SetActive(ch.characterSkill[0].isAuto);
					}
					index++;
				}
			}
		}
		
		_grid.enabled = true;
		_grid.Reposition();
	}
	
	public void Clk_SKill(UISprite skillSprite)
	{
		for (int i = 0; i < _skill.Length; ++i)
		{
			if (_skill[i].skillSprite == skillSprite && _skill[i].character != null)
			{
				if (_skill[i].character.job == GMData.JOB.CHEF)
				{
					// For a chef, a tap only flips auto mode; other jobs fire the skill at once
					// and count a USE_SKILL daily quest step.
					_skill[i].character.characterSkill[0].isAuto = !_skill[i].character.characterSkill[0].isAuto;
					_skill[i].chefToggleEffect.SetActive(_skill[i].character.characterSkill[0].isAuto);
				}
				else
				{
					_skill[i].character.DWARF.OnPlayMineSkill();
					if (_skill[i].character.job != GMData.JOB.CHEF && _skill[i].character.job != GMData.JOB.NONE)
						GMData.Player.dailyQuestInfo.QuestPlay(GMData.DailyQuestData.TYPE.USE_SKILL, 0, string.Empty, 1, _skill[i].character.job);
				}
				break;
			}
		}
	}
}
