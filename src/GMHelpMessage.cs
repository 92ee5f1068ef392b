/*
 * Shows a help panel for one TYPE only while the game is in the work scene with no UI or tutorial
 * open, the help is not cleared, and OnOpen has been called. Each frame Update either hides the
 * panel or runs the per-type rule chosen in Awake; for SKILL and EQUIP, that rule waits until
 * earlier help is cleared.
 */
using UnityEngine;

public class GMHelpMessage : MonoBehaviour
{
    public GMData.HelpMessageData.TYPE TYPE = GMData.HelpMessageData.TYPE.LEVEL;
    public GameObject panelObj;
    bool isOpenCall;
    System.Action openUpdate;

    private void Awake()
    {
        // Types other than these three leave openUpdate null, so Update never shows the panel.
        switch (TYPE)
        {
            case GMData.HelpMessageData.TYPE.LEVEL:
                openUpdate = Open_Update_Level;
                break;
            case GMData.HelpMessageData.TYPE.SKILL:
                openUpdate = Open_Update_Skill;
                break;
            case GMData.HelpMessageData.TYPE.EQUIP:
                openUpdate = Open_Update_Equip;
                break;
        }
    }

    // 해당 설명이 클리어 되어 있는지 확인
    public void OnInit()
    {
        // The help is removed for good at level 15 or once it is cleared; Destroy takes effect
        // after this frame, so the reset below still runs.
        if (GMData.Player.Playdata.LEVEL >= 15 || GMData.Player.helpMessageData.IsClear(this.TYPE))
        {
            Destroy(this.gameObject);
        }
        // The panel stays hidden until OnOpen sets this flag.
        isOpenCall = false;
    }

    public void OnOpen()
    {
        isOpenCall = true;
    }

    void Open_Update_Level()
    {
        this.panelObj.SetActive(true);
    }

    void Open_Update_Skill()
    {
        if (GMData.Player.helpMessageData.IsClear(GMData.HelpMessageData.TYPE.LEVEL))
        {
            this.panelObj.SetActive(true);
        }
        else
        {
            this.panelObj.SetActive(false);
        }
    }

    void Open_Update_Equip()
    {
        // EQUIP shows once either the LEVEL help or the SKILL help is cleared.
        if (GMData.Player.helpMessageData.IsClear(GMData.HelpMessageData.TYPE.LEVEL) ||
            GMData.Player.helpMessageData.IsClear(GMData.HelpMessageData.TYPE.SKILL))
        {
            this.panelObj.SetActive(true);
        }
        else
        {
            this.panelObj.SetActive(false);
        }
    }

    void Update()
    {
        if (GMData.Player.isTutorialOpen ||
            GMSceneManager.SceneMgr.isWorkScene == false||
            GMSceneManager.SceneMgr.UiScene._currentUI != null ||
            GMData.Player.helpMessageData.IsClear(TYPE) == true ||
            this.isOpenCall == false)
        {
            this.panelObj.SetActive(false);
        }
        else
        {
            if(openUpdate != null)
            {
                openUpdate();
            }
        }
    }
}
