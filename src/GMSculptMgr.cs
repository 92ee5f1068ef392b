/*
 * Static controller for entering and leaving sculpt mode. OnOpen swaps the mining and map UI for
 * the sculpt touch area, instantiates the Sculpt prefab under the main camera and records a play.
 * MakeSculpt and MakeDarfSculpt forward hits while an instance exists. OnClose restores the UI and
 * repositions dwarves. It runs the stored callback, grants rewards collected by the instance, then
 * destroys it. The open flag, callback and instance live in static fields shared across calls.
 */
using System;
using UnityEngine;
using Popup;

public static class GMSculptMgr
{
    public static bool IsOpen
    {
        get { return open; }
    }
    static bool open = false;
    static Action _closeFunc;
    static GameObject obj;
    static GMSculpt sculpt;

    public static void OnOpen(Action closeFunc=null)
    {
        // Lock objects are shown for the whole time sculpt mode is open and hidden again in
        // OnClose.
        GMSceneManager.SceneMgr.UiScene.sculptUI.SetLockObject(true);
        open = true;
        _closeFunc = closeFunc;

        GMSceneManager.SceneMgr.UiScene._talkUIManager.gameObject.SetActive(false);
        GMMapMaker.Instance.makeBackGround.targetObject.SetActive(false);
        GMMapMaker.Instance.gameObject.SetActive(false);
        GMSceneManager.SceneMgr.UiScene.miningTouchArea.gameObject.SetActive(false);
        GMSceneManager.SceneMgr.UiScene.sculptTouchArea.gameObject.SetActive(true);
        for (int i = 0; i < GMSceneManager.SceneMgr.UiScene.UIOpenHideObjects.Length; i++)
        {
            GMSceneManager.SceneMgr.UiScene.UIOpenHideObjects[i].SetActive(false);
        }

        Transform sculptPrefab = Resources.Load<Transform>("Prefab/Sculpt");
        // If the prefab is missing, the UI has already switched to sculpt mode and sculpt stays
        // null, so MakeSculpt does nothing and no play is recorded.
        if (sculptPrefab == null)
            return;

        sculpt = MyUtil.UnityResources.Instantiate<GMSculpt>(sculptPrefab, GMSceneManager.SceneMgr.PlayScene._mainCameraTRS);
        obj = sculpt.gameObject;
        GMSvData.UserSaveData.UIData.sculptData.Play();
        GMSvData.UserSaveData.UIData.Save();
    }

    public static void OnClose()
    {
        // User data is saved before any UI is restored.
        GMSvData.UserSaveData.Save();
        GMSceneManager.SceneMgr.UiScene.sculptUI.SetLockObject(false);
        open = false;
        
        GMSceneManager.SceneMgr.UiScene._talkUIManager.gameObject.SetActive(true);
        GMMapMaker.Instance.makeBackGround.targetObject.SetActive(true);
        GMMapMaker.Instance.gameObject.SetActive(true);
        GMSceneManager.SceneMgr.UiScene.miningTouchArea.gameObject.SetActive(true);
        GMSceneManager.SceneMgr.UiScene.sculptTouchArea.gameObject.SetActive(false);
        for (int i = 0; i < GMSceneManager.SceneMgr.UiScene.UIOpenHideObjects.Length; i++)
        {
            GMSceneManager.SceneMgr.UiScene.UIOpenHideObjects[i].SetActive(true);
        }
        for (int i = 0; i < GMData.Player.party.GetPartyList.Length; i++)
        {
            if (GMData.Player.party.GetPartyList[i] != null && GMData.Player.party.GetPartyList[i].DWARF != null)
            {
                GMData.Player.party.GetPartyList[i].DWARF.RePosition();
            }
        }
        
        // pre Action Function이 있을 경우 실행 부분.
        if (_closeFunc != null)
        {
            _closeFunc();
            // The callback is cleared after it runs, so each OnOpen's callback fires at most once.
            _closeFunc = null;
        }


        GMSceneManager.SceneMgr.UiScene.Clk_Minimap();
        GMSceneManager.SceneMgr.UiScene.GetMinimapUI.Clk_RIght();

        if (sculpt.takeItemList.Count > 0)
        {
            // The array only feeds the popup's display. Each item is granted directly through
            // TakeItem, and closing the popup calls DwarfWorkPlay.
            GMTakeItemPopup.takeItemArray = sculpt.takeItemList.ToArray();
            for (int i = 0; i < sculpt.takeItemList.Count; i++)
            {
                GMData.Player.TakeItem(sculpt.takeItemList[i].ID, sculpt.takeItemList[i].Cnt);
            }
            GMTakeItemPopup.completeFunc = GMData.Player.party.DwarfWorkPlay;
            Popup.Manager.Open(POPUP_TYPE.ITEM_TAKE);
        }

        if (obj != null)
        {
            MonoBehaviour.Destroy(obj);
            obj = null;
            sculpt = null;

            // After the instance is destroyed, unused assets are unloaded to free the prefab's
            // resources.
            Resources.UnloadUnusedAssets();
        }
    }

    public static void MakeSculpt(float val)
    {
        if (sculpt != null)
        {
            sculpt.Make(val);
        }
    }
    public static void MakeDarfSculpt(GMData.Character character)
    {
        if (sculpt != null)
        {
            // The hit strength is the character's maxStats.Power, and that dwarf is then moved to
            // a new random position.
            sculpt.Make(character.maxStats.Power);
            sculpt.SetDwarfRandomPosition(character.DWARF);
        }
    }
}
