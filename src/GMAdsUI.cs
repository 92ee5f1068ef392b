/*
 * Shows a row of rewarded-video prizes and a button that plays an ad once a cooldown ends. Start
 * builds one ADSSlotdata per child of slotListTRS, and RefreshUI fills the slots from the ads
 * reward table, marking the first adsReward.COUNT entries as taken. Init starts coolTimeCoroutine,
 * which keeps the button locked until showDateTime passes and then enables it only if an ad can be
 * shown. A completed ad runs TakeItem, which grants the entry at index COUNT, advances COUNT,
 * restarts the cooldown, saves and opens the item popup.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Per-slot view references, filled in by GMAdsUI.Start from each child of slotListTRS; Init shows
/// the taken marker and switches the line colour between the two colours held by the owning
/// GMAdsUI.
/// </summary>
[Serializable]
public class ADSSlotdata
{
    public Transform trs;
    public GMInvenSlot invenSlot;
    public UISprite lineSprite;
    public GameObject takeOKObj;

    public void Init(GMAdsUI adsUI, bool isTake)
    {
        this.takeOKObj.SetActive(isTake);
        this.lineSprite.color = isTake ? adsUI.takeLineColor : adsUI.noTakeLineColor;
    }
}

public class GMAdsUI : GMUIBase
{
    public Transform slotPrefab;
    public Transform slotListTRS;
    public List<ADSSlotdata> slotList = new List<ADSSlotdata>();

    public UIProgressBar coolTimeProgressBar;
    public UILabel coolTimeLabel;
    public UISprite adsButtonSprite;
    public UISprite adsButtonIconSprite;
    public LocalChange adsButtonLabel;


    /// <summary>
    /// Line colour for slots whose reward has already been taken; noTakeLineColor is used for the
    /// rest.
    /// </summary>
    public Color takeLineColor = Color.white;
    public Color noTakeLineColor = Color.white;

    /// <summary>
    /// Created in Start only when Tapjoy is connected; while it stays null, Clk_Free does nothing.
    /// </summary>
    TapjoyUnity.TJPlacement Placement;

    // 출력될 아이템
    Popup.TakeItemData[] takeItem = new Popup.TakeItemData[1];

    public override bool IsNewIcon()
    {
        return false;
    }

    // 닫을때
    public override void Exit()
    {
    }

    // 열때
    public override void Init()
    {
        // 광고 쿨 타임 출력 한다.
        SetADSButton();
    }

    System.Collections.IEnumerator coolTimeCoroutine()
    {
        // Locks the button and shows the countdown label before the first wait, so the button
        // cannot be pressed during the cooldown.
        ADSActive(false);

        // 쿨 타임이 끝날 때 까지 대기 한다.
        while (UnbiasedTime.Instance.Now().Ticks < GMData.Player.Playdata.adsReward.showDateTime.Ticks)
        {
            long tick = GMData.Player.Playdata.adsReward.showDateTime.Ticks - UnbiasedTime.Instance.Now().Ticks;
            TimeSpan ts = new TimeSpan(tick);
            // Progress is measured against a 3 minute span: with 90 seconds left, 1 - 90 / 180
            // gives 0.5, and the label reads 01:30.
            this.coolTimeProgressBar.value = (float)1.0f - (float)(ts.TotalSeconds / TimeSpan.FromMinutes(3).TotalSeconds);
            this.coolTimeLabel.text = ts.Minutes.ToString("D2") + ":" + ts.Seconds.ToString("D2");
            yield return null;
        }

        coolTimeProgressBar.value = 1.0f;
        ADSActive(true);

        // Runs after ADSActive(true) and overrides it, so the button ends up enabled only if an ad
        // is ready and the interval for this ad type allows it.
        ADSActiveSupply(OneWayManager.Instance.isReadyToShow() && AdsIntervalManager.Instance.isItPossibleToShowAds(eIntervalType.R_Video_Gift));
    }

    void SetADSButton()
    {
        StartCoroutine(this.coolTimeCoroutine());
    }

    void ADSActive(bool isActive)
    {
        // ADSActive covers only the cooldown state: it toggles the collider, shows the countdown
        // label only while locked, and swaps the button sprite, leaving the icon and text
        // unchanged.
        adsButtonSprite.GetComponent<BoxCollider>().enabled = isActive;
        this.coolTimeLabel.gameObject.SetActive(!isActive);
        if (isActive == true)
            this.adsButtonSprite.spriteName = "UI_BTN_5";
        else
            this.adsButtonSprite.spriteName = "UI_BTN_7";
    }

    public void ADSActiveSupply(bool isActive)
    {
        if (isActive == true)
        {
            // Unlike ADSActive, this also sets the icon and the localized button text, so the two
            // states read differently even though both disable the collider in the off case.
            this.adsButtonSprite.GetComponent<BoxCollider>().enabled = true;
            this.adsButtonIconSprite.spriteName = "UI_ICON_Ads";
            this.adsButtonSprite.spriteName = "UI_BTN_5";
            this.adsButtonLabel.SetID("UI_BUTN_ADS_REWARD1", LocalChange.LocalTarget.UI);
        }
        else
        {
            this.adsButtonSprite.GetComponent<BoxCollider>().enabled = false;
            this.adsButtonIconSprite.spriteName = "UI_ICON_AdsX";
            this.adsButtonSprite.spriteName = "UI_BTN_7";
            this.adsButtonLabel.SetID("UI_BUTN_NOT_ADS", LocalChange.LocalTarget.UI);
        }

    }
    // 초기화
    void Start()
    {
        if (TapjoyUnity.Tapjoy.IsConnected) // Tapjoy
        {
            // The placement is created once here; OnRequestSuccessHandler is added to the static
            // success event so that a finished request shows the content.
            Placement = TapjoyUnity.TJPlacement.CreatePlacement("충전소");
            TapjoyUnity.TJPlacement.OnRequestSuccess += new TapjoyUnity.TJPlacement.OnRequestSuccessHandler(OnRequestSuccessHandler);
        }


        // 출력 될 코인과
        takeItem[0] = new Popup.TakeItemData();
        // 출력 될 슬롯
        slotList.Clear();
        // Each child of slotListTRS becomes one slot and must contain children named "line Sprite"
        // and "Panel"; if either is missing, Find returns null and the next access throws.
        for (int i = 0; i < slotListTRS.childCount; i++)
        {
            ADSSlotdata adsdata = new ADSSlotdata();
            adsdata.trs = slotListTRS.GetChild(i).transform;
            adsdata.invenSlot = MyUtil.UnityResources.Instantiate<GMInvenSlot>(this.slotPrefab, adsdata.trs);
            adsdata.invenSlot.Init(3, 3);
            adsdata.invenSlot.SetSlotLocalSize(new Vector2(100, 100));
            adsdata.lineSprite = slotListTRS.GetChild(i).Find("line Sprite").GetComponent<UISprite>();
            adsdata.takeOKObj = slotListTRS.GetChild(i).Find("Panel").gameObject;
            adsdata.takeOKObj.SetActive(false);
            this.slotList.Add(adsdata);
        }

        RefreshUI();
    }

    public override void RefreshUI()
    {
        for (int i = 0; i < this.slotList.Count; ++i)
        {
            // Slots beyond the number of reward rows are left as they are. Example: with COUNT 3,
            // slots 0 to 2 show as taken and slot 3 is the next prize.
            if (this.slotList[i].invenSlot != null && i < GMDBData.instance._adsRewardLoader.listData.Count)
            {
                int itemID = GMDBData.instance._adsRewardLoader.listData[i].itemID;
                int count = GMDBData.instance._adsRewardLoader.listData[i].count;
                this.slotList[i].invenSlot.UIImageSlotID(itemID, count);

                this.slotList[i].Init(this, (GMData.Player.Playdata.adsReward.COUNT > i ? true : false));
            }
        }
    }

    public void Clk_ADS()
    {
        if (AdsIntervalManager.Instance.isItPossibleToShowAds(eIntervalType.R_Video_Gift) == false)
            return;

        AdsIntervalManager.Instance.PauseNow();
        OneWayManager.ShowAds(1, (string _placement, string _state) =>
        {
            // Only the "COMPLETED" state grants the reward; any other state leaves COUNT and the
            // cooldown unchanged.
            if (_state == "COMPLETED")
            {
                TakeItem();
                AdsIntervalManager.Instance.RefreshAdsInterval(eIntervalType.R_Video_Gift);
                DukeManager.Instance.WatchRewardGiftVideo();
            }
        });
    }

    // 광고 완료 결과
    void ADSResult()
    {
        TakeItem();
    }

    void TakeItem()
    {
        // 상품 출력 되는거 중에
        // 몇번 째 있는지 확인 하여 주낟.
        // 광고 보여 줄려는 아이템 ID와 개수를 확인 한다.
        takeItem[0].ID = GMDBData.instance._adsRewardLoader.listData[GMData.Player.Playdata.adsReward.COUNT].itemID;
        // The prize is the table row at index COUNT, the same row RefreshUI shows as the first
        // untaken slot.
        takeItem[0].Cnt = GMDBData.instance._adsRewardLoader.listData[GMData.Player.Playdata.adsReward.COUNT].count;
        switch (takeItem[0].ID)
        {
            case 26001:
                // Four fixed IDs go straight to a currency counter with the row's count; every
                // other ID is looked up in the item table.
                GMData.Player.COIN.Take(takeItem[0].Cnt);
                break;
            case 26002:
                GMData.Player.DRAGON.Take(takeItem[0].Cnt);
                break;
            case 26003:
                GMData.Player.KEY.Take(takeItem[0].Cnt);
                break;
            case 26004:
                GMData.Player.POTION.Take(takeItem[0].Cnt);
                break;
            default:
                GMData.ItemData itemData = GMDBData.instance._itemLoader.FindItem(takeItem[0].ID);
                if (itemData.type == GMData.TYPE.Material)
                {
                    GMData.Player.Inven.AddMaterial(takeItem[0].ID, takeItem[0].Cnt);
                }
                else
                {
                    // Non-material items are added once; the row's count is not passed here.
                    GMData.Player.Inven.AddItem(takeItem[0].ID);
                }
                break;
        }

        // 하나 카운트 해줌.
        GMData.Player.Playdata.adsReward.COUNT++;
        // COUNT wraps to 0 when it reaches 20: granting at COUNT 19 moves it to 20 and then back
        // to 0, so every slot shows as untaken again.
        if (GMData.Player.Playdata.adsReward.COUNT >= 20)
            GMData.Player.Playdata.adsReward.COUNT = 0;

        // 광고 셋팅
        GMData.Player.Playdata.adsReward.AddTime();
        // AddTime moves showDateTime forward before SetADSButton, so the new coroutine sees a
        // running cooldown and locks the button.
        SetADSButton();
        RefreshUI();
        GMSvData.UserSaveData.Save();
        // 얻은 아이템을 출력 한다.
        // After the save: the popup sets SceneMgr.isAction, during which Save writes nothing.
        Popup.GMTakeItemPopup.takeItemArray = takeItem;
        // The single takeItem element is overwritten on every grant and handed to the popup as its
        // item array.
        Popup.Manager.Open(Popup.POPUP_TYPE.ITEM_TAKE);
        // 데일리
        GMData.Player.dailyQuestInfo.QuestPlay(GMData.DailyQuestData.TYPE.ADS);
    }

    public void Clk_Free()
    {
        if (this.Placement != null)
        {
            if (Placement.IsContentReady())
            {
                // Ready content is shown right away; otherwise a request starts, and
                // OnRequestSuccessHandler shows the content when the request succeeds.
                Placement.ShowContent();
            }
            else
            {
                Placement.RequestContent();
            }

        }
    }

    public void OnRequestSuccessHandler(TapjoyUnity.TJPlacement placement)
    {
        // Ignores the placement argument and shows this UI's own placement.
        Placement.ShowContent();
    }
}
