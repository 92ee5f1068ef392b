/*
 * A nine-slot crafting screen: players drop inventory items into the make slots, or fill them from
 * a chosen recipe, and then pay coins to craft a result. Items come in through EquipSlot, either
 * directly or through a count popup for material stacks, and each change reprices the slots
 * through GetMakeCost. Clk_MakeItem runs a chain of checks, takes the coins, consumes the slot
 * contents and hands the slot IDs to the recipe loader. The loader answers through CompleteMake,
 * which grants the result, updates quests and clears the slots. The shared state is makeCnt, data,
 * selectedJob and the static isAuto. The slots are created lazily by the first EmptySlot call, so
 * makeSlot holds no instances before Init or EmptySlot has run.
 */
using UnityEngine;

using System.Collections.Generic;


public class GMSmithy : GMUIBase
{

    public Transform slotPrefab = null;
    public Transform slotParent = null;

    public UILabel recipeLabelSpecial;
    public UILabel recipeLabelLegend;

    /// <summary>
    /// Guards SlotInit so that the slot instances are created only once for this component.
    /// </summary>
    private bool isSlotLoaded = false;
    
    public UISprite autoFillButton = null;

    [HideInInspector]
    public GMInvenSlot[] makeSlot = new GMInvenSlot[9];
    /// <summary>
    /// The Vector2 converts implicitly, so z is 0. Every slot created in SlotInit is given this
    /// local size.
    /// </summary>
    private Vector3 slotSize = new Vector2(90, 90);

    /// <summary>
    /// The quantity to craft. SetRecipeData sets it, EquipSlot raises it and Clk_MakeItem
    /// recomputes it. CompleteMake reads it as the amount granted, and EmptySlot resets it to 0.
    /// </summary>
    private int makeCnt = 0;
    /// <summary>
    /// Static flag, set by SetRecipeData and SmithyAutoFill. While it is set, Clk_MakeItem first
    /// requires every filled slot to hold exactly makeCnt. It is cleared by Init, the clear button
    /// and every CompleteMake.
    /// </summary>
    public static bool isAuto = false;
    /// <summary>
    /// The chosen recipe. When it is null, GetMakeCost prices by slot contents and Clk_AutoFill
    /// does nothing. EmptySlot nulls it, so SmithyAutoFill keeps a copy across that call.
    /// </summary>
    private Popup.GMRecipeItemPopupData data = null;

    /// <summary>
    /// These three popup data objects are reused: their fields are overwritten before each Open
    /// call.
    /// </summary>
    private Popup.RecipeBasePopupData recipePopupData = new Popup.RecipeBasePopupData();
    private Popup.GMCountPopupData countPopupData = new Popup.GMCountPopupData();
    private Popup.GMMakeSuccessPopupData makePopupData = new Popup.GMMakeSuccessPopupData();
    /// <summary>
    /// Passed to the recipe loader and to SetRestAutoFill. It is reset to NONE after each completed
    /// make.
    /// </summary>
    private GMData.JOB selectedJob = GMData.JOB.NONE;

    public UILabel costLabel = null;

    private void Awake()
    {
        recipeLabelSpecial.color = MyUtil.GMConst.GMConstData.GradeLabelColor(GMData.GRADE.SPECIAL);
        recipeLabelLegend.color = MyUtil.GMConst.GMConstData.GradeLabelColor(GMData.GRADE.LEGEND);

    }

    /// <summary>
    /// Stores the recipe and the count and enables the auto-fill button. It does not fill any slot;
    /// Clk_AutoFill does that later from this data.
    /// </summary>
    public void SetRecipeData(int cnt, Popup.GMRecipeItemPopupData popupData)
    {
        this.makeCnt = cnt;
        this.data = popupData;
        autoFillButton.spriteName = "UI_BTN_5";
        // 활성화
        autoFillButton.GetComponent<BoxCollider>().enabled = true;
        
        isAuto = true;
}

    public void SetJob(GMData.JOB job)
    {
        this.selectedJob = job;
    }

