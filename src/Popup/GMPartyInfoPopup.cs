/*
 * Shows one character's details and lets the player add that character to the party or remove it.
 * SetData takes a GMData.Character and fills in its name, tier, attribute, job, face, stats (a
 * value plus a card bonus in a child label), skill icons, and a party button whose label depends
 * on whether the character is already in the party. Clk_Party changes membership, then runs
 * SetData and Open again and refreshes the current UI screen. Clicking a skill icon moves a marker
 * onto it and shows the skill's text, filled with values computed from the skill level. The click
 * handlers use `target`, so SetData must run first.
 */
using UnityEngine;
using MyUtil.GMConst;
using MyUtil;

namespace Popup
{
	public class GMPartyInfoPopup : GMYesNoPopup
	{
		public LocalChange nameLabel;
		public LocalChange attributeLabel;
		public UISprite attributeSprite;
		public LocalChange tier;
		public UISprite tierbackground;
		public UISprite tierLineback;
		public UISprite jobSprite;
		public GameObject CheckedParty;
		public UI2DSprite Face;
		public LocalChange desc;

		public Transform clickSkillEffect;

		public UILabel label_POWER;
		public UILabel label_STAMINA;
		public UILabel label_MINE_SPEED;
		public UILabel label_TIRED_TIME;
		public UILabel label_LUCK;

		public UILabel label_ATTACK;
		public UILabel label_HP;
		public UILabel label_DEF;
		public UILabel label_CRI;
		public UILabel label_DODGE;


		public UISprite[] skillSlot;
		public UIGrid skillGrid;

		public UISprite partyButtonSprite;
		public LocalChange partybuttonLabel;

		/// <summary>
		/// Set by SetData. When the argument is not a GMData.Character it becomes null, and SetData
		/// then leaves every widget unchanged.
		/// </summary>
		protected GMData.Character target;
		public override void SetData<T>(T t)
		{
			target = t as GMData.Character;

			if(target != null)
			{
				nameLabel.SetID(target.NAME, LocalChange.LocalTarget.UI);

				// TIER is shown plus one, so tier 0 displays as "1". The raw TIER still selects
				// the background sprites.
				tier.Mix(new string[] { (target.TIER + 1).ToString() });
				tierbackground.spriteName = GMConstData.GetTierBGSpriteName_C(target.TIER);
				tierLineback.spriteName = GMConstData.GetTierLineSpriteName(target.TIER);

				attributeSprite.spriteName = GMConstData.AttributeIconName(target.attribute);
				// The attribute's localization key is its icon sprite name in upper case.
				attributeLabel.SetID(attributeSprite.spriteName.ToUpper(), LocalChange.LocalTarget.UI);

				attributeLabel.label.color = GMConstData.AttributeLabelColor(target.attribute);
				
				
				jobSprite.spriteName = GMConstData.GetJobSpriteName(target.job);
				Face.sprite2D = GMConstData.GetCharacterFaceSprite(target.ID,target.TIER);

				// Placeholder text that is hidden at the end of SetData. SetSkillInfo replaces it
				// when a skill is clicked.
				desc.SetID("DB와 연결되지 않았습니다.", LocalChange.LocalTarget.UI);

								SetUI_AddStats(label_POWER, target.maxStats.Power);
								// Each of these stat labels holds its card bonus label as its
								// first child. Mine speed and tired time have no bonus line.
								SetUI_AddCardStats(label_POWER.cachedTransform.GetChild(0).GetComponent<UILabel>(), target.cardStats.Power);

								SetUI_AddStats(label_STAMINA, target.maxStats.Stamina);
								SetUI_AddCardStats(label_STAMINA.cachedTransform.GetChild(0).GetComponent<UILabel>(), target.cardStats.Stamina);

				SetUI_AddStats(label_MINE_SPEED, target.maxStats.minerSpeed);
				SetUI_AddStats(label_TIRED_TIME, target.maxStats.wipeOut);

								SetUI_AddStats(label_LUCK, target.maxStats.Luck);
								SetUI_AddCardStats(label_LUCK.cachedTransform.GetChild(0).GetComponent<UILabel>(), target.cardStats.Luck);

								SetUI_AddStats(label_ATTACK, target.maxStats.Attack);
								SetUI_AddCardStats(label_ATTACK.cachedTransform.GetChild(0).GetComponent<UILabel>(), target.cardStats.Attack);

								SetUI_AddStats(label_HP, target.maxStats.Health);
								SetUI_AddCardStats(label_HP.cachedTransform.GetChild(0).GetComponent<UILabel>(), target.cardStats.Health);

								SetUI_AddStats(label_DEF, target.maxStats.Defence);
								SetUI_AddCardStats(label_DEF.cachedTransform.GetChild(0).GetComponent<UILabel>(), target.cardStats.Defence);

				// Critical and avoid are cut to whole numbers and shown as percentages, so 12.7
				// displays as "12%".
				label_CRI.text = ((int)target.maxStats.Critical).ToString() + "%";
				label_DODGE.text = ((int)target.maxStats.Avoid).ToString() + "%";
				
                
				skillGrid.Reposition();

				// Each slot's sprite name is set to the skill ID, which Clk_Skill later reads
				// back. characterSkill needs at least as many entries as there are slots.
				for (int i = 0; i < skillSlot.Length; i++)
				{
					skillSlot[i].spriteName = target.characterSkill[i].ID;
				}

				// A non-null result from FindMe means the character is already in the party.
				if (GMData.Player.party.FindMe(target.ID) != null)
				{
					partybuttonLabel.SetID("UI_PARTY_SUB", LocalChange.LocalTarget.UI);
					partyButtonSprite.spriteName = "UI_BTN_8";
					CheckedParty.SetActive(true);
				}
				else
				{
					partybuttonLabel.SetID("UI_PARTY_ADD", LocalChange.LocalTarget.UI);
					partyButtonSprite.spriteName = "UI_BTN_6";
					CheckedParty.SetActive(false);
				}


				// The skill marker and description stay hidden until a skill icon is clicked.
				clickSkillEffect.gameObject.SetActive(false);
				desc.gameObject.SetActive(false);
			}

		}

