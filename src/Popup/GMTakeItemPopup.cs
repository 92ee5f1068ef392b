/*
 * Shows the items just received in a fixed grid of slots and closes itself after a countdown.
 * Callers set the static takeItemArray, and optionally completeFunc, before opening. Open merges
 * duplicate IDs, fills one prefab slot per grid child, pauses the party's work and sizes the
 * background by the visible count. Close undoes the pause, runs completeFunc once and clears it;
 * Clk_Close also runs a pending GMServerPushItem save callback.
 */
using GMData;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Popup
{
    public class GMTakeItemPopup : GMPopupBase
    {
        public static System.Action completeFunc = null;
        public UIPanel bg_panel;
        public static TakeItemData[] takeItemArray;
        public Transform invenSlotPrefab;     //인벤토리 슬롯 프리팹
        public UISprite bgSPrite;
        public UIGrid grid;
        public UIPanel itemPanel;
        public LocalChange autoClose;

        private List<TakeItemData> sortSlotList = new List<TakeItemData>();
        /// <summary>
        /// One instantiated slot per grid child, built in Awake and index-matched to those
        /// children.
        /// </summary>
        private List<GMInvenSlot> itemSlotList = new List<GMInvenSlot>();

        /// <summary>
        /// Counts active grid children, which equals the number of items shown after Open.
        /// </summary>
        private int itemCount
        {
            get
            {
                int cnt = 0;
                for (int i = 0; i < grid.transform.childCount; i++)
                {
                    if (grid.transform.GetChild(i).gameObject.activeSelf)
                    {
                        cnt++;
                    }
                }
                return cnt;
            }
        }
        void Awake()
        {
            itemSlotList.Clear();
            Transform container = grid.transform;
            for (int i = 0; i < container.childCount; i++)
            {
                Transform tf = container.GetChild(i);
                GMInvenSlot slot = MyUtil.UnityResources.Instantiate<GMInvenSlot>(invenSlotPrefab, tf);
                itemSlotList.Add(slot);
            }
        }

        private void SetBgSprite()
        {
            // Four or fewer items use width 450 and five or more use 700; height stays 300 up to
            // five items and grows to 490 at six, so 5 items give 700 × 300.
            bgSPrite.width = (itemCount < 5) ? 450 : 700;
            bgSPrite.height = (itemCount < 6) ? 300 : 490;
            grid.Reposition();
        }

        public override void Close()
        {
            // Reverses Open: clears the scene's action flag and restarts the dwarves' work.
            GMSceneManager.SceneMgr.isAction = false;
            GMData.Player.party.DwarfWorkPlay();
            
            if(completeFunc != null)
            {
                completeFunc();
            }
            completeFunc = null;

            gameObject.SetActive(false);
        }

        void SortItem()
        {
            sortSlotList.Clear();
            if (takeItemArray != null)
            {
                for (int i = 0; i < takeItemArray.Length; ++i)
                {
                    // Merges by ID into new objects, so takeItemArray is not modified: [A×2, B×1,
                    // A×3] becomes [A×5, B×1], in first-seen order.
                    TakeItemData temp = sortSlotList.Find(x => x.ID == takeItemArray[i].ID);
                    if (temp != null)
                    {
                        temp.Cnt += takeItemArray[i].Cnt;
                    }
                    else
                    {
                        temp = new TakeItemData();
                        temp.ID = takeItemArray[i].ID;
                        temp.Cnt = takeItemArray[i].Cnt;
                        sortSlotList.Add(temp);
                    }
                }
            }
        }

        public override void Open()
        {
            GMSceneManager.SceneMgr.isAction = true;
            gameObject.SetActive(true);
            // The background panel is drawn one above this popup's panel in both depth and sorting
            // order.
            bg_panel.depth = _panel.depth + 1;
            bg_panel.sortingOrder = _panel.sortingOrder + 1;
            Transform container = grid.transform;

            for (int i = 0; i < container.childCount; i++)
            {
                Transform tf = container.GetChild(i);
                tf.gameObject.SetActive(false);
            }

            SortItem();

            // Items beyond the number of slots are not shown.
            for (int i = 0; i < sortSlotList.Count; ++i)
            {
                if (i < itemSlotList.Count)
                {
                    itemSlotList[i].Init(itemPanel.depth, itemPanel.sortingOrder);
                    itemSlotList[i].UIImageSlotID(sortSlotList[i].ID, sortSlotList[i].Cnt);
                    container.GetChild(i).gameObject.SetActive(true);
                }
                else
                {
                    break;
                }
            }
            // Party work stays stopped while the popup is up; Close restarts it.
            GMData.Player.party.DwarfForceStop(true);
            GMData.Player.party.SetWork(false);

            grid.Reposition();
            SetBgSprite();

            // 자동으로 닫기
            StartCoroutine(AutoClose(15));
        }

        /// <summary>
        /// Recursive countdown: each step shows sec, waits one second and starts the next step, so
        /// a start of 15 shows 15 down to 0 and closes about 16 seconds after Open.
        /// </summary>
        IEnumerator AutoClose(int sec)
        {
            autoClose.Mix(new string[] { sec.ToString() });
            yield return new WaitForSeconds(1f);
            if (sec > 0)
            {
                StartCoroutine(AutoClose(sec - 1));
            }
            else
            {
                Clk_Close();
            }
        }

        public override void SetData<T>(T t)
        {
        }

        public void Clk_Close()
        {
            Manager.Close();
            if (GMServerPushItem.TimeItemSaveFunc != null)
            {
                GMServerPushItem.TimeItemSaveFunc();
                GMServerPushItem.TimeItemSaveFunc = null;
            }
        }
    }
}
