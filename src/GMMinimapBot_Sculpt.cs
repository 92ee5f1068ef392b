/*
 * Sculpt dungeon panel. Each time it is enabled it reloads saved UI data and picks today's
 * attribute: the saved one on weekends, the table entry for the weekday otherwise. It then marks
 * each reward slot cleared when the saved clear count reaches that slot's required count.
 * Clk_RankStart closes the UI and opens the sculpt mode.
 */
using MyUtil.GMConst;
using System;
using UnityEngine;

public class GMMinimapBot_Sculpt : GMMinimapBot
{


    public Transform gridTrs;
    public UILabel startLabel;
    public UILabel timeLabel;
    public GMMinimapBot_SculptSlot[] slotList;


    #region Init -- UI Setting
    void OnEnable()
    {
        GMSvData.UserSaveData.UIData.Load();

        int dayIndex = (int)UnbiasedTime.Instance.Now().DayOfWeek;

        // Returns before any UI setup while no map maker instance exists.
        if (GMMapMaker.Instance == null)
        {
            return;
        }

        GMData.Attribute tmpAttribute = GMData.Attribute.NONE;
        if (UnbiasedTime.Instance.Now().DayOfWeek == DayOfWeek.Saturday || UnbiasedTime.Instance.Now().DayOfWeek == DayOfWeek.Sunday)
        {
            tmpAttribute = GMSvData.UserSaveData.UIData.sculptData.attribute;
        }
        else
        {
            tmpAttribute = GMDBData.instance._sculptLoader.scuipDataArray[dayIndex].attribute;
        }

        GMSceneManager.SceneMgr.UiScene.GetMinimapUI.SetAttribute(true, tmpAttribute);

        int completeCnt = GMSvData.UserSaveData.UIData.sculptData.clearCnt;
        // The loop bound is the grid's child count, but slotList and the day's scuiptdata are read
        // at the same index, so both need at least that many entries.
        for (int i = 0; i < this.gridTrs.childCount; i++)
        {
            GMMinimapBot_SculptSlot slot = slotList[i];

            if (slot != null)
            {
                // A slot counts as cleared when clearCnt reaches its scuiptCnt; clearCnt 3 clears
                // slots that need 3 or fewer.
                slot.SetIcon(GMDBData.instance._sculptLoader.scuipDataArray[dayIndex].scuiptdata[i], (completeCnt >= GMDBData.instance._sculptLoader.scuipDataArray[dayIndex].scuiptdata[i].scuiptCnt));
            }
        }



    }
    #endregion


    #region Override
    public override void OnOpen()
    {
        base.OnOpen();
        minimapButton.OpenSculptDungeon();
    }
    #endregion


    public void Clk_RankStart()
    {
        DukeManager.Instance.Level50Play();
        GMSceneManager.SceneMgr.UiScene.Clk_CloseUI();
        GMSculptMgr.OnOpen(null);
    }
}
