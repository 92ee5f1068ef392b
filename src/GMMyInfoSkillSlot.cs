/*
 * One coin-skill row on the player info panel. Init stores the table row and scroll view, then
 * calls Refresh. Refresh reads the player's skill and shows the cost for the current level and the
 * lock state by player level, greying unlearned skills. It then sets the button and the current
 * and next value text. Clk_LevelUp checks level and coin limits, pays, refreshes the UI and sets a
 * static flag. OnDisable then reapplies every coin skill and refreshes dwarf stats once while that
 * flag is set.
 */
using GMData;
using MyUtil;
using MyUtil.GMConst;
using System;
using UnityEngine;

public class GMMyInfoSkillSlot : MonoBehaviour
{
    public UISprite _iconSprite;
    public UISprite _lineSprite;
    public LocalChange _levelLabel;
    public LocalChange _nameLabel;
    public LocalChange _textLabel;
    public LocalChange _nextLabel;
    public LocalChange _buttonLabel;
    public UISprite _buttonSprite;
    public UILabel _moneyLabel;
    /// <summary>
    /// Set by Init; Refresh and Clk_LevelUp read it, so Init must run first.
    /// </summary>
    PlayerCoinSkill _skillDB;
    protected string nowSkillText = string.Empty;
    protected string nextSkillText = string.Empty;


    public LocalChange _openLabel;
    public GameObject _openGroup;
    public GameObject _lockGroup;
    public UIDragScrollView _dragScrollView;


    /// <summary>
    /// At max level the button is greyed and disabled with the MAX text. Below max it reads learn
    /// at level 0 or level up otherwise, and it is enabled only when coins cover needMoney; when
    /// they do not, the price turns red.
    /// </summary>
    void SetButton(int skillLv, int needMoney)
    {
        if (skillLv >= this._skillDB.maxLevel)
        {
            this._lineSprite.spriteName = "UI_BTN_Line_5";

            this._moneyLabel.text = "-";
            this._buttonLabel.SetID("UI_TEXT_MAX", LocalChange.LocalTarget.UI);
            this._buttonSprite.spriteName = "UI_BTN_7";
            this._buttonSprite.GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            if (skillLv <= 0)
                this._buttonLabel.SetID("UI_TEXT_LEARN", LocalChange.LocalTarget.UI);
            else
                this._buttonLabel.SetID("UI_PARTY_LEVELUP", LocalChange.LocalTarget.UI);

            if (needMoney > GMData.Player.COIN.Count)
            {
                this._buttonSprite.spriteName = "UI_BTN_7";
                this._moneyLabel.color = Color.red;
                this._buttonSprite.GetComponent<BoxCollider>().enabled = false;
            }
            else
            {
                this._moneyLabel.color = Color.white;

                this._lineSprite.spriteName = "UI_BTN_Line_5";
                this._buttonSprite.spriteName = "UI_BTN_5";
                this._buttonSprite.GetComponent<BoxCollider>().enabled = true;
            }
        }
    }



    /// <summary>
    /// An unlearned skill shows its level-1 value, except GOD_FINGER, which shows its current value
    /// rounded. A learned skill shows now and next: GOD_BLESS_COIN as a percentage (0.15 gives 15),
    /// GOD_FINGER rounded, and others with two decimals.
    /// </summary>
    void SetText(PlayerSkill skill)
    {
        if (skill.LEVEL <= 0)
        {
            if(skill.TYPE != PLAYER_SKILL.GOD_FINGER)
            {
                // LEVEL is raised only to read Value one level up, then lowered back on the
                // following lines.
                skill.LEVEL++;
                this._textLabel.Mix(skill.Value.ToString("F2"));
                skill.LEVEL--;
            }
            else
            {
                this._textLabel.Mix(Mathf.RoundToInt(skill.Value).ToString());
            }


            this._nextLabel.gameObject.SetActive(false);
        }
        else
        {
            this._nextLabel.gameObject.SetActive(true);

            if (skill.TYPE == PLAYER_SKILL.GOD_FINGER)
            {
                nowSkillText = Mathf.RoundToInt(skill.Value).ToString();
            }
            else if (skill.TYPE == PLAYER_SKILL.GOD_BLESS_COIN)
            {
                nowSkillText = Mathf.RoundToInt(skill.Value * 100).ToString();
            }
            else
            {
                nowSkillText = skill.Value.ToString("F2");
            }

            this._textLabel.Mix(nowSkillText);


            // Same temporary bump to read the next level's value; LEVEL is restored before the max
            // check.
            skill.LEVEL++;
            if (skill.TYPE == PLAYER_SKILL.GOD_BLESS_COIN)
            {
                nextSkillText = Mathf.RoundToInt(skill.Value * 100).ToString();
            }
            else if (skill.TYPE != PLAYER_SKILL.GOD_FINGER)
            {
                nextSkillText = skill.Value.ToString("F2");
            }
            else
            {
                nextSkillText = Mathf.RoundToInt(skill.Value).ToString();
            }
            skill.LEVEL--;


            // At max level the next column shows a dash, for example at level 10 with maxLevel 10.
            nextSkillText = skill.LEVEL >= this._skillDB.maxLevel ? "-" : nextSkillText;
            _nextLabel.Mix(nowSkillText, nextSkillText);
            
        }
    }

