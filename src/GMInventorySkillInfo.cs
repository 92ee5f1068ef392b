/*
 * Handles the skill part of the character panel: skill icons, per-skill level readouts, and one
 * card slot under each cardSlotTRS transform where skill cards are placed before learning. AddCard
 * tags a card with the selected character's ID and puts it in the first free slot.
 * RefreshSkillInfo then counts, per skill index, how many placed cards carry that skill and shows
 * the count as a pending increase. Clk_LearnSkill asks for confirmation when any pending level
 * would pass the character's level; LearnSkillComplete raises skill levels, deletes the used cards
 * from the inventory and clears the slots. Disabling the panel, or showing no character, releases
 * the placed cards.
 */
using System.Collections.Generic;
using UnityEngine;

public class GMInventorySkillInfo : MonoBehaviour
{
    public UISprite mineSkillSprite;
    public UISprite battleSkillSprite;
    public UISprite tagSkillSprite;
    public UISprite passiveSkillSprite;

    public Transform slotPrefab;
    public GMUI.SkillInfoUI[] SkillInfo = new GMUI.SkillInfoUI[4];
    public Transform[] cardSlotTRS = new Transform[5];

    List<GMInvenSlot> cardSlotList = new List<GMInvenSlot>();

    /// <summary>
    /// Per skill index, the number of placed cards carrying that skill; index i lines up with
    /// characterSkill[i] and SkillInfo[i].
    /// </summary>
    int[] SkillCnt = new int[4];
    Popup.YesOrNoTextData skillMaxLevelPopupData = new Popup.YesOrNoTextData();

    /// <summary>
    /// Instantiates one 90x90 slot under each card transform. A failed instantiation is skipped, so
    /// cardSlotList can end up shorter than cardSlotTRS.
    /// </summary>
    void Awake()
    {
        for (int i = 0; i < cardSlotTRS.Length; i++)
        {
            GMInvenSlot slot = MyUtil.UnityResources.Instantiate<GMInvenSlot>(slotPrefab, cardSlotTRS[i]);
            if (slot != null)
            {
                slot.Init(2);
                slot.SetSlotLocalSize(new Vector2(90,90));
                cardSlotList.Add(slot);
            }
        }

        for (int i = 0; i < SkillCnt.Length; i++)
        {
            SkillCnt[i] = 0;
        }
    }

    void OnDisable()
    {
        // Hiding the panel hands back every placed card, undoing its EquipTarget and resetting its
        // slot.
        EmptyCardSlot();
    }

    public void SetUI(GMData.Character character)
    {
        if (character != null)
        {
            GMData.DwarfStats dwarfStats = GMDBData.instance._dwarfStatsLoader.FindDwarf(character.ID);

            // Each characterSkill index is cast to SKILL_TYPE to pick which icon to fill from the
            // dwarf's stats row. An index matching no case is ignored.
            for (int i = 0; i < character.characterSkill.Length; i++)
            {
                switch ((GMData.SKILL_TYPE)i)
                {
                    case GMData.SKILL_TYPE.Active_M:
                        mineSkillSprite.spriteName = dwarfStats.mine_skill;
                        mineSkillSprite.gameObject.SetActive(true);
                        break;
                    case GMData.SKILL_TYPE.Active_B:
                        battleSkillSprite.spriteName = dwarfStats.battle_skill;
                        battleSkillSprite.gameObject.SetActive(true);
                        break;
                    case GMData.SKILL_TYPE.Tag:
                        tagSkillSprite.spriteName = dwarfStats.tag_skill;
                        tagSkillSprite.gameObject.SetActive(true);
                        break;
                    case GMData.SKILL_TYPE.Passive:
                        passiveSkillSprite.spriteName = dwarfStats.passive_skill;
                        passiveSkillSprite.gameObject.SetActive(true);
                        break;
                }       
            }

            RefreshSkillInfo(character);
        }
        else
        {
            mineSkillSprite.cachedGameObject.SetActive(false);
            battleSkillSprite.cachedGameObject.SetActive(false);
            tagSkillSprite.cachedGameObject.SetActive(false);
            passiveSkillSprite.cachedGameObject.SetActive(false);

            EmptyCardSlot();
            for (int i = 0; i < SkillInfo.Length; i++)
            {
                SkillInfo[i].Set(0, 0, 0);
            }
        }
    }

    /// <summary>
    /// Recounts from zero on each call, so adding or removing a card never counts twice. E.g. two
    /// placed cards that both have a non-empty entry at position 1 give SkillCnt[1] = 2.
    /// </summary>
    void RefreshSkillInfo(GMData.Character character)
    {
        for (int i = 0; i < SkillCnt.Length; i++)
        {
            SkillCnt[i] = 0;
        }

        for (int i = 0; i < cardSlotList.Count; i++)
        {
            if (cardSlotList[i].linkItem != null)
            {
                GMData.GMDwarfSkillCardData skillCard = GMDBData.instance._skillCardLoader.FindItem(cardSlotList[i].linkItem.ID);
                for (int j = 0; j < skillCard.Skill.Length; j++)
                {
                    if (string.IsNullOrEmpty(skillCard.Skill[j]) == false)
                    {
                        SkillCnt[j]++;
                    }
                }
            }
        }

        for (int i = 0; i < SkillInfo.Length; i++)
        {
            // Passes the character level, the current skill level and the pending count;
            // SkillInfoUI turns the count red when the last two together exceed the first.
            SkillInfo[i].Set(character.LEVEL, character.characterSkill[i].LEVEL, SkillCnt[i]);
        }
    }

