/*
 * Shows the stage slots of one selected map. SelectedMap is a 0-based index that starts from the
 * player's current map, and Prev and Next clamp it to the map table. OnOpen loads the map's boss
 * background and sets the attribute. It grows the slot pool to the stage count, then builds the
 * ordered list of open stages and opens, closes or hides each slot. The gate stage of a map is its
 * first block with openStage2 set, and clearing it unlocks the next map. The IsPrevMap, IsNextMap
 * and isOpenMap checks and the two name properties read the same index for the surrounding minimap
 * UI.
 */
using System.Collections.Generic;

using GMData;
using GMSceneManager;
using MyUtil.GMConst;
using UnityEngine;

public class GMMinimapBot_Normal : GMMinimapBot
{
    public UIGrid slotGrid;
    public List<GMMinimapNormalSlot> slotList = new List<GMMinimapNormalSlot>();


    List<GMStageData> openStageList = new List<GMData.GMStageData>();

    /// <summary>
    /// -1 means not chosen yet; the getter replaces it with the player's current map on first read.
    /// </summary>
    int selectedMap = -1;
    public int SelectedMap
    {
        get
        {
            if (selectedMap < 0)
            {
                // Playdata.MAP is 1-based while this index is 0-based, so MAP 3 gives index 2.
                selectedMap = GMData.Player.Playdata.MAP - 1;
            }
            return selectedMap;
        }
        set
        {
            selectedMap = value;

        }
    }
    public void Prev()
    {

        // Reads the backing field, not the property, and clamps at 0.
        SelectedMap = Mathf.Max(0, selectedMap - 1);

    }
    public void Next()
    {
        // Clamps to the last map index, so with 5 maps Next stops at 4.
        SelectedMap = Mathf.Min(selectedMap +1, GMDBData.instance._blockLoader.mapData.Count - 1);
    }
    /// <summary>
    /// Cached on first access to the grid's transform.
    /// </summary>
    private Transform _gridTRS;
    public Transform gridTRS
    {
        get
        {
            if (_gridTRS == null)
            {
                _gridTRS = slotGrid.transform;
            }
            return _gridTRS;
        }
    }
    private Sprite _mainImage;
    /// <summary>
    /// Each read unloads the sprite loaded before and loads the selected map's boss background. For
    /// example, index 2 loads StageBackGroundImage/3/bg3_boss.
    /// </summary>
    private Sprite mainImage
    {
        get
        {
            int map = SelectedMap + 1;
            string imageName = "StageBackGroundImage/" + map + "/bg" + map + "_boss";

            if (_mainImage != null)
            {

                Resources.UnloadAsset(_mainImage);
                _mainImage = null;
            }
            _mainImage = Resources.Load<Sprite>(imageName);
            return _mainImage;
        }
    }

