using System;
using System.IO;
using System.Linq;
using Xunit;
using GMSceneManager;
using GMData;
using UnityEngine;
public class Scratch2
{
    static string Try(string n, Action a) { try { a(); return n + " ok\n"; } catch (Exception e) { return n + " FAIL " + e.GetType().Name + " " + e.Message + "\n" + string.Join("\n", e.StackTrace.Split('\n').Take(4)) + "\n"; } }
    [Fact]
    public void Explore2()
    {
        var sw = new StringWriter(); var old = Console.Out; Console.SetOut(sw); Console.SetError(sw);
        string r = "";
        try {
        Play.Boot();
        GMTutorialManager.IsTutorialPlay = false; GMTutorialManager.TutoriaSaveID = 14;
        GMTutorialManager.AddParty(10101, 0); GMTutorialManager.AddParty(10001, 1);
        Play.Run(1);
        var ui = SceneMgr.UiScene;
        r += Try("chest", () => Popup.Manager.Open<GMData.ChestReatData[]>(Popup.POPUP_TYPE.ChestPopup, GMMapMaker.CurrentBlockData.chestRate));
        var cp = ui.FindPopup(Popup.POPUP_TYPE.ChestPopup) as Popup.GMChestOpenPopup;
        r += "chests " + cp.chest.Length + " rate " + GMMapMaker.CurrentBlockData.chestRate.Length + "\n";
        Player.KEY.Take(20);
        r += Try("open chest", () => cp.chest[0].Clk_Open());
        r += "popups " + string.Join(",", Popup.Manager.PopupList.Select(p => p._popupType)) + "\n";
        r += Try("close", () => { while (Popup.Manager.PopupList.Count > 0) Popup.Manager.Close(); });
        r += Try("minimap", () => ui.Clk_Minimap());
        var mm = ui.GetMinimapUI;
        r += "bottom " + mm.BottomUI.Length + " " + string.Join(",", mm.BottomUI.Select(b => b.GetType().Name + ":" + b.type)) + "\n";
        r += Try("right", () => mm.Clk_RIght());
        r += Try("left", () => mm.Clk_Left());
        r += Try("close", () => ui.Clk_CloseUI());
        r += Try("myinfo", () => ui.Clk_MyInfo());
        r += Try("close", () => ui.Clk_CloseUI());
        r += Try("inven", () => ui.Clk_Inventory());
        r += "inv slots " + ui.GetInventoryUI.itemListGridTRS.childCount + "\n";
        r += Try("close", () => ui.Clk_CloseUI());
        r += Try("sculpt", () => GMSculptMgr.OnOpen(null));
        Play.Run(5);
        r += Try("sculpt touch", () => { for (int i = 0; i < 50; i++) { ui.SculptTouch(); Play.Run(0.1f); } });
        r += "sculpt clear " + GMSvData.UserSaveData.UIData.sculptData.clearCnt + "\n";
        r += Play.Screen();
        } catch (Exception e) { r += e; }
        finally { Console.SetOut(old); File.WriteAllText("/tmp/h2x/log.txt", sw.ToString()); File.WriteAllText("/tmp/h2x/r.txt", r); }
    }
}
