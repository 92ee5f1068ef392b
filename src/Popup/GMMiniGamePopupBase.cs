/*
 * Shared base for the minigame popups. Open pauses the party's dwarves, marks the scene busy,
 * clears the reward list and slots, and fills the title through two virtual hooks. AddItem records
 * each reward for display and credits it to the player at once. Close saves, then either lists the
 * rewards in the take-item popup or resumes dwarf work directly. The grade and item table live in
 * the static popupData, which every minigame popup shares.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Popup
{
    public class GMMiniGamePopupBase : GMPopupBase
    {
        public static MinigamePopupData popupData = new MinigamePopupData();

        public UI2DSprite bgMap;

        public Transform slotPrefab;

        public LocalChange _titleLabel;
        public UI2DSprite _titleSprite;

        public UILabel _countDownLabel;

        public UIGrid _itemGrid;


        protected List<GMInvenSlot> _itemList = new List<GMInvenSlot>();
        protected List<TakeItemData> takeitemList = new List<TakeItemData>();

        /// <summary>
        /// Puts one slot instance under each child of the item grid, so the grid's child count caps
        /// how many rewards can be drawn.
        /// </summary>
        void Awake()
        {
            Transform slotParent = _itemGrid.transform;

            _itemList.Clear();
            for (int i = 0; i < slotParent.childCount; i++)
            {
                GMInvenSlot tampItemSlot = MyUtil.UnityResources.Instantiate<GMInvenSlot>(slotPrefab, slotParent.GetChild(i));
                _itemList.Add(tampItemSlot);
                tampItemSlot.Init(_panel.depth, _panel.sortingOrder);
            }
        }
        public override void Close()
        {
            base.gameObject.SetActive(false);
            // Clears the action flag set in Open and saves before the take popup marks the scene busy
            // again (a busy scene is not saved).
            GMSceneManager.SceneMgr.isAction= false;
            GMSvData.UserSaveData.Save();
            // Gives DwarfWorkPlay to the take-item popup as its completion function; with nothing
            // taken it is called here directly.
            if (takeitemList.Count > 0)
            {
                GMTakeItemPopup.takeItemArray = takeitemList.ToArray();
                GMTakeItemPopup.completeFunc = GMData.Player.party.DwarfWorkPlay;
                Manager.Open(POPUP_TYPE.ITEM_TAKE);
            }
            else
            {
                GMData.Player.party.DwarfWorkPlay();
            }
        }

        protected virtual void SetTItleName(string ID)
        {
            _titleLabel.SetID(ID, LocalChange.LocalTarget.UI);
        }
        protected virtual void SetTileSprite()
        {

        }



        public override void Open()
        {
            base.gameObject.SetActive(true);

            bgMap.sprite2D = GMMapMaker.Instance.makeBackGround.BattleSprite;

            takeitemList.Clear();

            GMSceneManager.SceneMgr.isAction = true;
            for (int i = 0; i < _itemList.Count; i++)
            {
                _itemList[i].Empty();
            }
            

            GMData.Player.party.DwarfForceStop(true);
            GMData.Player.party.SetWork(false);

            // Finds the child by name, so renaming it in the prefab makes Find return null and
            // this line throw.
            transform.Find("lock Sprite").gameObject.SetActive(false);
            _countDownLabel.gameObject.SetActive(true);

            // Subclasses ignore the empty ID and build the title key from the grade.
            SetTItleName(string.Empty);
            SetTileSprite();
            
        }



        /// <summary>
        /// The reward is recorded and drawn before crediting. 26001 goes to COIN and 26002 to
        /// DRAGON; other IDs are credited by item type. A material adds CNT, but equipment adds one
        /// item whatever CNT is. Unknown IDs, other types and IDs of zero or below are recorded
        /// only.
        /// </summary>
        public void AddItem(int ID, int CNT)
        {
            TakeItemData tampTakeItem = new TakeItemData();
            tampTakeItem.ID = ID;
            tampTakeItem.Cnt = CNT;

            takeitemList.Add(tampTakeItem);
            RefreshTakeItem();

            if (ID > 0)
            {
                if (ID == 26001)
                {
                    GMData.Player.COIN.Take(CNT);
                }
                else if (ID == 26002)
                {
                    GMData.Player.DRAGON.Take(CNT);
                }
                else
                {
                    GMData.ItemData tampItemData = GMDBData.instance._itemLoader.FindItem(ID);

                    if (tampItemData != null)
                    {
                        if (tampItemData.type == GMData.TYPE.Material)
                        {
                            GMData.Player.Inven.AddMaterial(ID, CNT);
                        }
                        else if (tampItemData.type == GMData.TYPE.Equip)
                        {
                            GMData.Player.Inven.AddItem(ID);
                        }
                    }
                }



             
            }
        }

        /// <summary>
        /// Entries beyond the slot count are not drawn here but still reach the take popup through
        /// Close.
        /// </summary>
        protected void RefreshTakeItem()
        {
            for (int i = 0; i < takeitemList.Count; i++)
            {
                if (i < _itemList.Count)
                {
                    _itemList[i].UIImageSlotID(takeitemList[i].ID, takeitemList[i].Cnt);
                }
            }
        }


        public override void SetData<T>(T t)
        {

            List<MinigameReturnData> itemIDList = popupData.GetItemList();

            itemIDList = popupData.GetItemList();

            // Credits every rolled entry with an amount from min to max inclusive, not doubled, so
            // min 2 and max 4 give 2, 3 or 4.
            for (int i = 0; i < itemIDList.Count; i++)
            {

                AddItem(itemIDList[i].itemID, Random.Range(itemIDList[i].min, itemIDList[i].max + 1));
            }
            
        }
    }
}