    #region Override
    public override void OnOpen()
    {
        base.OnOpen();
        SceneMgr.UiScene.GetMinimapUI.mainImageUI2DSprite.sprite2D = mainImage;

        slotGrid.Reposition();
        minimapButton.OpenNormalDungeon();
        bool bIsPrevClear = false;
        // The attribute shown is the first attribute of the first stage block of the selected map.
        SceneMgr.UiScene.GetMinimapUI.SetAttribute(true, GMDBData.instance._blockLoader.GetStageData(SelectedMap).BlockDataList[0].attribute[0]);
        // The first stage of a later map opens only if the previous map's gate stage has been
        // cleared.
        if (SelectedMap > 0)
        {

            GMData.BlockDataStage stageData = GMDBData.instance._blockLoader.GetStageData(SelectedMap - 1);
            for (int i = 0; i < stageData.BlockDataList.Count; i++)
            {
                string openStage2 = stageData.BlockDataList[i].stageData.openStage2;
                if (string.IsNullOrEmpty(openStage2) == false)
                {
                    // 열려있는지 확인해서 체크
                    bIsPrevClear = GMData.Player.Playdata.IsClear(stageData.BlockDataList[i].stageData.Stage);
                    // Only the first block with openStage2 set is checked.
                    break;
                }
            }
        }

        GMData.BlockDataStage blockStageData = GMDBData.instance._blockLoader.GetStageData(SelectedMap);
        if(blockStageData == null)
        {
            return;
        }
        
        // The pool grows by cloning the first grid child, so the grid needs at least one child. It
        // never shrinks; extra slots are hidden further down.
        if (blockStageData.BlockDataList.Count > this.gridTRS.childCount)
        {
            int count = blockStageData.BlockDataList.Count - this.gridTRS.childCount;
            for (int i = 0; i < count; i++)
            {

                GMMinimapNormalSlot tmpObj = MyUtil.UnityResources.Instantiate<GMMinimapNormalSlot>(this.gridTRS.GetChild(0).transform, this.gridTRS);
                if (tmpObj != null)
                {
                    this.slotList.Add(tmpObj);
                }
            }
            this.slotGrid.Reposition();
        }

        if (blockStageData != null)
        {
            this.openStageList.Clear();
            // Stage 0 opens on map 0 or after the previous gate is cleared, and each cleared stage
            // opens the one after it. On map 0 with stages 0 and 1 cleared, the list holds stages
            // 0, 1 and 2.
            for (int i = 0; i < blockStageData.BlockDataList.Count; i++)
            {

                if (i == 0)
                {
                    if (selectedMap == 0 || bIsPrevClear)
                    {
                        this.openStageList.Add(blockStageData.BlockDataList[i].stageData);
                    }
                }
                
                // Open Check
                if (GMData.Player.Playdata.IsClear(blockStageData.BlockDataList[i].Stage))
                {
                    if (i + 1 < blockStageData.BlockDataList.Count)
                    {
                        this.openStageList.Add(blockStageData.BlockDataList[i + 1].stageData);
                    }
                }

            }

            // Slot i shows openStageList[i], labelled MAP-(i+1); slots past the open count show
            // their closed group.
            for (int i = 0; i < this.slotList.Count; i++)
            {
                if (i < this.openStageList.Count)
                {
                    this.slotList[i].OnOpen(SelectedMap + 1, i + 1, this.openStageList[i]);
                }
                else
                {
                    this.slotList[i].OnClose();
                }
            }

            // Slots beyond this map's stage count, left over from a map with more stages, are
            // deactivated.
            for (int i = 0; i < this.slotList.Count; i++)
            {
                this.slotList[i].gameObject.SetActive(i < blockStageData.BlockDataList.Count);
            }
            this.slotGrid.Reposition();
        }
    }
    #endregion

    public bool IsPrevMap
    {
        get
        {

            return SelectedMap > 0;
        }
    }


    /// <summary>
    /// True when the selected map's gate stage is cleared; false when no block has openStage2 set.
    /// It reads the backing field directly.
    /// </summary>
    public bool IsNextMap
    {
        get
        {
            GMData.BlockDataStage stageData = GMDBData.instance._blockLoader.GetStageData(selectedMap);
            for (int i = 0; i < stageData.BlockDataList.Count; i++)
            {

                string openStage2 = stageData.BlockDataList[i].stageData.openStage2;
                if (string.IsNullOrEmpty(openStage2) == false)
                {
                    return GMData.Player.Playdata.IsClear(stageData.BlockDataList[i].Stage);
                }
                
            }
            return false;

        }
    }

    /// <summary>
    /// Map 0 is always open; any later map needs the previous map's gate stage cleared, the same
    /// test OnOpen uses.
    /// </summary>
    public bool isOpenMap
    {
        get
        {
            if (SelectedMap == 0)
                return true;
            GMData.BlockDataStage stageData = GMDBData.instance._blockLoader.GetStageData(selectedMap - 1);
            for (int i = 0; i < stageData.BlockDataList.Count; i++)
            {
                string openStage2 = stageData.BlockDataList[i].stageData.openStage2;
                if (string.IsNullOrEmpty(openStage2) == false)
                {
                    return GMData.Player.Playdata.IsClear(stageData.BlockDataList[i].Stage);
                }
            }
            return false;
        }
    }

    public string MapName
    {
        get
        {
            GMData.BlockDataStage data = GMDBData.instance._blockLoader.GetStageData(selectedMap);
            // Builds a localisation key from the stage data's StageName.
            return "STAGE_NAME_" + data.StageName;
        }
    }

    public string StageName
    {
        get
        {
            // 1-based label, so index 0 gives STAGE 1.
            return "STAGE " + (selectedMap + 1);
        }
    }
}
