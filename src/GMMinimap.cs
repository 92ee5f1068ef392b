/*
 * Minimap screen that steps between three dungeon kinds, in the order dragon, normal, sculpt, with
 * previews of the neighbouring kinds on either side. Clk_Left and Clk_Right move the current type
 * by one, clamped to that range, and refuse to enter dragon below player level 175 or sculpt below
 * 50. SetUI fills the left, center and right cards. RefreshMainScreen then toggles the main image
 * and the weekend sculpt notice, opens the matching bottom panel and sets the outer labels. While
 * the type is NORMAL, selectedUI is cast to GMMinimapBot_Normal for arrows, names and map
 * stepping. Init starts on NORMAL.
 */
using System;
using UnityEngine;

public class GMMinimap : GMUIBase
{      
    /// <summary>
    /// NONE and MAX only mark the bounds: they are used to clamp the index and to decide whether a
    /// left or right preview exists.
    /// </summary>
    public enum MINI_TYPE
    {
        NONE = -1,
        DRAGON = 0,
        NORMAL,
        SCULPT,
        MAX,
    }

    public GMUI.GMMinimapColor dragon;
    public GMUI.GMMinimapColor normal;
    public GMUI.GMMinimapColor sculpt;

    public GMUI.GMMinimapData leftUI;
    public GMUI.GMMinimapData centerUI;
    public GMUI.GMMinimapData rightUI;

    public UI2DSprite mainImageUI2DSprite;
    public UISprite   mainImageUISprite;
    public GameObject NormalMapLeftArrow;
    public GameObject NormalMapRightArrow;
    public GameObject sculptDayOffObject;

    public GameObject NotClearObject;
    public LocalChange StageLabel;
    public LocalChange MapStageName;

    public GMMinimapBot[] BottomUI;
    GMMinimapBot selectedUI;
    public GameObject dragonLockObj;

    public UISprite attributeSprite;
    public LocalChange attributeLabel;

    /// <summary>
    /// The type shown in the center card; SetUI keeps it in step.
    /// </summary>
    MINI_TYPE type = MINI_TYPE.NORMAL;
    const int dragonDungeonOpenLv = 175;
    const int sculptOpenLv = 50;

    /// <summary>
    /// E.g. from NORMAL (1) the index becomes 2, SCULPT, which is allowed only at level 50 or
    /// above. From SCULPT it stays at 2 and SetUI simply redraws.
    /// </summary>
    public void Clk_RIght()
    {
        int index = (int)type;
        index = Mathf.Min((index + 1), (int)MINI_TYPE.MAX - 1);
        if (index == (int)MINI_TYPE.SCULPT)
        {
            if (GMData.Player.Playdata.LEVEL < sculptOpenLv)
                return;
        }
        type = (MINI_TYPE)index;
        SetUI(type);
    }

    /// <summary>
    /// E.g. from NORMAL the index becomes 0; a player below level 175 stays on NORMAL, and nothing
    /// is redrawn.
    /// </summary>
    public void Clk_Left()
    {
        int index = (int)type;
        // Clamped to DRAGON, and blocked below dragonDungeonOpenLv.
        index = Mathf.Max((index - 1), (int)MINI_TYPE.NONE + 1);
        if (index == (int)MINI_TYPE.DRAGON)
        {
            if (GMData.Player.Playdata.LEVEL < dragonDungeonOpenLv)
                return;
        }
        type = (MINI_TYPE)index;
        SetUI(type);
    }

    void RefreshMainScreen(MINI_TYPE selectedType)
    {
        // NORMAL uses the UI2DSprite image and the other types use the UISprite, so exactly one of
        // the two is visible.
        mainImageUISprite.cachedGameObject.SetActive(selectedType != MINI_TYPE.NORMAL);
        mainImageUI2DSprite.cachedGameObject.SetActive(selectedType == MINI_TYPE.NORMAL);

        // The day-off notice appears only on Saturday or Sunday, and only while sculpt is
        // selected.
        if (UnbiasedTime.Instance.Now().DayOfWeek == System.DayOfWeek.Sunday || UnbiasedTime.Instance.Now().DayOfWeek == System.DayOfWeek.Saturday)
        {
            sculptDayOffObject.SetActive(selectedType == MINI_TYPE.SCULPT);
        }
        else
        {
            sculptDayOffObject.SetActive(false);
        }

        // SetBottomUI must run before SetOuterUI, because the NORMAL branch of SetOuterUI reads
        // the selectedUI it assigns.
        SetBottomUI(selectedType);
        SetOuterUI(selectedType);
    }

    /// <summary>
    /// Opens the panel whose type matches and closes all others. If none matches, selectedUI keeps
    /// its previous value.
    /// </summary>
    void SetBottomUI(MINI_TYPE selectedType)
    {
        for (int i = 0; i < BottomUI.Length; i++)
        {
            if (BottomUI[i].type == selectedType)
            {
                selectedUI = BottomUI[i];
                BottomUI[i].OnOpen();
            }
            else
            {
                BottomUI[i].OnClose();
            }

        }
    }

