/*
 * One stage cell of the normal minimap. OnOpen copies the stage data into the slot and fills the
 * name, level range, MAP-STAGE label and map sprite. Clk_InDungeon then writes that map and stage
 * into player data, rebuilds the map and sets the party to work.
 */
using UnityEngine;

using GMData;
using GMSceneManager;
using GMUI;

public class GMMinimapNormalSlot : MonoBehaviour
{
    public GameObject openGroup;
    public GameObject closeGroup;

    public UISprite mapSlotSprite;

    public LocalChange mapName;

    public LocalChange monLv;
    public UILabel stageInfo;

    int slotMap;

    GMStageData db = new GMStageData();

    public void OnOpen(int MAP, int STAGE, GMStageData DB)
    {
        this.slotMap = MAP;
        this.db.Copy(DB);
        string id = "STAGE_NAME_" + DB.Stage;
        this.mapName.SetID(id, LocalChange.LocalTarget.UI);
        this.monLv.Mix(db.lv_1_min.ToString(), db.lv_2_max.ToString());
        // MAP and STAGE are 1-based, so the first stage of the first map reads 1-1.
        this.stageInfo.text = MAP + "-" + STAGE;
        this.mapSlotSprite.spriteName = "UI_Minimap_stage" +  MAP;
        this.openGroup.SetActive(true);
        this.closeGroup.SetActive(false);
    }

    public void OnClose()
    {
        this.openGroup.SetActive(false);
        this.closeGroup.SetActive(true);
    }

    public void Clk_InDungeon()
    {
        SceneMgr.UiScene.Clk_CloseUI();
        // slotMap is the 1-based map number passed by GMMinimapBot_Normal as its index plus one.
        Player.Playdata.MAP = this.slotMap;
        Player.Playdata.StageName = this.db.Stage;
        GMMapMaker.Instance.PatternNewMap();
        Player.party.DwarfReposition();
        GMSceneManager.SceneMgr.isAction = false;
        GMData.Player.party.SetWork(true);
    }
}