    /// <summary>
    /// Leaves auto mode and empties the slots, creating them on the first call. It then opens the
    /// inventory panel filtered to smithy materials, which Exit closes again.
    /// </summary>
    public override void Init()
    {
        isAuto = false;

        EmptySlot();
        GMSceneManager.SceneMgr.UiScene.GetInventoryUI.Open();
        GMSceneManager.SceneMgr.UiScene.GetInventoryUI.SetInventory(GMInventory.INVENTORY_TYPE.SMITHY_MATERIAL, GMData.ITEM_PART.NONE);

    }

    public void CostRefresh(int cost)
    {
        // The "n0" format adds group separators and no decimals, for example 12345 becomes
        // "12,345" in an en-US culture.
        costLabel.text = cost.ToString("n0");
    }

    public void Clk_Recipe_N()
    {

        recipePopupData.grade = GMData.GRADE.NORMAL;
        Popup.Manager.Open<Popup.RecipeBasePopupData>(Popup.POPUP_TYPE.RECIPE_BASE, recipePopupData);
        // Opening the normal recipe popup advances the tutorial only when the saved tutorial ID is
        // 9.
        if (GMTutorialManager.IsTutorialPlay && GMTutorialManager.TutoriaSaveID == 9)
        {
            GMTutorialManager.OnPlaySceneTutorial();
        }

    }

    public void Clk_Recipe_S()
    {
        recipePopupData.grade = GMData.GRADE.SPECIAL;
        Popup.Manager.Open<Popup.RecipeBasePopupData>(Popup.POPUP_TYPE.RECIPE_BASE, recipePopupData);
    }

    public void Clk_Recipe_L()
    {
        recipePopupData.grade = GMData.GRADE.LEGEND;
        Popup.Manager.Open<Popup.RecipeBasePopupData>(Popup.POPUP_TYPE.RECIPE_BASE, recipePopupData);
    }

    public void Clk_ClearEmptySlot()
    {
        isAuto = false;
        EmptySlot();
    }

    /// <summary>
    /// The checks run in a fixed order and the first one that fails shows its message and stops.
    /// Only when all of them pass are coins spent and items consumed.
    /// </summary>
    public void Clk_MakeItem()
    {
        if(isAuto)
        {
            for (int i = 0; i < makeSlot.Length; i++)
            {
                if (makeSlot[i].GetItemMakeSlotID() > 0)
                {
                    // A filled slot whose count reads 0 is treated as 1. For example, with makeCnt
                    // 1 it passes, and with makeCnt 3 it blocks the make.
                    var temp = Mathf.Max(1, makeSlot[i].GetSmithyEquipCount());
                    if(temp != makeCnt)
                    {
                        Popup.Manager.Open<string>(Popup.POPUP_TYPE.TextOk, GMLocal.Localize.Text("UI_POPUP_RECIPE_CNT"));
                        return;
                    }
                    
                }
            }

        }

        if(!MakeErrorChecked_Equip())
        {
            Popup.Manager.Open<string>(Popup.POPUP_TYPE.TextOk, GMLocal.Localize.Text("UI_MAKE_FILL_MAT"));
        }
        // Make 시 갯수가 같은지 체크
        else if (!MakeErrorChecked_Count())
        {
            Popup.Manager.Open<string>(Popup.POPUP_TYPE.TextOk, GMLocal.Localize.Text("UI_TEXT_WRONG_COUNT"));
        }
        else if (!MakeErrorChecked_Price())
        {
            Popup.Manager.Open<string>(Popup.POPUP_TYPE.TextOk, GMLocal.Localize.Text("UI_MAKE_NOT_COST"));
        }
        else if(!MakeErrorChecked_GEM())
        {
            Popup.Manager.Open<string>(Popup.POPUP_TYPE.TextOk, GMLocal.Localize.Text("UI_TEXT_WRONG_GEM"));
        }
        else if(!MakeErrorChecked_InvenSlot())
        {
            Popup.Manager.Open<string>(Popup.POPUP_TYPE.TextOk, GMLocal.Localize.Text("UI_TEXT_NOMORE_INVENTORY"));
        }
        else
        {
            // 비용 삭감
            int cost = GetMakeCost(makeSlot, data);
            // The cost is taken while the slots still hold their contents, because the loop below
            // consumes them.
            GMData.Player.COIN.Use(cost);
            makeCnt = 0;
            for (int i = 0; i < makeSlot.Length; i++)
            {
                // makeCnt becomes the largest slot count, for example 3 for counts 3, 3 and 0.
                // CompleteMake grants that many of the result.
                makeCnt = Mathf.Max(makeCnt, makeSlot[i].GetSmithyEquipCount());
                makeSlot[i].UseItem();
            }

            // This loading popup stays open until CompleteMake closes it with Popup.Manager.Close.
            Popup.Manager.Open(Popup.POPUP_TYPE.MakeLoading);
            GMDBData.instance._recipeLoader.MakeItem(this, selectedJob, MakeItemMaxTier(), MakeItemMaxID(), CompleteMake);
            if (GMTutorialManager.IsTutorialPlay && GMData.Player.isTutorialOpen)
            {
                GMTutorialManager.OnPlaySceneTutorial();
            }
        }
    }

