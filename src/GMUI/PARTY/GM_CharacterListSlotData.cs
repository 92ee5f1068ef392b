/*
 * Holds the two layouts of a party list row and its rest-state badge. The base class fills the
 * name, face, attribute and job for any character. The BUY layout shows the gem price of the next
 * evolution and buys it. The USE layout shows tier, level, costs, skills and HP/stamina bars, and
 * carries out level-up and evolve. Those actions check the player's coin or gems, spend them and
 * refresh the whole UI, or show a message over the button when the check fails.
 */
using UnityEngine;
using MyUtil.GMConst;

namespace GMUI.PARTY {
    [System.Serializable]
    public class PartyListSLotData {
        public GameObject groupObject;

        public UI2DSprite Face;
        public UISprite Line;
        public UISprite Back;

        public LocalChange Name;
        public UISprite AttributeIcon;
        public LocalChange AttributeText;
        public UILabel GemCount;
        public UISprite GemIcon;

        public UISprite JobIcon;

        public virtual void Refresh(GMData.Character character) {
            Name.SetID(character.NAME, LocalChange.LocalTarget.UI);
            Face.sprite2D = GMConstData.GetCharacterFaceSprite(character.ID, character.TIER);
            AttributeIcon.spriteName = GMConstData.AttributeIconName(character.attribute);
            // The attribute text key is the upper-cased icon sprite name, so icon names and text
            // keys must match in that form.
            AttributeText.SetID(AttributeIcon.spriteName.ToUpper(), LocalChange.LocalTarget.UI);
            AttributeText.label.color = GMConstData.AttributeLabelColor(character.attribute);
            JobIcon.spriteName = GMConstData.GetJobSpriteName(character.job);
        }

    }
    [System.Serializable]
    public class PartyListSLotData_BUY : PartyListSLotData {

        public UISprite _buttonSprite;

        public override void Refresh(GMData.Character character) {
            base.Refresh(character);
            GMData.DwarfEvolveData next = character.NextEvloveData;

            // The price is the next evolution's gem count. The button is disabled when the
            // inventory holds fewer gems of that ID.
            GemCount.text = next.Count.ToString();
            GemIcon.spriteName = next.GemID.ToString();
            int currentIgemCount = GMData.Player.Inven.GetMaterialCount(next.GemID);
            if (next.Count > currentIgemCount) {
                _buttonSprite.spriteName = "UI_BTN_7";
                _buttonSprite.GetComponent<BoxCollider>().enabled = false;
            }
            else {
                _buttonSprite.spriteName = "UI_BTN_5";
                _buttonSprite.GetComponent<BoxCollider>().enabled = true;
            }
        }

        public void Buy(GMData.Character character) {
            GMData.DwarfEvolveData next = character.NextEvloveData;
            GemCount.text = next.Count.ToString();
            GemIcon.spriteName = next.GemID.ToString();

            int currentIgemCount = GMData.Player.Inven.GetMaterialCount(next.GemID);

            // Buying evolves the character and spends the gems like an upgrade. It then sets the
            // shared count data to 1 and passes it to the ADD_PARTY achievement.
            if (currentIgemCount >= next.Count) {
                character.Evolve();
                GMData.Player.Inven.UseMaterial(next.GemID, next.Count);

                //업적 추가 하는 로직.
                GMData.Player.Playdata.countData.count = 1; //획득했으면 +1
                GMData.Player.Playdata.achivement.Play(GMAchivementLoader.AchivementType.ADD_PARTY, GMData.Player.Playdata.countData);

            }
            // This call runs whether or not the purchase went through.
            DukeManager.Instance.OnHirePartyMember(GMData.Player.party.GetEmployDwarfCount);
        }

    }
    [System.Serializable]
    public class PartyListSLotData_USE : PartyListSLotData {

        public LocalChange Tier;
        public UILabel Level;
        public UILabel CoinCount;
        public UISprite[] SkillIcon;

        public UISprite EvolveButtonSprite;
        public UISprite LevelUpButtonSprite;

        public UIProgressBar HpProgress;
        public UIProgressBar StaminaProgress;

        public GameObject CheckedParty;
        public UILabel LevelUpButtonLabel;
        public UILabel EvolveButtonLabel;