		void SetUI_AddStats(UILabel label, float value)
		{
			// Shows one decimal place, so 12 becomes "12.0".
			label.text = value.ToString("F1");
		}
		void SetUI_AddCardStats(UILabel label, float value)
		{
			// The bonus gets a leading plus, so 2 becomes "+2.0".
			label.text = "+" + value.ToString("F1");
		}

		public void Clk_Party()
		{
			// Removes the character if it is in the party and adds it otherwise. A refused change
			// shows a message and returns before any refresh.
			if (GMData.Player.party.FindMe(target.ID) != null)
			{
				// Counts the filled slots; a null entry is an empty slot.
				int meCnt = 0;
				for (int i = 0; i < GMData.Player.party.GetPartyList.Length; i++)
				{
					if (GMData.Player.party.GetPartyList[i] != null)
						meCnt++;
				}

				// Removal needs at least one other member, so the party can never become empty.
				if (meCnt > 1)
					GMData.Player.party.SUB(target.ID);
				else
				{
					Manager.Open(POPUP_TYPE.TextOk, "UI_PARTY_NOT_SUB");
					return;
				}
			}
			else
			{
				bool added = false;
				// Adds the character to the first null slot. If no slot is null the party is full
				// and nothing is added.
				for (int i = 0; i < GMData.Player.party.GetPartyList.Length; i++)
				{
					if (GMData.Player.party.GetPartyList[i] == null)
					{
						GMData.Player.party.Add(target.ID, i);
						added = true;
						break;
					}
				}

				if (added == false)
				{
					Manager.Open(POPUP_TYPE.TextOk, "UI_PARTY_NOT_ADD");
					return;
				}
			}
			// Rebuilding the popup updates the button label, sprite and check mark to match the
			// new membership.
			SetData(target);
			Open();
			GMSceneManager.SceneMgr.UiScene._currentUI.RefreshUI();

		}



		public void Clk_Item()
		{
            // Closes this popup through Manager before switching the UI scene to the smithy.
            Clk_Close();
            GMSceneManager.SceneMgr.UiScene.Clk_Smithy();       
		}

		public void Clk_Close()
		{
			Manager.Close();
            Sound.Manager.PlayEffect("Effect_UI_Button_No");
		}


        public void Clk_Skill(UISprite sprite)
        {
            // The clicked sprite's name is the skill ID that SetData assigned.
            SetSkillInfo(target, sprite.spriteName, sprite.cachedTransform.position);
        }

        void SetSkillInfo(GMData.Character character, string skill_id, Vector3 pos)
        {            
            // The marker is moved to the clicked icon's world position and shown together with the
            // description.
            clickSkillEffect.position = pos;
            clickSkillEffect.gameObject.SetActive(true);
            desc.gameObject.SetActive(true);
            // If no skill data matches, the description is still shown with whatever text it
            // already held.
            GMData.DwarfSkillData dd = GMDBData.instance._dwarfSkillLoader.FindItem(skill_id);

            if(dd != null)
            {
                desc.SetID(dd.textID, LocalChange.LocalTarget.SKILL);

                // Skills with fewer than two value entries fill one placeholder, and others fill
                // two. Mathf.Max makes a skill level of 0 compute as level 1. If the character
                // lacks the skill, only the text ID is set.
                if(dd.valueData.Count < 2)
                {
                    GMData.CharacterSkill sk = character.FindSkill(skill_id);     

                    if(sk != null)
                    {
                        float value = dd.valueData[0].CalculationValue(Mathf.Max(1, sk.LEVEL));
                        
                        desc.Mix(new string[] { value.ToString() });
                    }
                }
                else
                {
                    GMData.CharacterSkill sk = character.FindSkill(skill_id);
                    
                    if(sk != null)
                    {
                        float value1 = dd.valueData[0].CalculationValue(Mathf.Max(1, sk.LEVEL));
                        float value2 = dd.valueData[1].CalculationValue(Mathf.Max(1, sk.LEVEL));

                        desc.Mix(new string[] { value1.ToString(), value2.ToString() });
                    }
                }
            }  
        }
    }
}

/// <summary>
/// Component that pairs a value label with a plus label, both shown to one decimal place. Unlike
/// SetUI_AddCardStats, it adds no "+" prefix.
/// </summary>
public class GMPartyInfoPopup_Stats : MonoBehaviour
{
    public UILabel valueLabel;
    public UILabel plusLabel;


    public void SetUI(float value, float plus)
    {
        valueLabel.text = value.ToString("F1");
        plusLabel.text = plus.ToString("F1");
    }
}