    int MakeItemMaxTier()
    {
        int maxTier = 0;
        for (int i = 0; i < makeSlot.Length; i++)
        {
            if (makeSlot[i].GetItemMakeSlotID() > 0)
            {
                var itemDB = GMDBData.instance._itemLoader.FindItem(makeSlot[i].GetItemMakeSlotID());
                if (itemDB != null)
                {
                    maxTier = Mathf.Max(maxTier, itemDB.Tier);
                }
            }
        }

        return maxTier;
    }

    int[] MakeItemMaxID()
    {
        int[] ids = new int[makeSlot.Length];
        for (int i = 0; i < makeSlot.Length; i++)
        {
            ids[i] = makeSlot[i].GetItemMakeSlotID();
        }

        return ids;
    }

    private void CompleteMake(GMData.ItemData db, int exp)
    {
        // makeCnt is copied first because EmptySlot, two lines below, resets it to 0.
        int count = makeCnt;
        Popup.Manager.Close();
        selectedJob = GMData.JOB.NONE;
        EmptySlot();


        if (db != null)
        {
            // Only the three listed grades trigger a call here; any other grade skips it.
            switch(db.grade)
            {
                case GMData.GRADE.NORMAL:
                    DukeManager.Instance.SmithyNormal();
                    break;
                case GMData.GRADE.SPECIAL:
                    DukeManager.Instance.SmithySpecial();
                    break;
                case GMData.GRADE.LEGEND:
                    DukeManager.Instance.SmithyLegend();
                    break;
            }
        }

        if (db != null)
        {
            // 인벤토리에 아이템 정보 추가
            if (db.type == GMData.TYPE.Material)
            {
                GMData.Player.Inven.AddMaterial(db.itemID, count);
            }
            else
            {
                GMData.Player.Inven.AddItem(db.itemID);
            }

            // A count of 0 is shown as 1, and the experience scales with the count: exp 20 with
            // count 3 shows 60.
            makePopupData.cnt = Mathf.Max(1, count);
            makePopupData.itemDB = db;
            makePopupData.exp = exp * Mathf.Max(1, count);
            Popup.Manager.Open<Popup.GMMakeSuccessPopupData>(Popup.POPUP_TYPE.MakeSuccess, makePopupData);
            
            // 도전과제 관련
            if (db.type == GMData.TYPE.Equip)
            {
                GMData.Player.Playdata.achivement.Play<GMData.ItemData>(GMAchivementLoader.AchivementType.CRAFT, db);
            }

            // The daily quest advances by 1 per make, whatever the crafted quantity.
            GMData.Player.dailyQuestInfo.QuestPlay(GMData.DailyQuestData.TYPE.MAKE, 0, string.Empty, 1, GMData.JOB.NONE);

            if (!GMData.Player.smithyClearInfo.isAllClear)
            {
                GMData.Player.smithyClearInfo.QuestPlay(db.itemID, count);
            }

        }
        else
        {
            Popup.Manager.Open<string>(Popup.POPUP_TYPE.TextOk, "UI_MAKE_FAIL");
        }
        GMInventory.RefreshInventory();


        // Auto mode ends after every make, whether it succeeded or failed.
        isAuto = false;
        
    }

    /// <summary>
    /// Passes when the counts across all slots add up to more than zero.
    /// </summary>
    bool MakeErrorChecked_Equip()
    {
        int cnt = 0;
        for (int i = 0; i < makeSlot.Length; i++)
        {
            cnt += makeSlot[i].GetSmithyEquipCount();
        }

        return cnt > 0;
    }

