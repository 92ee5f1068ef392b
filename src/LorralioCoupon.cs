/*
 * Redeems a coupon code the player types and grants the items it returns. OnUseCoupon upper-cases
 * the code and sends it, with the device identifier, down one of two coroutines chosen by the
 * code's prefix. Each coroutine waits for its web request and reads the JSON reply. It then either
 * grants items and opens the item-take popup, or opens a text popup. Both grant paths fill
 * GMTakeItemPopup.takeItemArray before opening ITEM_TAKE so the popup can list the rewards, and a
 * request that reports an error opens no popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

using Boomlagoon.JSON;

public class LorralioCoupon : MonoBehaviour
{
    const string COUPON_API_KEY = "YOUR_COUPON_API_KEY";

    private List<Popup.TakeItemData> itemList = new List<Popup.TakeItemData>();

    public void OnUseCoupon(string couponKey)
    {
        // Upper-casing happens before routing, so the prefix test also matches codes typed in
        // lowercase.
        useCoupon(couponKey.ToUpper(), SystemInfo.deviceUniqueIdentifier);
    }

    private void useCoupon(string coupon, string gameId)
    {
        if(isServerCoupon(coupon))
        {
            StartCoroutine(useCouponCoroutine_allerio(coupon, gameId));
        }
        else
        {
            StartCoroutine(useCouponCoroutine(coupon, gameId));
        }
    }

    private bool isServerCoupon(string coupon)
    {
        char[] list = coupon.ToCharArray();
        // Length must exceed 3, so a code of exactly "AND" takes the other path.
        if(list.Length > 3)
        {
            return (list[0].Equals('A') && list[1].Equals('N') && list[2].Equals('D'));
        }

        return false;
    }

    private IEnumerator useCouponCoroutine_allerio (string coupon, string gameId)
    {
        string apiResult = "https://coupon-server.example/goldmine/hcoupon.php?coupon_id=" + WWW.EscapeURL(coupon);

        WWW w = new WWW(apiResult);
        // Yielding the WWW already waits for completion, so the loop below normally exits at once.
        yield return w;
        while (!w.isDone)
        {
            yield return null;
        }

        // An error or an empty body ends the coroutine without any popup.
        if (string.IsNullOrEmpty(w.error) && !string.IsNullOrEmpty(w.text))
        {
            JSONObject result = JSONObject.Parse(w.text);
            if (result != null)
            {
                // The parsed number is cast to int before the switch.
                int ret = (int)result.GetNumber("ret");

                //result.ret = 1   또는   result.ret = -2
                //result.item = "100001#1@100002#2"  <- 아이템 코드와 개수가 '@' 로 연결됨.
                switch (ret)
                {
                    case 1: // 아이템 지급
                        TakeItem(result.GetString("item"));
                        break;
                    case -2: // 만료된 쿠폰
                        Popup.Manager.Open(Popup.POPUP_TYPE.TextOk, "UI_TEXT_LATE_CUPON");
                        break;
                    default: // 잘못된 쿠폰
                        Popup.Manager.Open(Popup.POPUP_TYPE.TextOk, "UI_TEXT_WRONG_CUPON");
                        break;
                }
            }
        }
    }

    void TakeItem(GMData.QuizData quizData)
    {
        // Handles up to two rewards. A slot whose ITEMID is zero or negative is left out, and
        // nothing is granted or shown if both are.
        List<Popup.TakeItemData> _itemList = new List<Popup.TakeItemData>();
        if (quizData.ITEMID1 > 0)
        {
            Popup.TakeItemData tempItem = new Popup.TakeItemData();
            tempItem.ID = quizData.ITEMID1;
            tempItem.Cnt = quizData.CNT1;
            _itemList.Add(tempItem);
        }
        if (quizData.ITEMID2 > 0)
        {
            Popup.TakeItemData tempItem = new Popup.TakeItemData();
            tempItem.ID = quizData.ITEMID2;
            tempItem.Cnt = quizData.CNT2;
            _itemList.Add(tempItem);
        }

        if (_itemList.Count > 0)
        {
            Popup.GMTakeItemPopup.takeItemArray = _itemList.ToArray();
            for (int i = 0; i < _itemList.Count; ++i)
            {
                GMData.Player.TakeItem(_itemList[i].ID, _itemList[i].Cnt);
            }
            Popup.Manager.Open(Popup.POPUP_TYPE.ITEM_TAKE);
        }
    }

    void TakeItem(string itemText)
    {
        List<Popup.TakeItemData> _itemList = new List<Popup.TakeItemData>();

        // "100001#1@100002#2" splits into two groups, and each group splits on '#' into ID then
        // count, giving item 100001 x1 and item 100002 x2. Parts after the second are ignored.
        string[] itemGroup = itemText.Split('@');
        for (int h = 0; h < itemGroup.Length; ++h)
        {
            Popup.TakeItemData tempItem = new Popup.TakeItemData();
            string[] itemValues = itemGroup[h].Split('#');
            for (int i = 0; i < itemValues.Length; ++i)
            {
                switch (i)
                {
                    case 0: // item id
                        // int.Parse throws FormatException on non-numeric text; since granting
                        // happens after this loop, nothing is given in that case.
                        tempItem.ID = int.Parse(itemValues[i]);
                        break;
                    case 1: // item count
                        // Count is clamped to at least 1, so "100001#0" grants one item.
                        tempItem.Cnt = Mathf.Max(1, int.Parse(itemValues[i]));
                        break;
                }
            }

            // Entries whose ID parsed as 0 or less are dropped.
            if(tempItem.ID > 0) _itemList.Add(tempItem);
        }

        if (_itemList.Count > 0)
        {
            Popup.GMTakeItemPopup.takeItemArray = _itemList.ToArray();
            for (int i = 0; i < _itemList.Count; ++i)
            {
                GMData.Player.TakeItem(_itemList[i].ID, _itemList[i].Cnt);
            }
            Popup.Manager.Open(Popup.POPUP_TYPE.ITEM_TAKE);
        }
    }

    private IEnumerator useCouponCoroutine (string coupon, string gameId)
    {
        string apiResult = "https://coupons.example/api/UseCoupon.php?key=" + COUPON_API_KEY + "&coupon=" + WWW.EscapeURL(coupon) + "&id=" + WWW.EscapeURL(gameId);

        WWW w = new WWW(apiResult);
        yield return w;
        while (!w.isDone)
        {
            yield return null;
        }

        if (string.IsNullOrEmpty(w.error))
        {
            // JsonUtility fills fields by matching names, and missing keys keep their defaults, so
            // a reply without result leaves it at 0 and takes the else branch.
            LorralioResult resultObj = JsonUtility.FromJson<LorralioResult>(w.text);

            if (resultObj.result == 1)
            {
                // A result of 1 with no items array does nothing visible.
                if (resultObj.items != null)
                {
                    // itemList is a field reused across redemptions; clearing it keeps earlier
                    // rewards out of this popup.
                    itemList.Clear();

                    for (int i = 0; i < resultObj.items.Length; ++i)
                    {
                        Popup.TakeItemData item = new Popup.TakeItemData();
                        item.ID = resultObj.items[i].item_code;
                        item.Cnt = resultObj.items[i].item_count;
                        itemList.Add(item);
                        // Here each item is granted as it is read, before the popup array is set.
                        GMData.Player.TakeItem(item.ID, item.Cnt);
                    }

                    Popup.GMTakeItemPopup.takeItemArray = itemList.ToArray();
                    Popup.Manager.Open(Popup.POPUP_TYPE.ITEM_TAKE);
                }
            }
            else
            {
                // The server's error_msg is passed where the other path passes text keys.
                Popup.Manager.Open(Popup.POPUP_TYPE.TextOk, resultObj.error_msg);
            }
        }
    }
}

/// <summary>
/// Shape of the reply JsonUtility parses; field names must match the JSON keys.
/// </summary>
public class LorralioResult
{
    public string benefit = string.Empty;
    public int result;
    public LorralioResultItem[] items;
    public int error_code;
    public string error_msg = string.Empty;

    /// <summary>
    /// Concatenates the fields with no separators. Items are appended through Object.ToString,
    /// which LorralioResultItem does not override, so each appears as its type name.
    /// </summary>
    public string testString()
    {
        StringBuilder stringBuilder = new StringBuilder();

        stringBuilder.Append(result);
        stringBuilder.Append(benefit);
        if (items != null)
        {
            for (int i = 0; i < items.Length; ++i)
            {
                stringBuilder.Append(items[i]);
            }
        }
        stringBuilder.Append(error_code);
        stringBuilder.Append(error_msg);

        return stringBuilder.ToString();
    }
}

/// <summary>
/// Serializable lets JsonUtility fill LorralioResult.items from the JSON array.
/// </summary>
[System.SerializableAttribute()]
public class LorralioResultItem
{
    public int item_code;
    public int item_count;
}