    public virtual void Refresh()
    {
        LockOrOpen(Player.Playdata.LEVEL, this._skillDB.openLevel);

        PlayerSkill skill = GMData.Player.FindPlayerSkill(this._skillDB.skillType);
        
        // The cost index is clamped to the last price, so level 12 with 10 prices uses money[9].
        int tmpMoneyIndex = Mathf.Min(skill.LEVEL, this._skillDB.money.Count - 1);
        this._moneyLabel.text = string.Format("{0:n0}", this._skillDB.money[tmpMoneyIndex]);
        this._iconSprite.spriteName = this._skillDB.skill_ID;
        this._levelLabel.Mix(skill.LEVEL.ToString());
        this._nameLabel.SetID(this._skillDB.skill_ID, LocalChange.LocalTarget.SKILL);
        this._textLabel.SetID(this._skillDB.textID, LocalChange.LocalTarget.SKILL);
        this._openLabel.Mix(this._skillDB.openLevel.ToString());
        
        // 배우지 않은 스킬의 경우 흑백
        if (skill.LEVEL <= 0)
        {
            // The Line_1 sprite stays only if SetButton below does not set Line_5, which happens
            // at max level or when the cost is affordable.
            this._lineSprite.spriteName = "UI_BTN_Line_1";
            this._iconSprite.color = Color.gray;
        }
        else
        {
            this._iconSprite.color = Color.white;
        }

        SetButton(skill.LEVEL, this._skillDB.money[tmpMoneyIndex]);
        SetText(skill);
    }

    public virtual void Clk_LevelUp()
    {
        PlayerSkill skill = GMData.Player.FindPlayerSkill(this._skillDB.skillType);

        // Each guard returns silently: unknown skill, max level, no price for this level, skill
        // level above player level, or not enough coins.
        if (skill == null)
        {
            return;
        }

        if (skill.LEVEL >= this._skillDB.maxLevel)
        {
            return;
        }

        if (skill.LEVEL >= this._skillDB.money.Count)
        {
            return;
        }

        if (skill.LEVEL > Player.Playdata.LEVEL)
        {
            return;
        }

        if (this._skillDB.money[skill.LEVEL] > GMData.Player.COIN.Count)
        {
            return;
        }

        // The price of the next level is money[LEVEL], so level 0 pays money[0].
        skill.LevelUP(GMData.Player.COIN, this._skillDB.money[skill.LEVEL]);
        GMSceneManager.SceneMgr.UiScene.RefreshUI();
        Refresh();
        GMSceneManager.SceneMgr.UiScene._playerSkillUI.Refresh();

        // Sums the levels of all coin skills; from a total of 30 on, every further level-up calls
        // GodLevelUp30Over.
        int level = 0;
        PlayerCoinSkill[] tmpDB = GMDBData.instance._playerSkillLoader.GetPlayerCoinSkill();
        for (int i = 0; i < tmpDB.Length; i++)
        {
            level += GMData.Player.FindPlayerSkill(tmpDB[i].skillType).LEVEL;
        }
        if (level >= 30)
        {
            DukeManager.Instance.GodLevelUp30Over();
        }
        // Static flag shared by all rows: the first row disabled afterwards reapplies the buffs
        // and clears it, so the others skip.
        CheckedBuffChange = true;
    }



    public void Init(PlayerCoinSkill skillDB, UIScrollView scrollView)
    {
        _skillDB = skillDB;
        _dragScrollView.scrollView = scrollView;
        Refresh();
    }






    /// <summary>
    /// The lock overlay shows while curLv is below openLv; level 4 with open level 5 is locked.
    /// </summary>
    protected void LockOrOpen(int curLv, int openLv)
    {
        if (curLv >= openLv)
        {
            _lockGroup.SetActive(false);
        }
        else
        {
            _lockGroup.SetActive(true);
        }
    }


    static bool CheckedBuffChange = false;
    private void OnDisable()
    {
        if (CheckedBuffChange)
        {
            for(int i = 0; i < Player.coinSkillList.Count; i++)
            {
                Player.coinSkillList[i].SetCoinSkill();
            }
            Player.AllDwarfStatsRefresh(false);
        }
        CheckedBuffChange = false;

    }
}
