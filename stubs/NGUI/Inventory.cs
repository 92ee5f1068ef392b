// Stand-in for the item classes of NGUI's example inventory (InvBaseItem, InvDatabase, InvGameItem,
// InvEquipment), as src/EquipItems.cs uses them: databases on live objects hold base items; an
// item ID is (databaseID << 16) | the item's id16; equipment keeps one item per slot.
using System.Collections.Generic;
using UnityEngine;

public class InvBaseItem
{
    public enum Slot { None, Weapon, Shield, Body, Shoulder, Bracers, Boots, Trinket }

    public int id16;
    public Slot slot = Slot.None;
    public int minItemLevel = 1;
    public int maxItemLevel = 50;
}

public class InvDatabase : MonoBehaviour
{
    static readonly List<InvDatabase> mList = new List<InvDatabase>();

    public int databaseID = 0;
    public List<InvBaseItem> items = new List<InvBaseItem>();

    void OnEnable() { mList.Add(this); }
    void OnDisable() { mList.Remove(this); }

    /// <summary>The base item with this full ID in an enabled database, or null.</summary>
    public static InvBaseItem FindByID(int id32)
    {
        int dbID = id32 >> 16, id16 = id32 & 0xFFFF;
        foreach (InvDatabase db in mList)
            if (db.databaseID == dbID)
                foreach (InvBaseItem item in db.items)
                    if (item.id16 == id16) return item;
        return null;
    }
}

public class InvGameItem
{
    public enum Quality { Broken, Cursed, Damaged, Worn, Sturdy, Polished, Improved, Crafted, Superior, Enchanted, Epic, Legendary }

    InvBaseItem mBaseItem;
    public Quality quality = Quality.Sturdy;
    public int itemLevel = 1;

    public InvGameItem(int id, InvBaseItem bi) { mBaseItem = bi; }

    public InvBaseItem baseItem { get { return mBaseItem; } }
}

public class InvEquipment : MonoBehaviour
{
    InvGameItem[] mItems;

    /// <summary>Puts the item into its base item's slot; returns what the slot held before, or the item itself if it has no slot.</summary>
    public InvGameItem Equip(InvGameItem item)
    {
        if (item == null || item.baseItem == null || item.baseItem.slot == InvBaseItem.Slot.None) return item;
        if (mItems == null) mItems = new InvGameItem[(int)InvBaseItem.Slot.Trinket];
        int i = (int)item.baseItem.slot - 1;
        InvGameItem prev = mItems[i];
        mItems[i] = item;
        return prev;
    }
}