    /// <summary>
    /// equipCnt starts at -1, meaning no count has been seen yet. The first nonzero count becomes
    /// the reference, and empty slots are skipped. For example, counts 2, 0, 2 pass, 2 and 3 fail,
    /// and all zeros fail.
    /// </summary>
    bool MakeErrorChecked_Count()
    {
        int equipCnt = -1;

        for (int i = 0; i < makeSlot.Length; i++)
        {
            int count = makeSlot[i].GetSmithyEquipCount();
            if (count > 0)
            {
                if (equipCnt < 0)
                {
                    equipCnt = makeSlot[i].GetSmithyEquipCount();
                }
                else
                {
                    if (equipCnt != makeSlot[i].GetSmithyEquipCount())
                    {   // 아이템마다 착용된 재료 숫자가 다름!!
                        return false;
                    }
                }
            }
        }


        return equipCnt > 0;
    }

    bool MakeErrorChecked_Price()
    {
        // Uses the same GetMakeCost value that is shown in costLabel and spent in Clk_MakeItem.
        return GMData.Player.COIN.Count >= GetMakeCost(makeSlot, data);
    }

    bool MakeErrorChecked_InvenSlot()
    {
        // Requires a free slot in both the item inventory and the material inventory, whatever
        // type the result will be.
        return GMData.Player.Inven.ItemEmptySlotCount > 0
            && GMData.Player.Inven.MaterialEmptySlotCount > 0;
    }

