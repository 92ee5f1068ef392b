/*
 * Shows and upgrades one of two cash-bought player skills, auto click or game speed, chosen by
 * Init. Refresh reads the player's level for that skill and the skill's level table, then sets the
 * labels, icon, colors and button state. Clk_LevelUp pays the next level's amount from DRAGON and
 * refreshes the whole UI, which in turn calls this slot's Refresh.
 */
using UnityEngine;

public class GMMyInfoSkillSlot_Cash : GMMyInfoSkillSlot {

    GMData.PLAYER_SKILL _cashSkillType;

    public override void Refresh() {

        int level;
        // Any type other than AUTO_CLICK is read as the game speed skill.
        if (_cashSkillType == GMData.PLAYER_SKILL.AUTO_CLICK)
            level = GMData.Player.AutoClickSkill.LEVEL;
        else
            level = GMData.Player.GameSpeedSkill.LEVEL;

        GMData.PlayerCashSKill cashSkill = GMDBData.instance._playerSkillLoader.GetPlayerCashSkill(_cashSkillType);
        _levelLabel.Mix(level.ToString());



        // Level 0 means the skill is not learned yet. The first table entry supplies the price,
        // name, description and unlock level, and the icon is greyed.
        if (level <= 0) {
            //기본
            _lineSprite.spriteName = "UI_BTN_Line_1";
            _moneyLabel.text = string.Format("{0:n0}", cashSkill.skilldata[0].amount);
            _buttonLabel.SetID("UI_TEXT_LEARN", LocalChange.LocalTarget.UI);
            _iconSprite.spriteName = cashSkill.skilldata[0].skill_ID;
            _iconSprite.color = Color.gray;
            _openLabel.Mix(cashSkill.skilldata[0].openLevel.ToString());
            _nameLabel.SetID(cashSkill.skilldata[0].skill_ID, LocalChange.LocalTarget.SKILL);
            _textLabel.SetID(cashSkill.skilldata[0].Text, LocalChange.LocalTarget.SKILL);
            _nextLabel.gameObject.SetActive(false);

            LockOrOpen(GMData.Player.Playdata.LEVEL, cashSkill.skilldata[0].openLevel);

            // At level 0 this reads entry 0, the same entry whose amount is shown as the price.
            if (cashSkill.skilldata[level].amount > GMData.Player.DRAGON.Count)
                _moneyLabel.color = Color.red;
            else
                _moneyLabel.color = Color.white;
        }
        else {//배움
            _iconSprite.color = Color.white;
            _lineSprite.spriteName = "UI_BTN_Line_5";
            _nextLabel.gameObject.SetActive(true);
            // Entry [level] is the next purchase and entry [level - 1] is the current one. For
            // example, at level 2 in a 3-entry table the price comes from entry 2; at level 3 the
            // label reads "-" and the button is disabled.
            if (level < cashSkill.skilldata.Count) {
                _buttonLabel.SetID("UI_PARTY_LEVELUP", LocalChange.LocalTarget.UI);
                if (cashSkill.skilldata[level].amount > GMData.Player.DRAGON.Count) {
                    _moneyLabel.color = Color.red;
                    _buttonSprite.spriteName = "UI_BTN_7";
                    _buttonSprite.GetComponent<BoxCollider>().enabled = false;
                }
                else {
                    _moneyLabel.color = Color.white;
                    _buttonSprite.spriteName = "UI_BTN_5";
                    _buttonSprite.GetComponent<BoxCollider>().enabled = true;
                }
                _moneyLabel.text = string.Format("{0:n0}", cashSkill.skilldata[level].amount);
            }
            else {
                _moneyLabel.text = "-";
                _buttonLabel.SetID("UI_TEXT_MAX", LocalChange.LocalTarget.UI);
                _buttonSprite.spriteName = "UI_BTN_7";
                _buttonSprite.GetComponent<BoxCollider>().enabled = false;
            }

            _nameLabel.SetID(cashSkill.skilldata[level - 1].skill_ID, LocalChange.LocalTarget.SKILL);
            _textLabel.SetID(cashSkill.skilldata[level - 1].Text, LocalChange.LocalTarget.SKILL);
            _iconSprite.spriteName = cashSkill.skilldata[level - 1].skill_ID;

            LockOrOpen(GMData.Player.Playdata.LEVEL, cashSkill.skilldata[level - 1].openLevel);
            _openLabel.Mix(cashSkill.skilldata[level - 1].openLevel.ToString());


            if (level < cashSkill.skilldata.Count)
                _nextLabel.SetID(cashSkill.skilldata[level].Text, LocalChange.LocalTarget.SKILL);
            else
                _nextLabel.SetID("UI_TEXT_MAX", LocalChange.LocalTarget.UI);
        }
    }
    public override void Clk_LevelUp() {
        GMData.PlayerCashSKill cashSkill = GMDBData.instance._playerSkillLoader.GetPlayerCashSkill(_cashSkillType);
        GMData.PlayerSkill playerSkill = _cashSkillType == GMData.PLAYER_SKILL.AUTO_CLICK ? GMData.Player.AutoClickSkill : GMData.Player.GameSpeedSkill;

        if (playerSkill == null)
            return;

        // The guards return without spending when there is no skill object, when the level has
        // reached the table length, or when DRAGON holds less than the next price.
        if (playerSkill.LEVEL >= cashSkill.skilldata.Count)
            return;

        if (cashSkill.skilldata[playerSkill.LEVEL].amount > GMData.Player.DRAGON.Count)
            return;

        // The cost is taken from entry [LEVEL] before LevelUP runs, so it is the price of the
        // level being bought.
        playerSkill.LevelUP(GMData.Player.DRAGON, cashSkill.skilldata[playerSkill.LEVEL].amount);
        GMSceneManager.SceneMgr.UiScene.RefreshUI();
    }

    public void Init(GMData.PLAYER_SKILL cashSkillType, UIScrollView scrollView) {
        _cashSkillType = cashSkillType;
        _dragScrollView.scrollView = scrollView;
        Refresh();
    }

}
