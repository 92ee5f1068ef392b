/*
 * Fills one battle roster slot with a dwarf's or a monster's portrait, name, attribute, tier,
 * level, HP and condition icons, and passes taps on the slot to the tag system. SetPlayer and
 * SetMonster draw the shared widgets. SetBattler_P and SetBattler_M call them first and then add
 * the HP text and attribute label that only battler slots carry. Condition icons come from the
 * battle manager's single conditionDatalist, so player slots and monster slots each pick their own
 * types out of the same list. The dwarf drawn last is kept in _character for the tap handler.
 */
using UnityEngine;

public class GMBattleCharacterSlot : MonoBehaviour
{
	public UI2DSprite		FACE;
	public LocalChange		Name;
	public UISprite			ATTRIBUTE;
	public UIProgressBar	HP;
	public UISprite			Back;
	public UISprite			Line;
	public UILabel			LV;
	public UIGrid conditionGrid;
	public UISprite[] conditionSprite;
	public LocalChange		TIER;
	public UISprite			JOB;

	public GameObject _dieObject;
	public UISprite _dieIcon;
	public LocalChange _dieLabel;


	/// <summary>
	/// Dwarf last passed to SetPlayer; FIndDwarfIndex looks for it in the battle party.
	/// </summary>
	public GMData.Character _character;

	public UILabel		HPLabel;
	public LocalChange	ATTRIBUTE_Label;

	public void SetPlayer(GMData.Character character)
	{
		_character = character;

		// The face key is the ID, the one-based tier and "_0", with the tier read from the
		// player's own record for this ID; ID 101 at TIER 0 gives "101_T1_0". When no sprite has
		// that key, the previous face stays.
		string spriteName = string.Format("{0}_T{1}_0", character.ID, GMData.Player.GetCharacter(character.ID).TIER + 1);
		
		if (GMDBData.instance._spriteLoader.GetListToDictionaryData().ContainsKey(spriteName))
		{
			FACE.sprite2D = GMDBData.instance._spriteLoader.GetListToDictionaryData()[spriteName];
        }

		Name.SetID(character.NAME, LocalChange.LocalTarget.UI);

        // Dwarves that cannot fight get their name faded to 30% alpha.
        Name.label.color = !_character.isNotBattle ? Color.white : new Color(1f, 1f, 1f, 0.3f);
        ATTRIBUTE.spriteName	= MyUtil.GMConst.GMConstData.AttributeIconName(character.attribute);
		HP.value = character.currentStats.Health / character.maxStats.Health;
		Back.spriteName			= MyUtil.GMConst.GMConstData.GetTierBGSpriteName_C(character.TIER);
		Line.spriteName			= MyUtil.GMConst.GMConstData.GetTierLineSpriteName(character.TIER);
		LV.text					= "Lv" + character.LEVEL;
		TIER.Mix(new string[] { (character.TIER + 1).ToString()});
		JOB.spriteName = MyUtil.GMConst.GMConstData.GetJobSpriteName(character.job);

		// Only slots with a die overlay show why a dwarf is out: a positive hospital timer means
		// hospital with a red label, otherwise exhausted.
		if (_dieObject != null)
		{
			if(_character.isNotBattle)
			{
				_dieLabel.SetID(_character.hospital_HP_Time > 0 ? "UI_CHAR_HOSPITAL" : "UI_CHAR_EXHAUSTED", LocalChange.LocalTarget.UI);
				_dieLabel.label.color = _character.hospital_HP_Time > 0 ? Color.red : Color.white * 0.8f;
				_dieIcon.spriteName = _character.hospital_HP_Time > 0 ? "UI_ICON_Damage" : "UI_ICON_Exhausted";
				_dieObject.SetActive(true);
			}
			else
			{
				_dieObject.SetActive(false);
			}
		}

	    // Every icon is hidden first so conditions from an earlier call do not stay on screen.
	    for(int i = 0; i < conditionSprite.Length; i++)
	    {
            conditionSprite[i].gameObject.SetActive(false);
	    }

		int _conditionSpriteCount = 0;

	    // Active icons are filled from index 0 in list order, one per matching condition; other
	    // types are skipped.
	    for (int i = 0; i < GMSceneManager.SceneMgr.BattleScene._battleManager.conditionDatalist.Count; i++)
	    {
		    switch(GMSceneManager.SceneMgr.BattleScene._battleManager.conditionDatalist[i].type)
		    {
			    case GMBattle.ConditionData.TYPE.ADD_FIRE:
			    case GMBattle.ConditionData.TYPE.ADD_WIND:
			    case GMBattle.ConditionData.TYPE.ADD_TREE:
			    case GMBattle.ConditionData.TYPE.ATT_UP:
			    case GMBattle.ConditionData.TYPE.DEF_UP:
			    case GMBattle.ConditionData.TYPE.ADD_NONE:
			    case GMBattle.ConditionData.TYPE.ADD_WATER:
                conditionSprite[_conditionSpriteCount].spriteName = GMSceneManager.SceneMgr.BattleScene._battleManager.conditionDatalist[i].SpriteName;
                conditionSprite[_conditionSpriteCount++].gameObject.SetActive(true);
                break;
		    }
	    }
        // Lays out the icons that were just activated.
        conditionGrid.Reposition();
    }

