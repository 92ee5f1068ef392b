/*
 * Detail popup for an equippable inventory item, filled through the base class's SetPopup hook
 * once the item and its DB record are known. SetPopup hides every option row, fills the attribute,
 * job and main stats, sends each option stat to the next mining or battle row, and greys out set
 * bonuses the selected character has not reached. It then chooses which buttons to show from the
 * current scene UI. Clk_Epuip and Clk_Sell act on the selected character, the inventory and coins,
 * then refresh the inventory. ButtonData pairs a button sprite with its localized label.
 */
using GMData;
using MyUtil;
using System;
using UnityEngine;
using MyUtil.GMConst;

namespace Popup
{
    public class GMInvenItemPopup : GMItemInfoPopupBase
    { 
        //보유옵션
        public LocalChange itemAttribute;
        public UISprite AttributeSprite;
        public UILabel attributePercent;
        public UISprite jobSprite;
        public UILabel PowerValueLabel;
        public UILabel AttackValueLabel;
        public LocalChange otherLocal;
        public UILabel otherValueLabel;

        //일반 옵션창
        public LocalChange[] mineOptionLabel = new LocalChange[3];
        public UILabel[] mineOptionValueLabel = new UILabel[3];

        // 전투 옵션창
        public LocalChange[] battleOptionLabel = new LocalChange[3];
        public UILabel[] battleOptionValueLabel = new UILabel[3];

        // 세트 옵션창
        public LocalChange[] SetOptionLabel = new LocalChange[3];
        public UILabel[] SetValueLabel = new UILabel[3];

        //가격
        public UISprite SaleSprite;
        public UILabel SaleLabel;
        [SerializeField]
        private ButtonData saleButton;
        [SerializeField]
        private ButtonData rightButton;
        [SerializeField]
        private ButtonData leftButton;

        public LocalChange[] SetCountLabel = new LocalChange[3];

        /// <summary>
        /// Shows one option row: looks up the stat's localized name and formats the value with
        /// MakeUnitString.
        /// </summary>
        public void SetOption(LocalChange option, UILabel valueLabel, GMData.StateType type,float val, string unit)
        {
            option.gameObject.SetActive(true);
            valueLabel.gameObject.SetActive(true);
            option.SetID(GMConstData.GetOptionLocalID(type), LocalChange.LocalTarget.UI);
            valueLabel.text = MakeUnitString(unit, val);
        }

        /// <summary>
        /// Only "%" is appended, after the value is multiplied by 100; any other unit is dropped.
        /// With F1, 0.125 and "%" give "12.5%", and 3.04 with "" gives "3.0".
        /// </summary>
        public static string MakeUnitString(string unit ,float value, string strType = "F1")
        {
            if (unit.Equals("%")) return (value * 100.0f).ToString(strType) + unit;

            return value.ToString(strType);
        }

