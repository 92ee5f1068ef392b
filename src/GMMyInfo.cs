/*
 * Player info panel that lists the player's skills. The first RefreshUI builds the list once: two
 * cash skill slots, auto click and game speed, then one coin skill slot per table entry under the
 * grid. Later calls only refresh each slot and the player skill bar. Every refresh also shows the
 * GOD_FINGER value in the touch label. Exit writes the touch and battle attack values from the
 * current skills into player data.
 */
using GMData;
using System.Collections.Generic;
using UnityEngine;

public class GMMyInfo : GMUIBase
{
    public Transform _cashSkillListSlotPrefab;
    public Transform _coinSkillListSlotPrefab;

    public UIGrid _grid;
    public UIScrollView _scrollView;

    public LocalChange _touchInfoLabel;

    public LocalChange lvLocal;
    public UILabel nickName;

    /// <summary>
    /// Set after the first build, so slots are created only once per panel instance.
    /// </summary>
    bool isMake;
    List<GMMyInfoSkillSlot> slotList = new List<GMMyInfoSkillSlot>();

    public override void Init()
    {
        this.lvLocal.Mix(GMData.Player.Playdata.LEVEL.ToString());
        this.nickName.text = GMData.Player.Playdata.NickName;
        this.RefreshUI();
    }


    public override void RefreshUI()
    {
        if (!isMake)
        {
            // 유료 스킬 리스트 생성
            GMMyInfoSkillSlot_Cash tmpSlot = MyUtil.UnityResources.Instantiate<GMMyInfoSkillSlot_Cash>(this._cashSkillListSlotPrefab, this._grid.transform);
            tmpSlot.Init(PLAYER_SKILL.AUTO_CLICK, _scrollView);
            this.slotList.Add(tmpSlot);

            tmpSlot = MyUtil.UnityResources.Instantiate<GMMyInfoSkillSlot_Cash>(this._cashSkillListSlotPrefab, this._grid.transform);
            tmpSlot.Init(PLAYER_SKILL.GAME_SPEED_UP, _scrollView);
            this.slotList.Add(tmpSlot);



            PlayerCoinSkill[] coinSkillDBArray = GMDBData.instance._playerSkillLoader.GetPlayerCoinSkill();
            for (int i = 0; i < coinSkillDBArray.Length; i++)
            {
                GMMyInfoSkillSlot tmpSkill = MyUtil.UnityResources.Instantiate<GMMyInfoSkillSlot>(this._coinSkillListSlotPrefab, this._grid.transform);

                tmpSkill.Init(coinSkillDBArray[i], this._scrollView);
                this.slotList.Add(tmpSkill);
            }
            // The scroll view is reset and the grid repositioned once, after all slots are added.
            this._scrollView.ResetPosition();

            this._grid.enabled = true;
            this._grid.Reposition();

            isMake = true;
        }
        else
        {
            // 리스트 리프레시
            for (int i = 0; i < this.slotList.Count; i++)
            {
                // Each slot re-reads its skill and cost, so coin changes show in the button
                // states.
                this.slotList[i].Refresh();
            }

            GMSceneManager.SceneMgr.UiScene._playerSkillUI.Refresh();
        }

        // 터치 정보
        GMData.PlayerSkill tmpSkillData = GMData.Player.FindPlayerSkill(GMData.PLAYER_SKILL.GOD_FINGER);
        if (tmpSkillData != null)
            this._touchInfoLabel.Mix(tmpSkillData.Value.ToString());
    }

    public override bool IsNewIcon()
    {
        return false;
    }

    public override void Exit()
    {
        GMData.PlayerSkill touchSkill = GMData.Player.FindPlayerSkill(GMData.PLAYER_SKILL.GOD_FINGER);
        if(touchSkill != null)
        {
            // Touch attack is the skill value plus 2, so a value of 5 gives 7.
            GMData.Player.Playdata.touchAttack = touchSkill.Value + 2f;
        }
        GMData.Player.Playdata.battleAttack = GMData.Player.FindPlayerSkill(GMData.PLAYER_SKILL.BATTLE_GOD_ATTACK).Value;
    }
}
