/*
 * One reward cell of the sculpt panel. SetIcon first fills the count labels, item icon and tier
 * frame from the table row. It then switches between the cleared look (grey, 60% alpha, complete
 * marker shown) and the uncleared look (white, opaque, marker hidden). A null row leaves every
 * widget as it was.
 */
using GMData;
using MyUtil.GMConst;
using UnityEngine;

public class GMMinimapBot_SculptSlot : MonoBehaviour
{


    public UISprite bgSprite;
    public UISprite tierLine;
    public LocalChange sculptCntLabel;
    public UILabel countLabel;
    public UISprite itemIconSprite;
    public LocalChange completeObj;

    public void SetIcon(tagScuiptData DB, bool isClear)
    {
        SetCommon(DB);

        if (isClear)
        {
            SetClear(DB);
        }
        else
        {
            SetNoClear(DB);
        }
    }

    void SetCommon(tagScuiptData DB)
    {
        if (DB != null)
        {
            sculptCntLabel.Mix(DB.scuiptCnt.ToString());
            // n0 adds group separators, so 12000 shows 12,000.
            countLabel.text = DB.itemCnt.ToString("n0");
            countLabel.gameObject.SetActive(true);
            // IDs 26001 and 26002 use fixed sprite names and tiers 0 and 2. Other IDs look up the
            // item and use its sprite and Tier minus one; if no item is found, the previous
            // sprites stay.
            if (DB.id == 26001)
            {
                itemIconSprite.spriteName = "coin";
                bgSprite.spriteName = MyUtil.GMConst.GMConstData.GetTierBGSpriteName_M(0);
                tierLine.spriteName = MyUtil.GMConst.GMConstData.GetTierLineSpriteName(0);
            }
            else if (DB.id == 26002)
            {
                itemIconSprite.spriteName = "dragon";
                bgSprite.spriteName = MyUtil.GMConst.GMConstData.GetTierBGSpriteName_M(2);
                tierLine.spriteName = MyUtil.GMConst.GMConstData.GetTierLineSpriteName(2);
            }
            else
            {
                GMData.ItemData newItemData = GMDBData.instance._itemLoader.FindItem(DB.id);
                if (newItemData != null)
                {
                    itemIconSprite.spriteName = newItemData.spriteName;
                    bgSprite.spriteName = MyUtil.GMConst.GMConstData.GetTierBGSpriteName_M(newItemData.Tier - 1);
                    tierLine.spriteName = MyUtil.GMConst.GMConstData.GetTierLineSpriteName(newItemData.Tier - 1);
                }

            }

        }
    }

    void SetClear(tagScuiptData DB)
    {
        if (DB != null)
        {
            completeObj.gameObject.SetActive(true);
            bgSprite.color = Color.gray;
            bgSprite.alpha = 0.6f;
        }
    }

    void SetNoClear(tagScuiptData DB)
    {
        if (DB != null)
        {
            completeObj.gameObject.SetActive(false);
            bgSprite.color = Color.white;
            bgSprite.alpha = 1.0f;
        }
    }
}
