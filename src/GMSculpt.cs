/*
 * Runs the sculpting minigame. Each Make call adds to an encrypted HP value, capped at MaxHP.
 * MaxHP is picked from the loader's list by the saved clear count, clamped to the last entry. At
 * MaxHP the sculpture slides off to the left, the clear count rises, and it returns from the
 * right. Reward thresholds reached by the new count are moved into takeItemList, which GMSculptMgr
 * grants on close. The touch area's collider is disabled between completion and NewSculpt, so hits
 * during the slide are ignored. Party dwarves are placed on random free child positions of
 * DwarfPosList.
 */
using MyUtil;
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Popup;
using MyUtil.GMConst;

public class GMSculpt : MonoBehaviour
{
    public SpriteRenderer scluptRenderer;
    public Sprite[] scluptSpriteList;
    public Transform DwarfPosList;
    /// <summary>
    /// Holds the HP only in encrypted string form. CurHP decrypts it on each read, and Awake
    /// assigns 0 before anything reads it.
    /// </summary>
    string curHP = string.Empty;
    public float MaxHP
    {
        get
        {
            // Example: clearCnt 7 with a five-entry HpList reads index 4, so every sculpture after
            // the list ends keeps the last HP.
            return GMDBData.instance._sculptLoader.HpList[Mathf.Min(GMSvData.UserSaveData.UIData.sculptData.clearCnt, GMDBData.instance._sculptLoader.HpList.Count-1)];
        }
    }
    public float CurHP
    {
        get
        {
            return MyEncrypt.DecryptFloat(curHP);
        }
        set
        {
            curHP = MyEncrypt.Encrypt(value);
        }
    }
    float ScreenLeftPos;
    float ScreenRightPos;
    Transform scluptRendererTRS;
    List<Transform> DwarfPosRandomList = new List<Transform>();
    Vector3 scluptRendererOriPos = Vector3.zero;
    Vector3 hpBarViewPos = Vector3.zero;
    List<GMData.tagScuiptData> RewardItemList = new List<GMData.tagScuiptData>();
    [HideInInspector]
    public List<TakeItemData> takeItemList = new List<TakeItemData>();

    void Awake()
    {
        Resizing();
        CurHP = 0F;
    }