        public override void Refresh(GMData.Character character) {
            base.Refresh(character);
            // TIER is 0-based, so it is shown plus one: tier 0 reads as 1.
            Tier.Mix((character.TIER + 1).ToString());
            Line.spriteName = GMConstData.GetTierLineSpriteName(character.TIER);
            Back.spriteName = GMConstData.GetTierBGSpriteName_C(character.TIER);

            Level.text = "Lv" + character.LEVEL;
            // At the tier cap the gem cost is hidden. Below it the label shows owned/needed, for
            // example "3/5".
            if (character.TIER >= character.GetTierMax) {
                GemIcon.gameObject.SetActive(false);
                GemCount.text = "-";
                EvolveButtonLabel.text = GMLocal.Localize.Text("UI_TEXT_MAX");
            }
            else {
                GMData.DwarfEvolveData evolveData = character.NextEvloveData;
                GemIcon.gameObject.SetActive(true);
                GemIcon.spriteName = evolveData.GemID.ToString();
                GemCount.text = string.Format("{0}/{1}", GMData.Player.Inven.GetMaterialCount(evolveData.GemID), evolveData.Count);
                EvolveButtonLabel.text = GMLocal.Localize.Text("UI_PARTY_UPGRADE");
            }

            int maxlvl = GMDBData.instance._dwarfUpgradeLoader.MaxLevel(character.TIER);
            // The two buttons swap. Below the tier's level cap only level-up is enabled; at the
            // cap only evolve is enabled.
            if (character.LEVEL >= maxlvl) {
                CoinCount.text = "-";
                LevelUpButtonSprite.GetComponent<BoxCollider>().enabled = false;
                LevelUpButtonSprite.spriteName = "UI_BTN_7";
                EvolveButtonSprite.spriteName = "UI_BTN_5";
                EvolveButtonSprite.GetComponent<BoxCollider>().enabled = true;
                LevelUpButtonLabel.text = GMLocal.Localize.Text("UI_TEXT_MAX");
            }
            else {
                CoinCount.text = string.Format("{0:n0}", character.GetLevelUpCoin);
                LevelUpButtonSprite.GetComponent<BoxCollider>().enabled = true;
                LevelUpButtonSprite.spriteName = "UI_BTN_5";
                EvolveButtonSprite.spriteName = "UI_BTN_7";
                EvolveButtonSprite.GetComponent<BoxCollider>().enabled = false;
                LevelUpButtonLabel.text = GMLocal.Localize.Text("UI_PARTY_LEVELUP");
            }

            // Each skill icon takes the character skill at the same index, so characterSkill needs
            // at least as many entries as SkillIcon.
            for (int i = 0; i < SkillIcon.Length; i++) {
                SkillIcon[i].spriteName = character.characterSkill[i].ID;
            }

            HpProgress.value = character.currentStats.Health / character.maxStats.Health;
            StaminaProgress.value = character.currentStats.Stamina / character.maxStats.Stamina;
            // The check mark shows when the character's ID is in the party.
            CheckedParty.SetActive(GMData.Player.party.Contains(character.ID));
        }
        public void LevelUP(GMData.Character character) {
            // A character cannot pass the player's own level. This check shows its own message
            // before coin is considered.
            if (character.LEVEL >= GMData.Player.Playdata.LEVEL) {
                GMSceneManager.SceneMgr.UiScene.GetPartyUI.PartyInfo._buttonMessage.Open(LevelUpButtonSprite.cachedTransform.position, "UI_PARTY_PLAYER_LEVEL_MIN");
                return;
            }
            int lvlupcost = character.GetLevelUpCoin;
            // The level condition repeats the check above, so the else branch is reached only when
            // coin is short.
            if (GMData.Player.COIN.Count >= lvlupcost && GMData.Player.Playdata.LEVEL > character.LEVEL) {
                GMData.Player.COIN.Use(lvlupcost);
                character.LevelUP();
                GMSceneManager.SceneMgr.UiScene.RefreshUI();
            }
            else {
                GMSceneManager.SceneMgr.UiScene.GetPartyUI.PartyInfo._buttonMessage.Open(LevelUpButtonSprite.cachedTransform.position, "UI_TEXT_COIN_LACK");
            }
        }
        /// <summary>
        /// Evolve has no level check of its own. Refresh enables its button only at the tier's
        /// level cap.
        /// </summary>
        public void Evolve(GMData.Character character) {
            GMData.DwarfEvolveData evolveData = character.NextEvloveData;
            int haveMaterial = GMData.Player.Inven.GetMaterialCount(evolveData.GemID);

            if (haveMaterial >= evolveData.Count) {
                character.Evolve();
                GMData.Player.Inven.UseMaterial(evolveData.GemID, evolveData.Count);
                GMSceneManager.SceneMgr.UiScene.RefreshUI();
            }
            else {
                // The gem shortage message is placed at the level-up button's position.
                GMSceneManager.SceneMgr.UiScene.GetPartyUI.PartyInfo._buttonMessage.Open(LevelUpButtonSprite.cachedTransform.position, "UI_TEXT_GEM_LACK");
            }
        }
    }
    [System.Serializable]
    public class PartyListNotWork {
        public LocalChange _text;
        public UISprite _icon;
        public GameObject Group;

        private void OpenExhausted() {
            _icon.spriteName = "UI_ICON_Exhausted";
            _text.SetID("UI_CHAR_EXHAUSTED", LocalChange.LocalTarget.UI);
            _text.label.color = Color.white * 0.8f;
            Group.SetActive(true);
        }
        private void OpenHospital() {
            _icon.spriteName = "UI_ICON_Damage";
            _text.SetID("UI_CHAR_HOSPITAL", LocalChange.LocalTarget.UI);
            _text.label.color = Color.red;
            Group.SetActive(true);
        }
        /// <summary>
        /// The hospital badge (health timer) takes precedence over the exhausted badge (stamina
        /// timer). With neither timer above zero the badge group is hidden.
        /// </summary>
        public void Init(GMData.Character character) {
            if (character.hospital_HP_Time > 0) {
                OpenHospital();
            }
            else if (character.hospital_ST_Time > 0) {
                OpenExhausted();
            }
            else {
                Group.SetActive(false);
            }
        }
    }

}