        /// <summary>
        /// Loops by mineOptionLabel's length over all seven row arrays, so each of them must be at
        /// least that long.
        /// </summary>
        private void CloseOptionUI()
        {
            for (int i = 0; i < mineOptionLabel.Length; i++)
            {
                mineOptionLabel[i].gameObject.SetActive(false);
                mineOptionValueLabel[i].gameObject.SetActive(false);
                battleOptionLabel[i].gameObject.SetActive(false);
                battleOptionValueLabel[i].gameObject.SetActive(false);
                SetOptionLabel[i].gameObject.SetActive(false);
                SetValueLabel[i].gameObject.SetActive(false);
                SetCountLabel[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < gradeEffect.Length; i++)
            {
                gradeEffect[i].SetActive(false);
            }
        }

        /// <summary>
        /// Runs from base SetData only after item and itemDB have both been found.
        /// </summary>
        protected override void SetPopup()
        {
            // 옵션UI 초기화
            CloseOptionUI();

            // 속성
            itemAttribute.SetID(GMConstData.AttributeLocalID(itemDB.attribute), LocalChange.LocalTarget.UI);
            itemAttribute.label.color = GMConstData.AttributeLabelColor(itemDB.attribute);
            AttributeSprite.spriteName = GMConstData.AttributeIconName(itemDB.attribute);
            // The attribute percentage always shows 0%.
            attributePercent.text = "0" + "%";

            // 직종
            jobSprite.spriteName = GMConstData.GetJobSpriteName(itemDB.job);

            // Weapons show power and attack in their own labels; other parts hide those and show
            // their first main stat in the general row.
            if (itemDB.part == GMData.ITEM_PART.Weapon)
            {
                //주요옵션(공격력, 힘)
                AttackValueLabel.cachedTransform.parent.GetComponent<UILabel>().enabled = true;
                PowerValueLabel.cachedTransform.parent.GetComponent<UILabel>().enabled = true;
                otherLocal.gameObject.SetActive(false);
                // Only POWER and ATTACK main stats are written here; any other main stat types are
                // skipped.
                for (int i = 0; i < itemDB.MainState.Count; i++)
                {
                    switch (itemDB.MainState[i].Type)
                    {
                        case StateType.POWER:
                            PowerValueLabel.text = itemDB.MainState[i].Value.ToString();
                            break;
                        case StateType.ATTACK:
                            AttackValueLabel.text = itemDB.MainState[i].Value.ToString();
                            break;
                    }
                }
            }
            else
            {
                AttackValueLabel.cachedTransform.parent.GetComponent<UILabel>().enabled = false;
                PowerValueLabel.cachedTransform.parent.GetComponent<UILabel>().enabled = false;
                PowerValueLabel.text = string.Empty;
                AttackValueLabel.text = string.Empty;
                otherLocal.gameObject.SetActive(true);
                // Needs at least one main stat, and only MainState[0] is shown.
                otherLocal.SetID(GMConstData.GetOptionLocalID(itemDB.MainState[0].Type), LocalChange.LocalTarget.UI);
                otherValueLabel.text = itemDB.MainState[0].Value.ToString();
            }

            // 옵션
            // Type에 따라 UI 지정
            int mineCnt = 0;
            // mineCnt and battleCnt point to the next row to fill in each group.
            int battleCnt = 0;
            for (int i = 0; i < itemDB.OptionState.Count; i++)
            {
                LocalChange opt = null;
                UILabel optVal = null;

                switch (itemDB.OptionState[i].Type)
                {
                    // 0815 각타입 게임로직에 맞는 형태로 변경
                    case StateType.POWER:
                    case StateType.STAMINA:
                    case StateType.MINE_SPEED:
                    case StateType.TIRED_TIME:
                    case StateType.LUCK:
                    case StateType.COIN:
                    case StateType.RAW_DROP:
                    case StateType.GEM_DROP:
                    case StateType.MINERAL:
                        // 힘 체력 채굴 속도 소모 체력 행운
                        // 회피, 멀티 코인, 원석 드롭률, 보석 드롭률, 채굴량 증가
                        opt = mineOptionLabel[mineCnt];
                        optVal = mineOptionValueLabel[mineCnt];
                        // Stays at the last row: four mining options go to rows 0, 1, 2 and 2, so
                        // the fourth overwrites the third.
                        mineCnt = Mathf.Min(mineCnt + 1, mineOptionLabel.Length - 1);
                        break;
                    case StateType.ATTACK:
                    case StateType.HP:
                    case StateType.DEF:
                    case StateType.CRI:
                    case StateType.DODGE:
                        // 공격 , 체력 , 방감 , 치명 , 방어
                        opt = battleOptionLabel[battleCnt];
                        optVal = battleOptionValueLabel[battleCnt];
                        battleCnt = Mathf.Min(battleCnt + 1, battleOptionLabel.Length - 1);
                        break;
                }

                // Every option type must fall into one of the two case groups; otherwise opt stays
                // null when SetOption uses it.
                SetOption(opt, optVal, itemDB.OptionState[i].Type, itemDB.OptionState[i].Value, itemDB.OptionState[i].unit);
            }

            // 세트 옵션
            SetItemData[] sets = GMDBData.instance._setItemLoader.Find(itemDB.SetID);
            if(sets != null)
            {
                for (int i = 0; i < sets.Length; i++)
                {
                    // 세트옵션을 추가
                    SetOption(SetOptionLabel[i], SetValueLabel[i], sets[i].stateData.Type, sets[i].stateData.Value, sets[i].unit);
                    // 세트옵션 개수 추가
                    int equipCount = GMInventoryCharacterInfo.SelectedCharacter != null ? GMInventoryCharacterInfo.SelectedCharacter.SetItemCount(itemDB.SetID) : 0;
                    // Mix puts the required piece count into the localized text.
                    SetCountLabel[i].Mix(new string[] { sets[i].Cnt.ToString() });
                    SetCountLabel[i].gameObject.SetActive(true);
                    // Example: a bonus with Cnt 3 turns white only when equipCount is 3 or more.
                    if (equipCount >= sets[i].Cnt)
                    {
                        SetOptionLabel[i].label.color = Color.white;
                        SetValueLabel[i].color = Color.white;
                        SetCountLabel[i].label.color = Color.white;
                    }
                    else
                    {
                        SetOptionLabel[i].label.color = Color.gray;
                        SetValueLabel[i].color = Color.gray;
                        SetCountLabel[i].label.color = Color.gray;
                    }
                }
            }

            // 가격
            SaleLabel.text = itemDB.price.ToString("n0");

            // 씬마다 버튼설정
            if (GMSceneManager.SceneMgr.UiScene._currentUI == GMSceneManager.SceneMgr.UiScene.GetSmithyUI)
            {
                // The buttons are set only in the smithy and inventory UIs; in any other scene
                // they are left as they were.
                SetButton_Smithy();
            }
            // 인벤토리
            else if (GMSceneManager.SceneMgr.UiScene._currentUI == GMSceneManager.SceneMgr.UiScene.GetInventoryUI)
            {
                SetButton_Inventory();
            }
        }

        /// <summary>
        /// The right button equips or unequips, and EquipTarget 0 means not equipped. With no
        /// character selected, the equip button gets the grey sprite but keeps its collider, and
        /// Clk_Epuip checks for a character itself.
        /// </summary>
        private void SetButton_Inventory()
        {
            saleButton.Close();
            if (item.EquipTarget != 0)
            {
                rightButton.Open("UI_ITEM_UNEQUIP", "UI_BTN_8");
            }
            else
            {
                if (GMInventoryCharacterInfo.SelectedCharacter != null)
                {
                    rightButton.Open("UI_ITEM_EQUIP", "UI_BTN_6");
                }
                else
                {
                    rightButton.Open("UI_ITEM_EQUIP", "UI_BTN_7");
                }
            }

            // Locked or equipped items can't be sold: the sell button's collider is switched off
            // and its text changes to match.
            if (item.LOCK || item.EquipTarget != 0)
            {
                leftButton.btnSprite.GetComponent<BoxCollider>().enabled = false;
                leftButton.Open("UI_ITEM_SALE_DONT", "UI_BTN_7");
            }
            else
            {
                leftButton.btnSprite.GetComponent<BoxCollider>().enabled = true;
                leftButton.Open("UI_ITEM_SALE", "UI_BTN_5");
            }
        }

        /// <summary>
        /// Shows only the sale button here. Lock and equip state change its sprite and text, and
        /// Clk_Sell checks the same conditions again before selling.
        /// </summary>
        private void SetButton_Smithy()
        {
            rightButton.Close();
            leftButton.Close();
            if (item.LOCK || item.EquipTarget != 0)
            {
                saleButton.Open("UI_ITEM_SALE_DONT", "UI_BTN_7");
            }
            else
            {
                saleButton.Open("UI_ITEM_SALE", "UI_BTN_5");
            }
        }

        /// <summary>
        /// Acts only when a character is selected. It switches the equipped state, and a job
        /// mismatch opens a message popup instead of equipping.
        /// </summary>
        public void Clk_Epuip()
        {
            if (GMInventoryCharacterInfo.SelectedCharacter != null && item != null)
            {
                if (item.EquipTarget != 0)
                {
                    GMInventoryCharacterInfo.SelectedCharacter.UnEquip(item);
                }
                else
                {
                    if (GMInventoryCharacterInfo.SelectedCharacter.job != itemDB.job)
                    {
                        // 직종 다르다고 말하기
                        Manager.Open<string>(POPUP_TYPE.TextOk, GMLocal.Localize.Text("UI_ITEM_JOB_DIFFERENT"));
                    }
                    else
                    {
                        // 장착가능
                        GMInventoryCharacterInfo.SelectedCharacter.Equip(item, itemDB);
                    }
                }
                // Refreshes after either branch, so the inventory view and the equip or unequip
                // label match the new state.
                GMInventory.RefreshInventory();
                SetButton_Inventory();
            }
        }

        /// <summary>
        /// Sells one unit: itemDB.price is passed to Player.COIN.Take and the item is deleted. An
        /// equipped item gets a refusal popup that carries the ID string.
        /// </summary>
        public void Clk_Sell()
        {
            if (item != null && itemDB != null && !item.LOCK)
            {
                if (item.EquipTarget == 0)
                {
                    // 판매
                    GMData.Player.COIN.Take(itemDB.price);
                    GMData.Player.Inven.DeleteItem(item);
                    // Closes the popup before the inventory view is refreshed.
                    Clk_Close();
                    GMInventory.RefreshInventory();
                }
                else
                {
                    // 팔지마셈
                    Manager.Open<string>(POPUP_TYPE.TextOk, "UI_TEXT_SELL_FAIL_EQUIP");
                }
            }
        }

        /// <summary>
        /// Serializable, so each button's sprite and label can be assigned in the Inspector; Open
        /// and Close show or hide both together.
        /// </summary>
        [Serializable]
        private class ButtonData
        {
            public UISprite btnSprite;          
            public LocalChange btnLbel;

            public void Close()
            {
                MyObject.SetGameObjectEnable(btnSprite.gameObject, false);
                MyObject.SetGameObjectEnable(btnLbel.gameObject, false);
            }

            public void Open(string textlocalID, string btnSpriteName)
            {
                MyObject.SetGameObjectEnable(btnSprite.gameObject, true);
                MyObject.SetGameObjectEnable(btnLbel.gameObject, true);
                btnLbel.SetID(textlocalID, LocalChange.LocalTarget.UI);
                btnSprite.spriteName = btnSpriteName;
            }
        }
    }
}