    /// <summary>
    /// All gems placed in the slots must share one job, and non-gem items are ignored. For example,
    /// gems of jobs A, A pass, while gems of jobs A, B fail. A gem whose job is NONE does not
    /// become the reference, so the next gem sets it.
    /// </summary>
    bool MakeErrorChecked_GEM()
    {
        // 하나만 올려짐은 체크 하지 않음
        GMData.JOB job = GMData.JOB.NONE;

        for (int i = 0; i < makeSlot.Length; i++)
        {
            int id = makeSlot[i].GetItemMakeSlotID();
            if (id > 0)
            {
                var itemDB = GMDBData.instance._itemLoader.FindItem(id);
                if (itemDB.part == GMData.ITEM_PART.GEM)
                {
                    if (job == GMData.JOB.NONE)
                    {
                        job = itemDB.job;
                        continue;
                    }
                    if (job != itemDB.job)
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Instantiates one slot under each child of slotParent, because EquipSlot(GameObject, Item)
    /// finds a slot by matching its parent to the drop surface.
    /// </summary>
    void SlotInit()
    {
        if (!isSlotLoaded)
        {
            for (int i = 0; i < slotParent.childCount; i++)
            {
                Transform tr = slotParent.GetChild(i);

                if (tr != null)
                {
                    GMInvenSlot slot = MyUtil.UnityResources.Instantiate<GMInvenSlot>(slotPrefab, tr);
                    if (slot != null)
                    {
                        slot.Init(2, 0);
                        slot.SetSlotLocalSize(slotSize);
                        makeSlot[i] = slot;
                    }
                }
            }
        }
        isSlotLoaded = true;
    }

    /// <summary>
    /// Resets the recipe, the auto-fill button, the cost and makeCnt, and empties every slot. The
    /// inventory refresh lets the displayed counts drop the amounts that were held in the slots.
    /// isAuto is left unchanged.
    /// </summary>
    public void EmptySlot()
    {
        data = null;
        autoFillButton.spriteName = "UI_BTN_7";
        // 비활성화
        autoFillButton.GetComponent<BoxCollider>().enabled = false;

        CostRefresh(0);
        SlotInit();
        for (int i = 0; i < makeSlot.Length; i++)
        {
            makeSlot[i].Empty();

        }
        makeCnt = 0;

        GMInventory.RefreshInventory();
    }

    public override void Exit()
    {
        GMSceneManager.SceneMgr.UiScene.GetInventoryUI.Clk_Close();
    }

    /// <summary>
    /// Static. With a recipe, every filled slot must hold the Mix ID at the same index; empty slots
    /// are ignored. On a match, the cost is the largest count times the recipe Price, for example
    /// counts 3 and 3 with Price 100 give 300. Otherwise the cost is the largest count times that
    /// slot's make price: 2×50 and 1×150 give 150. The result is a maximum, not a sum.
    /// </summary>
    public static int GetMakeCost(GMInvenSlot[] makeSlot, Popup.GMRecipeItemPopupData recipeData)
    {
        int cost = 0;
        if(recipeData != null)
        {
            bool isRecipe = true;
            // 일치하지 않음을 판별
            for (int i = 0; i < makeSlot.Length; i++)
            {
                int slotID = makeSlot[i].GetItemMakeSlotID();
                // Mix is read by slot index, so it needs at least makeSlot.Length entries.
                if (recipeData.recipeData.Mix[i] != slotID)
                {
                    if (slotID > 0)
                    {
                        isRecipe = false;
                        break;
                    }
                }
            }

            for (int i =0;i<makeSlot.Length;i++)
            {
                if(isRecipe)
                {
                    cost = Mathf.Max(cost, makeSlot[i].GetSmithyEquipCount() * recipeData.recipeData.Price);
                }
                else
                {
                    cost = Mathf.Max(cost, makeSlot[i].GetSmithyEquipCount() * makeSlot[i].GetItemMakePrice());
                }
            }
        }
        else
        {
            for (int i = 0; i < makeSlot.Length; i++)
            {
                cost = Mathf.Max(cost, makeSlot[i].GetSmithyEquipCount() * makeSlot[i].GetItemMakePrice());
            }
        }

        return cost;
    }

    /// <summary>
    /// 아이템을 슬롯에 장착
    /// </summary>
    /// <param name="slotIdx"> 장착위치 </param>
    /// <param name="item"> 아이템 </param>
    public void EquipSlot(int slotIdx, GMData.Item item, int count)
    {
        makeCnt = Mathf.Max(makeCnt, count);
        makeSlot[slotIdx].Empty();
        makeSlot[slotIdx].SetSmithyMakeSlot(slotIdx + 1, item, count);
        CostRefresh(GetMakeCost(makeSlot, data));

        GMInventory.RefreshInventory();
    }

    /// <summary>
    /// A drop onto a surface that holds no make slot is ignored. A material stack of more than one
    /// opens a count popup, and CountPopupNext finishes the equip with the chosen count. Everything
    /// else is placed with count 1.
    /// </summary>
    public void EquipSlot(GameObject surface, GMData.Item item)
    {
        int idx = 0;
        bool found = false;
        for (int i = 0; i < makeSlot.Length; i++)
        {
            if (makeSlot[i].transform.parent.gameObject == surface)
            {
                found = true;
                idx = i;
                break;
            }
        }

        if (found)
        {
            if (item.TYPE == GMData.TYPE.Material && item.COUNT > 1)
            {
                countPopupData.item = item;
                // The single shared countPopupData holds the slot and the item until the popup
                // calls back.
                countPopupData.nextFunc = CountPopupNext;
                countPopupData.slotIdx = idx;
                Popup.Manager.Open<Popup.GMCountPopupData>(Popup.POPUP_TYPE.COUNT_POPUP, countPopupData);
            }
            else
            {
                EquipSlot(idx, item, 1);
            }
        }
    }

    private void CountPopupNext(int count)
    {
        EquipSlot(countPopupData.slotIdx, countPopupData.item, count);
    }

    public void Clk_AutoFill()
    {
        // Runs only after SetRecipeData has supplied both a count and a recipe.
        if(makeCnt > 0 && data != null)
        {
            SmithyAutoFill(makeCnt);

        }

        if (GMTutorialManager.IsTutorialPlay && GMData.Player.isTutorialOpen)
        {
            GMTutorialManager.OnPlaySceneTutorial();
        }

    }

    private GMData.Item[] GetSortItem(int id, GMData.Item[] items)
    {
        // retList is a field reused on each call. ToArray returns a new array, so callers do not
        // share the list.
        retList.Clear();

        for (int i = 0; i < items.Length; i++)
        {
            if (id == items[i].ID)
            {
                retList.Add(items[i]);
            }
        }

        return retList.ToArray();
    }


    /// <summary>
    /// Picks the inventory list by the table type of the item: Card, Material or Equip. It returns
    /// null for an unknown ID or any other type.
    /// </summary>
    private GMData.Item[] GetItem(int id)
    {
        var itemDB = GMDBData.instance._itemLoader.FindItem(id);
        if (itemDB != null)
        {
            switch (itemDB.type)
            {
                case GMData.TYPE.Card:
                    return GetSortItem(id, GMData.Player.Inven.GetCard);
                case GMData.TYPE.Material:
                    return GetSortItem(id, GMData.Player.Inven.GetMaterial);
                case GMData.TYPE.Equip:
                    return GetSortItem(id, GMData.Player.Inven.GetEquipment);
            }
        }

        return null;
    }

    List<GMData.Item> retList = new List<GMData.Item>();

    /// <summary>
    /// For each nonzero Mix entry, it first shows the required-item hint, then takes stacks of that
    /// ID from the last to the first. The usable amount of a stack is its COUNT minus what the
    /// slots already hold. For example, needing 5 with usable amounts 2 and then 4: it places 2,
    /// and then 3 from the second stack. If the first stack is reached with the total still short,
    /// the hint is kept and a shortage is flagged.
    /// </summary>
    private void SmithyAutoFill(int makeCount)
    {
        isAuto = true;

        // EmptySlot nulls data and resets makeCnt, so both values are restored after it runs.
        var backup = data;
        EmptySlot();

        makeCnt = makeCount;
        
        data = backup;

        // Without recipe data the slots stay cleared and the cost stays 0.
        if (data.recipeData == null)
        {
            return;
        }

        bool shortage = false;
        for (int i = 0; i < data.recipeData.Mix.Length; i++)
        {
            if (data.recipeData.Mix[i] != 0)
            {
                int id = data.recipeData.Mix[i];

                SetEquiRest(i, data.recipeData.Mix[i], makeCnt);

                var tmpList = GetItem(id);

                if (tmpList == null || tmpList.Length == 0)
                {   // 재료가 없음.
                    SetEquiRest(i, data.recipeData.Mix[i], makeCnt);
                    shortage = true;
                }
                else
                {
                    int count = makeCnt;
                    int makeC = 0;

                    for (int j = tmpList.Length - 1; j >= 0; j--)
                    {
                        int c = tmpList[j].COUNT - GetSlotCount(tmpList[j]);
                        if (c > 0)
                        {
                            if (c + makeC < count)
                            {
                                makeC += c;
                                if (j == 0)
                                {   // 재료가 부족한데 여기까지 옴
                                    SetEquiRest(i, data.recipeData.Mix[i], makeCnt);
                                    shortage = true;
                                }
                                else
                                {
                                    makeSlot[i].SetSmithyMakeSlot(i + 1, tmpList[j], c);
                                }
                            }
                            else
                            {
                                makeSlot[i].SetSmithyMakeSlot(i + 1, tmpList[j], count - makeC);

                                break;
                            }
                        }
                    }

                }
            }
        }

        // Shows Price × makeCnt, for example 100 × 3 = 300, even when a shortage left some slots
        // unfilled.
        CostRefresh(data.recipeData.Price * makeCnt);
        GMInventory.RefreshInventory();

        if(shortage)
        {
            Popup.Manager.Open<string>(Popup.POPUP_TYPE.TextOk, GMLocal.Localize.Text("UI_MAKE_NOT_MAT"));
        }
    }

    public void SetEquiRest(int slotIndex, int itemID, int cnt)
    {
        // The selected job is passed along so the hint slot can use it.
        makeSlot[slotIndex].SetRestAutoFill(slotIndex, itemID, cnt, selectedJob);
    }

    /// <summary>
    /// Static. It sums the amount of this item held in the make slots of the scene's smithy UI, not
    /// in this instance. GMSlotMaterial uses it to show the free part of a stack.
    /// </summary>
    public static int GetSlotCount(GMData.Item item)
    {
        int count = 0;
        for (int i = 0; i < GMSceneManager.SceneMgr.UiScene.GetSmithyUI.makeSlot.Length; i++)
        {
            count += GMSceneManager.SceneMgr.UiScene.GetSmithyUI.makeSlot[i].GetSmithyEquipCount(item);
        }

        return count;
    }

    public override bool IsNewIcon()
    {
        return false;
    }

    public override void RefreshUI()
    {
    }

    private void OnDisable()
    {
        // Disabling the screen drops the placed items and the recipe through EmptySlot.
        EmptySlot();
    }
}
