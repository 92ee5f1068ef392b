/*
 * Drives one legendary-package shop slot per job. Every live slot adds itself to the static
 * LegendListSlot list in Awake and leaves it in OnDestroy, so other code can reach all slots, for
 * example to call Refresh. On enable the slot shows the job's purchase count from Player.shop, and
 * its price label is filled once from the connector's package table keyed by sku_. A click checks
 * the purchase cap and the free inventory space, then stores the job's buy method in
 * GMShopLegendInfoPopup.OKFunc and opens that job's info popup. The four static arrays list each
 * job's reward items.
 */
using UnityEngine;
using GMData;
using System.Collections.Generic;
using CompleteProject;
using Popup;
using Belbevio;

public class GMLegendItemSlot : MonoBehaviour
{
    /// <summary>
    /// Serves as two limits in Clk_Slot: the most purchases allowed per job, and the number of free
    /// inventory slots required before a purchase may start.
    /// </summary>
    const int maxBuyCount = 5;
    public GMData.JOB job;
    /// <summary>
    /// Shared by every slot instance; because entries are added in Awake and removed in OnDestroy,
    /// only live slots stay in it.
    /// </summary>
    public static List<GMLegendItemSlot> LegendListSlot = new List<GMLegendItemSlot>();

    /// <summary>
    /// Each get builds a new six-entry array, so callers may change the result without touching
    /// later calls. The first five entries have count 1 and the last has count 1000, and that last
    /// ID is the same in all four job arrays.
    /// </summary>
    public static Popup.TakeItemData[] WorkerData
    {
        get
        {
            List<Popup.TakeItemData> list = new List<Popup.TakeItemData>();
            Popup.TakeItemData data = new Popup.TakeItemData();
            data.ID = 30047; data.Cnt = 1; list.Add(data);
            data = new Popup.TakeItemData();
            data.ID = 40039; data.Cnt = 1; list.Add(data);
            data = new Popup.TakeItemData();
            data.ID = 45039; data.Cnt = 1; list.Add(data);
            data = new Popup.TakeItemData();
            data.ID = 50027; data.Cnt = 1; list.Add(data);
            data = new Popup.TakeItemData();
            data.ID = 50327; data.Cnt = 1; list.Add(data);
            data = new Popup.TakeItemData();
            data.ID = 26002; data.Cnt = 1000; list.Add(data);
            return list.ToArray();
        }
    }

    public static Popup.TakeItemData[] WarriorData
    {
        get
        {
            List<Popup.TakeItemData> list = new List<Popup.TakeItemData>();
            Popup.TakeItemData data = new Popup.TakeItemData();
            data.ID = 31047; data.Cnt = 1; list.Add(data);
            data = new Popup.TakeItemData();
            data.ID = 41039; data.Cnt = 1; list.Add(data);
            data = new Popup.TakeItemData();
            data.ID = 46039; data.Cnt = 1; list.Add(data);
            data = new Popup.TakeItemData();
            data.ID = 51027; data.Cnt = 1; list.Add(data);
            data = new Popup.TakeItemData();
            data.ID = 51327; data.Cnt = 1; list.Add(data);
            data = new Popup.TakeItemData();
            data.ID = 26002; data.Cnt = 1000; list.Add(data);
            return list.ToArray();
        }
    }

    public static Popup.TakeItemData[] ChefData
    {
        get
        {
            List<Popup.TakeItemData> list = new List<Popup.TakeItemData>();
            Popup.TakeItemData data = new Popup.TakeItemData();
            data.ID = 32047; data.Cnt = 1; list.Add(data);
            data = new Popup.TakeItemData();
            data.ID = 42039; data.Cnt = 1; list.Add(data);
            data = new Popup.TakeItemData();
            data.ID = 47039; data.Cnt = 1; list.Add(data);
            data = new Popup.TakeItemData();
            data.ID = 52027; data.Cnt = 1; list.Add(data);
            data = new Popup.TakeItemData();
            data.ID = 52327; data.Cnt = 1; list.Add(data);
            data = new Popup.TakeItemData();
            data.ID = 26002; data.Cnt = 1000; list.Add(data);
            return list.ToArray();
        }
    }