    void Start()
    {
        // The viewport position is taken from the world camera. sculptUI converts it back through
        // the UI camera so the HP bar sits over the sculpture.
        hpBarViewPos = GMSceneManager.SceneMgr.PlayScene._mainCamera.WorldToViewportPoint(scluptRenderer.transform.position);
        GMSceneManager.SceneMgr.UiScene.sculptUI.Init(MaxHP, 60F, hpBarViewPos);
        scluptRendererTRS = scluptRenderer.transform;
        scluptRendererOriPos = scluptRendererTRS.localPosition;
        // Viewport x values of -0.3 and 1.3 lie 30% of the screen width beyond each edge, so the
        // sculpture is fully hidden at either end of its slide.
        ScreenLeftPos = GMSceneManager.SceneMgr.PlayScene._mainCamera.ViewportToWorldPoint(new Vector3(-0.3f, 0F, 0F)).x;
        ScreenRightPos = GMSceneManager.SceneMgr.PlayScene._mainCamera.ViewportToWorldPoint(new Vector3(1.3f, 0F, 0F)).x;
        NewSculpt();
        InitDwarfRandomPosition();
        InitRewardData();
        GMData.Player.party.SetWork(false);
    }
    /// <summary>
    /// 파티에 있는 드아창들의 위치를 임의로 설정함
    /// </summary>
    public void InitDwarfRandomPosition()
    {        
        for (int i = 0; i < GMData.Player.party.GetPartyList.Length; i++)
        {
            if (GMData.Player.party.GetPartyList[i] != null && GMData.Player.party.GetPartyList[i].DWARF != null)
            {
                SetDwarfRandomPosition(GMData.Player.party.GetPartyList[i].DWARF);
            }
        }
    }
    /// <summary>
    /// 조각 성공 퍼센트에 따른 보상 내역들을 초기화 시킴
    /// </summary>
    void InitRewardData()
    {
        // Both lists are cleared first, so calling this again does not duplicate rewards.
        takeItemList.Clear();
        RewardItemList.Clear();
        GMData.ScuiptData scuiptdata = GMDBData.instance._sculptLoader.GetData;
        if (scuiptdata == null)
            return;
        // 초기 보상 전체 데이터를 가져옴.
        for (int i = 0; i < scuiptdata.scuiptdata.Count; i++)
        {
            // 현재 내 보상 갯수보다 많다면 리스트 목록에 추가.
            if (scuiptdata.scuiptdata[i].scuiptCnt > GMSvData.UserSaveData.UIData.sculptData.clearCnt)
            {
                GMData.tagScuiptData tagData = null;
                scuiptdata.scuiptdata[i].Copy(out tagData);
                RewardItemList.Add(tagData);
            }
        }
    }
    /// <summary>
    /// 드아창의 위치를 목록에서 임의로 가져와서 이동시킴
    /// </summary>
    /// <param name="dwarf"></param>
    public void SetDwarfRandomPosition(GMDwarf dwarf)
    {
        // The chosen position is either empty or already holds this dwarf, so two dwarves are
        // never sent to the same occupied spot.
        Transform targetDwarfTRS = GetDwarfPos(dwarf._thisTRS);
        dwarf.SetSculptDwarf(targetDwarfTRS);
    }
    /// <summary>
    /// 조각 목록에 있는 드아창들을 대기 모드로 천천히 움직여줌.
    /// </summary>
    void DwarfWrok()
    {
        for (int i = 0; i < GMData.Player.party.GetPartyList.Length; i++)
        {
            if (GMData.Player.party.GetPartyList[i] != null && GMData.Player.party.GetPartyList[i].DWARF != null)
            {
                GMData.Player.party.GetPartyList[i].DWARF.gameObject.SetActive(true);
                GMData.Player.party.GetPartyList[i].DWARF.SetMining();
            }
        }
    }
    /// <summary>
    /// 광산 스tm에서 천의 Mesh의 Fov보정과 유사한 작업.
    /// </summary>
    void Resizing()
    {
        float scale = (float)Screen.width / (float)Screen.height;
        // The scale is the screen's width/height ratio divided by this constant. A screen with
        // exactly that ratio gets scale 1, and a wider screen gets a larger scale.
        float baseScale = 0.5620609F;
        scale /= baseScale;

        this.transform.localScale = Vector3.one * scale;
    }
    /// <summary>
    /// 조각하기 
    /// </summary>
    /// <param name="val"></param>
    public void Make(float val)
    {
        // The collider doubles as a gate. MakeComplete disables it and NewSculpt re-enables it, so
        // hits arriving while the sculpture slides away and back are dropped.
        if (GMSceneManager.SceneMgr.UiScene.sculptTouchArea.GetComponent<BoxCollider>().enabled)
        {
            // Example: with CurHP 90, val 25 and MaxHP 100, CurHP becomes 100 and MakeComplete
            // runs.
            CurHP = Mathf.Min(CurHP+val, MaxHP);
            GMSceneManager.SceneMgr.UiScene.sculptUI.Refresh(CurHP, MaxHP);
            
            if (CurHP >= MaxHP)
            {
                MakeComplete();
            }
            scluptRenderer.sprite = GetSprite;
        }
    }
    /// <summary>
    /// 패닝을 처리함.
    /// </summary>
    /// <param name="xPos"></param>
    /// <param name="callWhenFinished"></param>
    void SetTweenPosSclupt(float xPos, string callWhenFinished="")
    {
        Vector3 toPos = scluptRendererOriPos;
        toPos.x = xPos;
        toPos.z = 0F;
        // NGUI calls the method named by callWhenFinished on eventReceiver by its string name.
        // Renaming BackOK or NewSculpt therefore silently breaks the slide sequence.
        TweenPosition tp = TweenPosition.Begin(scluptRendererTRS.gameObject, 0.2F, toPos);
        tp.eventReceiver = gameObject;
        tp.callWhenFinished = callWhenFinished;
    }
    /// <summary>
    /// 조각 완료시 패닝을 시작함.
    /// </summary>
    void MakeComplete()
    {
        SetTweenPosSclupt(ScreenLeftPos,"BackOK");
        GMSvData.UserSaveData.UIData.sculptData.clearCnt++;
        GMData.Player.dailyQuestInfo.QuestPlay(GMData.DailyQuestData.TYPE.SCULPT, 0, string.Empty, 1, GMData.JOB.NONE);
        // clearCnt has already risen here, so MaxHP and the label reflect the next sculpture's
        // values.
        GMSceneManager.SceneMgr.UiScene.sculptUI.Refresh(CurHP,MaxHP);

        GMSceneManager.SceneMgr.UiScene.sculptTouchArea.GetComponent<BoxCollider>().enabled = false;         
    }
    /// <summary>
    /// 패닝 처리 후 호출됨.
    /// </summary>
    void BackOK()
    {
        // This resets HP and the sprite, jumps the sculpture to the right edge, and tweens it back
        // to x 0. NewSculpt then re-enables touch.
        CurHP = 0F;
        scluptRenderer.sprite = GetSprite;
        GMSceneManager.SceneMgr.UiScene.sculptUI.Refresh(CurHP, MaxHP);
        Vector3 toPos = scluptRendererOriPos;
        toPos.x = ScreenRightPos;
        toPos.z = 0F;
        scluptRendererTRS.position = toPos;
        SetTweenPosSclupt(0F, "NewSculpt");

        // The loop runs backwards so RemoveAt does not skip entries. Each threshold is added to
        // takeItemList once and then dropped from RewardItemList.
        for (int i = RewardItemList.Count - 1; i >= 0; i--)
        {
            // 조각한 갯수가 현재 지정한 조각 보상 갯수보다 많거나 같다면
            if (RewardItemList[i].scuiptCnt <= GMSvData.UserSaveData.UIData.sculptData.clearCnt)
            {
                TakeItemData item = new TakeItemData();
                item.ID = RewardItemList[i].id;
                item.Cnt = RewardItemList[i].itemCnt;
                takeItemList.Add(item);
                RewardItemList.RemoveAt(i);
            }
        }
    }
    /// <summary>
    /// 조각 스프라이트 업데이트
    /// </summary>
    void NewSculpt()
    {
        scluptRenderer.sprite = GetSprite;
        GMSceneManager.SceneMgr.UiScene.sculptTouchArea.GetComponent<BoxCollider>().enabled = true;
    }
    /// <summary>
    /// 교체할 조각 스프라이트를 가져옴
    /// </summary>
    Sprite GetSprite
    {
        get
        {
            // Sprite i is returned once the HP fraction reaches i/Length. Example with 4 sprites:
            // a fraction of 0.6 fails 0.75, passes 0.5, and gives sprite 2. Any fraction below
            // 0.25 gives sprite 0.
            for (int i = scluptSpriteList.Length-1; i > 0; i--)
            {
                float value = ((float)i / (float)scluptSpriteList.Length);
                float curVal = CurHP / MaxHP;
                if (curVal >= value)
                {
                    return scluptSpriteList[i];
                }
            }
            return scluptSpriteList[0];
        }
    }
    /// <summary>
    /// 드아창 이동할 목록리스트 항목을 하나 가져옴.
    /// </summary>
    /// <param name="dwarf"></param>
    public Transform GetDwarfPos(Transform dwarf)
    {
        DwarfPosRandomList.Clear();
        // 리스트에 남아있는 드아창위치 값이 비었는지, 또 가지고 있는지 확인.
        for (int i = 0; i < DwarfPosList.childCount; i++)
        {
            Transform child = DwarfPosList.GetChild(i);
            // An occupied position counts only when its first child is this dwarf itself, so a
            // dwarf may stay where it is or move to an empty spot.
            if (child.childCount > 0)
            {
                if (child.GetChild(0) == dwarf)
                    DwarfPosRandomList.Add(child);
            }
            else
            {
                DwarfPosRandomList.Add(child);
            }
        }
        // 랜덤으로 뽑음.
        return DwarfPosRandomList[UnityEngine.Random.Range(0,DwarfPosRandomList.Count)];
    }
}
