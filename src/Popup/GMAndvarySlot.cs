/*
 * Defines a popup that pauses scene action and party work while open and closes itself after a
 * countdown, and a slot that shows an item and a random price.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Popup
{
    public class GMAndvaryUI : GMPopupBase
    {
        public GMAndvarySlot[] slotList;
        public LocalChange autoClose;
        public override void Close()
        {
            this.gameObject.SetActive(false);
            // Close undoes Open: it clears isAction and lets the party work again.
            GMSceneManager.SceneMgr.isAction = false;
            GMData.Player.party.SetWork(true);
        }

        public override void Open()
        {
            this.gameObject.SetActive(true);
            GMSceneManager.SceneMgr.isAction = true;
            GMData.Player.party.SetWork(false);
            StartCoroutine(AutoClose(15));
        }

        /// <summary>
        /// Each step shows the number, waits one second and starts the next step. Starting from 15,
        /// it shows 16 values from 15 to 0, so the popup closes about 16 seconds after opening.
        /// </summary>
        IEnumerator AutoClose(int sec)
        {
            autoClose.Mix(new string[] { sec.ToString() });
            yield return new WaitForSeconds(1);
            if (0 < sec)
            {
                StartCoroutine(AutoClose(sec-1));
            }
            else
            {
                Clk_Close();
            }
        }

        public void Clk_Close()
        {
            Popup.Manager.Close();
        }

        public override void SetData<T>(T t)
        {
        }
    }
}


public class GMAndvarySlot : MonoBehaviour
{
    public Transform invenSlotPrefab;
    public Transform slotParent;
    public UILabel titleName;
    public UILabel moneyLabel;
    public UISprite moneyIcon;

    GMInvenSlot slot;
    GMInvenSlot invenSlot
    {
        get
        {
            if (slot == null)
            {
                // The slot is instantiated on first access and reused after that.
                slot = MyUtil.UnityResources.Instantiate<GMInvenSlot>(invenSlotPrefab, slotParent);
            }
            return slot;
        }
    }

    public void Init()
    {
        int itemID = 0;
        int itemCount = 0;
        invenSlot.UIImageSlotID(itemID, itemCount);

        // Random.Range with int bounds excludes the upper bound, so the price runs from 100 to
        // 99998.
        SetMoney(UnityEngine.Random.Range(100, 99999));
    }

    private void SetMoney(int count)
    {
        moneyLabel.text = count.ToString("n0");
        float labelX = moneyLabel.localSize.x * 0.5f;
        float iconX = moneyIcon.localSize.x * 0.5f;
        Vector3 pos = moneyLabel.cachedTransform.localPosition;
        // Places the label's centre half its width plus half the icon width from the origin; a 120
        // wide label and a 40 wide icon put it at x 80.
        pos.x = labelX + iconX;
        moneyLabel.cachedTransform.localPosition = pos;
    }

    // 구매
    public void Clk_Buy()
    {

    }

}