    public static Popup.TakeItemData[] ThiefData
    {
        get
        {
            List<Popup.TakeItemData> list = new List<Popup.TakeItemData>();
            Popup.TakeItemData data = new Popup.TakeItemData();
            data.ID = 33047; data.Cnt = 1; list.Add(data);
            data = new Popup.TakeItemData();
            data.ID = 43039; data.Cnt = 1; list.Add(data);
            data = new Popup.TakeItemData();
            data.ID = 48039; data.Cnt = 1; list.Add(data);
            data = new Popup.TakeItemData();
            data.ID = 53027; data.Cnt = 1; list.Add(data);
            data = new Popup.TakeItemData();
            data.ID = 53327; data.Cnt = 1; list.Add(data);
            data = new Popup.TakeItemData();
            data.ID = 26002; data.Cnt = 1000; list.Add(data);
            return list.ToArray();
        }
    }

    public LocalChange buyCnt;
    public UILabel obj_price_text_;

    public string sku_;

    /// <summary>
    /// Reads the count from the job's matching shop tier, worker to tier 1 through thief to tier 4;
    /// any other job gives 0, which always passes the cap check in Clk_Slot.
    /// </summary>
    int BuyCount
    {
        get
        {
            switch(job)
            {
                case JOB.WORKER:
                    return Player.shop.Legend2Tier1.BuyCount;
                case JOB.WARRIOR:
                    return Player.shop.Legend2Tier2.BuyCount;
                case JOB.CHEF:
                    return Player.shop.Legend2Tier3.BuyCount;
                case JOB.THIEF:
                    return Player.shop.Legend2Tier4.BuyCount;
            }
            return 0;
        }
    }

    void Awake()
    {
        GMLegendItemSlot.LegendListSlot.Add(this);
        // sku_ must be set before Awake, since it keys the price lookup; the label is written only
        // here, so a price that changes later is not shown.
        obj_price_text_.text = Belbevio.XsollaConnector.Instance.vc_packages_[sku_].price_.ToString() + " 元";
    }

    void OnDestroy()
    {
        GMLegendItemSlot.LegendListSlot.Remove(this);
    }

    void OnEnable()
    {
        // Refreshing on each enable keeps the shown count current whenever the shop panel is
        // reopened.
        Refresh();
    }

    public void Refresh()
    {
        this.buyCnt.Mix(this.BuyCount.ToString());
    }

    /// <summary>
    /// Each tier method starts the store purchase for one fixed product ID; in this class they are
    /// used only as OKFunc values set in Clk_Slot.
    /// </summary>
    void BuyLegend2Tier1() => Allerio.HRUnityIAP.OnBuyProductID("com.meldeto.dwarflikegold.lg_package_1");

    void BuyLegend2Tier2() => Allerio.HRUnityIAP.OnBuyProductID("com.meldeto.dwarflikegold.lg_package_2");

    void BuyLegend2Tier3() => Allerio.HRUnityIAP.OnBuyProductID("com.meldeto.dwarflikegold.lg_package_3");

    void BuyLegend2Tier4() => Allerio.HRUnityIAP.OnBuyProductID("com.meldeto.dwarflikegold.lg_package_4");

    public void Clk_Slot()
    {
        // Once the job's count reaches five, a click does nothing and shows no message.
        if (this.BuyCount < maxBuyCount)
        {
            // Example: with 4 empty inventory slots the purchase is refused and the full-inventory
            // text is shown; with 5 or more it goes ahead. A job outside the four cases opens
            // nothing.
            if (Player.Inven.ItemEmptySlotCount >= maxBuyCount)
            {
                switch (this.job)
                {
                    case JOB.WORKER:
                        {
                            // OKFunc is static, so the most recent click decides which tier the
                            // popup's OK action buys.
                            GMShopLegendInfoPopup.OKFunc = BuyLegend2Tier1;
                            Popup.Manager.Open(Popup.POPUP_TYPE.LEGEND_POPUP_1);
                            break;
                        }
                    case JOB.WARRIOR:
                        {
                            GMShopLegendInfoPopup.OKFunc = BuyLegend2Tier2;
                            Popup.Manager.Open(Popup.POPUP_TYPE.LEGEND_POPUP_2);
                            break;
                        }
                    case JOB.CHEF:
                        {
                            GMShopLegendInfoPopup.OKFunc = BuyLegend2Tier3;
                            Popup.Manager.Open(Popup.POPUP_TYPE.LEGEND_POPUP_3);
                            break;
                        }
                    case JOB.THIEF:
                        {
                            GMShopLegendInfoPopup.OKFunc = BuyLegend2Tier4;
                            Popup.Manager.Open(Popup.POPUP_TYPE.LEGEND_POPUP_4);
                            break;
                        }
                }
            }
            else
            {
                Popup.Manager.Open<string>(Popup.POPUP_TYPE.TextOk, GMLocal.Localize.Text("UI_TEXT_NOMORE_INVENTORY"));
            }
        }
    }
}
