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
        var s = SceneMgr.UiScene.GetSmithyUI;
        SceneMgr.UiScene.Clk_Smithy();
        Player.Inven.AddMaterial(21101, 1);
        s.EquipSlot(0, Player.Inven.GetMaterial.First(i => i.ID == 21101), 1);
        sw.WriteLine("slot count " + s.makeSlot[0].GetSmithyEquipCount() + " id " + s.makeSlot[0].GetItemMakeSlotID());
        s.Clk_MakeItem();
        Play.Run(1);
        sw.WriteLine("top " + Play.Top() + " msg " + Play.Message() + " stack " + Popup.Manager.PopupList.Count);
        sw.WriteLine("expected " + GMLocal.Localize.Text("UI_MAKE_NOT_COST"));
        Player.recipe.AddItem(25001);
        s.Clk_Recipe_N();
        Play.Act("GMRecipeBasePopup.Clk_Type Ingot");
        sw.WriteLine("top " + Play.Top());
        File.WriteAllText("/tmp/h3/screen.txt", Play.Screen());
        } finally { Console.SetOut(old); Console.SetError(olde); File.WriteAllText("/tmp/h3/log.txt", sw.ToString()); }
    }
}
