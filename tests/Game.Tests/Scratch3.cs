using System;
using System.IO;
using System.Linq;
using Xunit;
using GMSceneManager;
using GMData;
using UnityEngine;
public class Scratch3
{
    [Fact]
    public void Explore()
    {
        var sw = new StringWriter(); var old = Console.Out; var olde = Console.Error; Console.SetOut(sw); Console.SetError(sw);
        try {
        Play.Boot();
        Play.Veteran(10001);
        Player.GetCharacter(10001).LEVEL = 5;
        Player.Inven.AddItem(12077);
        SceneMgr.UiScene.Clk_Inventory();
        SceneMgr.UiScene.GetInventoryUI.characterInfoUI.Clk_Tab_Skill();
        var d0 = Play.Find<GMDragInvenItem>();
        var inv = SceneMgr.UiScene.GetInventoryUI;
        var items = EngineHost.AllObjects.Select(g => g.GetComponent<GMDragInvenItem>()).Where(x => x != null && x.gameObject.activeInHierarchy).ToList();
        sw.WriteLine("drag n " + items.Count + " first slot item " + (items[0].GetComponentInChildren<GMInvenSlot>()?.linkItem?.ID) + " type " + inv.INVEN_TYPE);
        var skillObj = EngineHost.AllObjects.First(g => g.GetComponent<GMInventorySkillInfo>() != null);
        sw.WriteLine("skill pos " + skillObj.transform.position + " vp " + SceneMgr.UiScene._cam.WorldToViewportPoint(skillObj.transform.position) + " name " + skillObj.name + " active " + skillObj.activeInHierarchy);
        sw.WriteLine(GameHost.Act("GMDragInvenItem.StartDragging @ 0"));
        sw.WriteLine(GameHost.Act("GMDragInvenItem.StopDragging skill"));
        var skill = SceneMgr.UiScene.GetInventoryUI.characterInfoUI.inventoryCharacter.skill;
        sw.WriteLine("card target " + Player.Inven.GetCard.Single().EquipTarget);
        } finally { Console.SetOut(old); Console.SetError(olde); File.WriteAllText("/tmp/h3/log.txt", sw.ToString()); }
    }
}