    public void SetBattler_P(GMData.Character character)
    {
		SetPlayer(character);
		// Health is clamped at zero for display and both values are truncated, so -12.5 of 300
		// reads "0/300".
		HPLabel.text = string.Format("{0}/{1}", (int)Mathf.Max(0, character.currentStats.Health), (int)character.maxStats.Health);

		ATTRIBUTE.spriteName = MyUtil.GMConst.GMConstData.AttributeIconName(character.attribute);
		// The attribute label's localization ID is the icon name upper-cased.
		ATTRIBUTE_Label.SetID(ATTRIBUTE.spriteName.ToUpper(), LocalChange.LocalTarget.UI);
	}

	public void SetMonster(GMData.MonsterDB monster)
	{
		// All widgets below read from temp, the out value of Copy.
		GMData.MonsterDB temp = null;
		monster.Copy(out temp);

		LV.text	= "Lv" + temp.Lv;

		// Bosses use "<ID>_UI"; other monsters add the selected variant, so ID 7 with variant 2
		// gives "7_2_UI".
		string spriteName 
			= temp.isBoss ? 
			temp.ID.ToString() + "_UI" : temp.ID.ToString() + "_" + temp.selectedMonsterID.ToString() + "_UI";
		
		if (GMDBData.instance._spriteLoader.GetListToDictionaryData().ContainsKey(spriteName))
		{
			FACE.sprite2D = GMDBData.instance._spriteLoader.GetListToDictionaryData()[spriteName];
		}

		Name.SetID(temp.Name, LocalChange.LocalTarget.UI);
		ATTRIBUTE.spriteName	= MyUtil.GMConst.GMConstData.AttributeIconName(temp.attribute);

		HP.value				= temp.Health / temp.MAX_Health;

        for (int i = 0; i < conditionSprite.Length; i++)
        {
            conditionSprite[i].gameObject.SetActive(false);
        }
		int _conditionSpriteCount = 0;

		// Monster slots show only ATT_DOWN and DOT_FIRE from the shared list.
		for (int i = 0; i < GMSceneManager.SceneMgr.BattleScene._battleManager.conditionDatalist.Count; i++)
        {
			switch (GMSceneManager.SceneMgr.BattleScene._battleManager.conditionDatalist[i].type)
			{
				case GMBattle.ConditionData.TYPE.ATT_DOWN:
				case GMBattle.ConditionData.TYPE.DOT_FIRE:
				conditionSprite[_conditionSpriteCount].spriteName = GMSceneManager.SceneMgr.BattleScene._battleManager.conditionDatalist[i].SpriteName;
				conditionSprite[_conditionSpriteCount++].gameObject.SetActive(true);
				break;
			}
        }

        conditionGrid.Reposition();
	}

	public void SetBattler_M(GMData.MonsterDB monster)
	{
		GMData.MonsterDB temp = null;
		monster.Copy(out temp);

		SetMonster(monster);
		// Current health comes from the monster passed in and the maximum from the Copy output;
		// negative health shows as 0.
		HPLabel.text = string.Format("{0}/{1}", (int)Mathf.Max(0, monster.Health), (int)temp.MAX_Health);
		ATTRIBUTE_Label.SetID(MyUtil.GMConst.GMConstData.AttributeIconName(monster.attribute).ToUpper(), LocalChange.LocalTarget.UI);
	}

	/// <summary>
	/// Tap handler: it does nothing before tutorial step 5 or when tag mode is off, and at step 5
	/// the tutorial moves on after the tag request.
	/// </summary>
	public void Clk_TagDwarf()
	{
		if (GMTutorialManager.IsTutorialPlay && GMTutorialManager.TutoriaSaveID < 5)
		{
			return;
		}

		if(GMSceneManager.SceneMgr.BattleScene._battleManager.tagManager.isTag)
		{
			// The index is -1 when the dwarf is not in the party or cannot work, and it is passed
			// on unchanged.
			int index = FIndDwarfIndex();
			GMSceneManager.SceneMgr.BattleScene._battleManager.TagWaitDwarf(transform, index);

			if (GMTutorialManager.IsTutorialPlay && GMTutorialManager.TutoriaSaveID == 5)
			{
				GMTutorialManager.OnPlaySceneTutorial();
			}
		}
	}

	/// <summary>
	/// Returns the party index whose entry equals _character by ==, or -1; a dwarf with isNotWork
	/// set always yields -1.
	/// </summary>
	int FIndDwarfIndex()
	{
		for(int i = 0; i < GMSceneManager.SceneMgr.BattleScene._battleManager.dwarfPartyList.Length; i++)
		{
			if(GMSceneManager.SceneMgr.BattleScene._battleManager.dwarfPartyList[i] == _character && !_character.isNotWork)
			{
				return i;
			}
		}

		return -1;
	}
}