    void SetOuterUI(MINI_TYPE selectedType)
    {
        switch (selectedType)
        {
            case MINI_TYPE.NORMAL:
                // Arrows, open state, and stage and map names all come from the normal bottom
                // panel.
                NormalMapLeftArrow.SetActive(((GMMinimapBot_Normal)selectedUI).IsPrevMap);
                NormalMapRightArrow.SetActive(((GMMinimapBot_Normal)selectedUI).IsNextMap);
                StageLabel.gameObject.SetActive(true);
                MapStageName.gameObject.SetActive(true);

                if (((GMMinimapBot_Normal)selectedUI).isOpenMap)
                {
                    // An open map shows a white stage label and a map name in a fixed accent
                    // color; a locked map greys both labels and shows NotClearObject.
                    StageLabel.label.color = Color.white;
                    MapStageName.label.color = new Color(0.98f, 0.57f, 0.05f);
                    NotClearObject.gameObject.SetActive(false);
                }
                else
                {
                    StageLabel.label.color = new Color(0.7f, 0.7f, 0.7f);
                    MapStageName.label.color = new Color(0.7f, 0.7f, 0.7f);
                    NotClearObject.gameObject.SetActive(true);
                }

                StageLabel.SetID(((GMMinimapBot_Normal)selectedUI).StageName);
                MapStageName.SetID(((GMMinimapBot_Normal)selectedUI).MapName);
                break;
            case MINI_TYPE.DRAGON:
                MapStageName.SetID("UI_MINIMAP_DRAGON");
                StageLabel.SetID("UI_MINIMAP_DRAGON_TEXT");
                MapStageName.gameObject.SetActive(true);
                StageLabel.label.color = Color.white;
                MapStageName.label.color = dragon.text.openColor;
                NotClearObject.gameObject.SetActive(false);
                NormalMapLeftArrow.SetActive(false);
                NormalMapRightArrow.SetActive(false);
                mainImageUISprite.spriteName = "UI_Minimap_Dagon";
                break;
            case MINI_TYPE.SCULPT:
                StageLabel.gameObject.SetActive(false);
                MapStageName.gameObject.SetActive(false);
                NotClearObject.gameObject.SetActive(false);
                NormalMapLeftArrow.SetActive(false);
                NormalMapRightArrow.SetActive(false);
                mainImageUISprite.spriteName = "UI_Minimap_Rank";
                break;
        }
    }

    /// <summary>
    /// NONE, MAX or any other value falls back to the dragon colors.
    /// </summary>
    GMUI.GMMinimapColor GetUIData(MINI_TYPE selectedType)
    {
        switch (selectedType)
        {
            case MINI_TYPE.DRAGON:
                return dragon;
            case MINI_TYPE.NORMAL:
                return normal;
            case MINI_TYPE.SCULPT:
                return sculpt;
        }
        return dragon;

    }

    /// <summary>
    /// E.g. NORMAL gets dragon on the left and sculpt on the right. DRAGON closes the left card and
    /// SCULPT closes the right one.
    /// </summary>
    void SetUI(MINI_TYPE selectedType)
    {
        type = selectedType;
        if ((int)selectedType - 1 >(int)MINI_TYPE.NONE)
            leftUI.OpenUI(false, GetUIData((MINI_TYPE)((int)selectedType - 1)));
        else
            leftUI.CloseUI();

        centerUI.OpenUI(true, GetUIData(selectedType));
        RefreshMainScreen(selectedType);

        if ((int)selectedType + 1 < (int)MINI_TYPE.MAX)
            rightUI.OpenUI(false, GetUIData((MINI_TYPE)((int)selectedType + 1)));
        else
            rightUI.CloseUI();

        // Both checks apply when NORMAL is centered: the left card checks level 175 and the right
        // card checks 50.
        if ((int)selectedType - 1 == (int)MINI_TYPE.DRAGON)
        {
            leftUI.DragonLockChecked(dragonDungeonOpenLv);
        }

        if((int)selectedType + 1 == (int)MINI_TYPE.SCULPT)
        {
            rightUI.DragonLockChecked(sculptOpenLv);
        }
    }

    #region normalMap
    /// <summary>
    /// Changes the map inside the normal panel, then redraws so the arrows and names follow. This
    /// relies on NORMAL being current, since selectedUI is cast.
    /// </summary>
    public void Clk_NormalMap_PrevMap()
    {
        ((GMMinimapBot_Normal)selectedUI).Prev();
        SetUI(MINI_TYPE.NORMAL);
    }

    public void Clk_NormalMap_NextMap()
    {
        ((GMMinimapBot_Normal)selectedUI).Next();
        SetUI(MINI_TYPE.NORMAL);
        // Moving to the next map also reports the MAP2 tutorial step.
        GMTutorialManager.OnNextTermsTutorial(GMTutorialManager.TutorialTermsType.MAP2);
    }
    #endregion
    public override void Init()
    {
        SetUI(MINI_TYPE.NORMAL);
    }

    /// <summary>
    /// When isOpen is false, the label and icon are only hidden, keeping their previous contents.
    /// When true, the localized name, color and icon are filled from GMConstData.
    /// </summary>
    public void SetAttribute(bool isOpen, GMData.Attribute attribute)
    {
        attributeLabel.gameObject.SetActive(isOpen);
        attributeSprite.gameObject.SetActive(isOpen);
        if (isOpen)
        {
            attributeLabel.SetID(MyUtil.GMConst.GMConstData.AttributeLocalID(attribute));
            attributeLabel.label.color = MyUtil.GMConst.GMConstData.AttributeLabelColor(attribute);
            attributeSprite.spriteName = MyUtil.GMConst.GMConstData.AttributeIconName(attribute);
        }
    }

    public override void Exit()
    {
    }

    public override void RefreshUI()
    {
    }   

    public override bool IsNewIcon()
    {
        return false;
    }
}