    /// <summary>
    /// Resets EquipTarget to 0, undoing what AddCard set, before Init(2) clears the slot's
    /// contents.
    /// </summary>
    public void EmptyCardSlot()
    {
        for (int i = 0; i < cardSlotList.Count; i++)
        {
            if (cardSlotList[i].linkItem != null)
                cardSlotList[i].linkItem.EquipTarget = 0;

            cardSlotList[i].Init(2);
        }
    }

    /// <summary>
    /// Returns the first slot with no linked card, or null when every slot is taken.
    /// </summary>
    GMInvenSlot FindCardSlot()
    {
        for (int i = 0; i < cardSlotList.Count; i++)
        {
            if (cardSlotList[i] != null && cardSlotList[i].linkItem == null)
            {
                return cardSlotList[i];
            }
        }

        return null;
    }

	bool ContainsSlotItem(GMData.Item item)
	{
		for (int i = 0; i < cardSlotList.Count; i++)
		{
			if (cardSlotList[i] != null && cardSlotList[i].linkItem != null && cardSlotList[i].linkItem == item)
			{
				return true;
			}
		}

		return false;
	}

    /// <summary>
    /// Does nothing without a selected character. A card already placed, or one arriving when no
    /// slot is free, is ignored, but the counts are still refreshed.
    /// </summary>
    public void AddCard(GMData.Item item)
    {
        if (GMInventoryCharacterInfo.SelectedCharacter != null)
        {
			if (ContainsSlotItem(item) == false)
			{
				GMInvenSlot slot = FindCardSlot();
				if (item != null && slot != null)
				{
					item.EquipTarget = GMInventoryCharacterInfo.SelectedCharacter.ID;
					slot.SetInventorySlot(item);
				}
			}
            
            RefreshSkillInfo(GMInventoryCharacterInfo.SelectedCharacter);
        }
    }

    /// <summary>
    /// E.g. character level 10, skill level 9 and 2 pending cards gives 11 &gt; 10: the limit popup
    /// opens, and only its OK runs LearnSkillComplete. When no index goes over, learning runs at
    /// once.
    /// </summary>
    public void Clk_LearnSkill()
    {
        if (GMInventoryCharacterInfo.SelectedCharacter != null)
        {
            for (int i = 0; i < SkillCnt.Length; i++)
            {
                int result = SkillCnt[i] + GMInventoryCharacterInfo.SelectedCharacter.characterSkill[i].LEVEL;
                if (result > GMInventoryCharacterInfo.SelectedCharacter.LEVEL)
                {
                    skillMaxLevelPopupData.NO = null;
                    skillMaxLevelPopupData.OK = LearnSkillComplete;
                    skillMaxLevelPopupData.text = GMLocal.Localize.Text("UI_SKILL_LEVEL_LIMIT_DESC");
                    Popup.Manager.Open<Popup.YesOrNoTextData>(Popup.POPUP_TYPE.YesOrNoText, skillMaxLevelPopupData);
                    return;
                }
            }
            LearnSkillComplete();
        }
    }

    /// <summary>
    /// For each placed card, each skill the card carries rises one level, but only while that skill
    /// is below the character level. A capped skill gains nothing, yet SkillStatsUp still runs and
    /// the card is still deleted.
    /// </summary>
    void LearnSkillComplete()
    {
        for (int i = 0; i < cardSlotList.Count; i++)
        {
            if (cardSlotList[i] != null && cardSlotList[i].linkItem != null)
            {  
                GMData.GMDwarfSkillCardData skillCard = GMDBData.instance._skillCardLoader.FindItem(cardSlotList[i].linkItem.ID);
                bool isUped = false;
                for (int j = 0; j < skillCard.Skill.Length; j++)
                {
                    if (string.IsNullOrEmpty(skillCard.Skill[j]) == false && GMInventoryCharacterInfo.SelectedCharacter.characterSkill[j].LEVEL < GMInventoryCharacterInfo.SelectedCharacter.LEVEL)
                    {
                        GMInventoryCharacterInfo.SelectedCharacter.characterSkill[j].LevelUP(1);
                        isUped = true;

                        // Checked after every raise, so DukeManager is told again on each raise
                        // that lands at 20 or above.
                        if (GMInventoryCharacterInfo.SelectedCharacter.characterSkill[j].LEVEL >= 20)
                        {
                            DukeManager.Instance.BagSkillLearn20Over();
                        }
                    }
                }

                GMInventoryCharacterInfo.SelectedCharacter.SkillStatsUp(skillCard);

                // The tutorial moves on only when this card raised at least one skill and the
                // saved tutorial ID is 4.
                if (isUped && GMTutorialManager.TutoriaSaveID == 4)
                {
                    GMTutorialManager.OnPlaySceneTutorial();
                }
                
                GMData.Player.Inven.DeleteItem(cardSlotList[i].linkItem);
            }
        }

        // Index 3 is treated as the passive skill. Its stats are rebuilt into passiveSkillStats
        // after all level-ups, before the character's stats are refreshed.
        int passiveIndex = 3;
        GMInventoryCharacterInfo.SelectedCharacter.characterSkill[passiveIndex].InitPassive(ref GMInventoryCharacterInfo.SelectedCharacter.passiveSkillStats);
        GMInventoryCharacterInfo.SelectedCharacter.StatsRefresh(false);

        // The cards were deleted above, so the slots are cleared and the inventory is redrawn.
        EmptyCardSlot();
        GMInventory.RefreshInventory();

        GMData.Player.helpMessageData.SetClear(GMData.HelpMessageData.TYPE.SKILL);
    }

    public void Clk_Slot(UISprite sprite)
    {
        GMInvenSlot slot = sprite.cachedTransform.GetComponentInChildren<GMInvenSlot>();
        if (slot.linkItem != null)
        {
        }
    }
}
