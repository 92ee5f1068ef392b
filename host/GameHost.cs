// The host's part of Unity: boots the first scene, runs frames at a fixed step, plays the player's
// actions and prints the screen as text. Program.cs and the tests use it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using GMData;
using GMSceneManager;

public static class GameHost
{
    public const float Step = 1f / 30f;
    static readonly Assembly game = typeof(GMSceneBase).Assembly, stubs = typeof(GameObject).Assembly;

    /// <summary>Sets the data folder, registers the scenes and prefabs and loads the first scene.</summary>
    public static void Boot(string dataFolder)
    {
        EngineHost.Reset();
        EngineHost.SetDataPath(dataFolder);
        seen.Clear();
        Scenes.Register();
        // Unity loads the tables' asset with the first scene: the roster (Player) must exist before any scene registers.
        var tables = GMDBData.instance;
        SceneManager.LoadScene(Scenes.First);
        EngineHost.Frame(Step);
    }

    public static void RunSeconds(float seconds)
    {
        for (float t = 0; t < seconds && !EngineHost.QuitRequested; t += Step) { EngineHost.Frame(Step); Watch(); }
    }

    /// <summary>Log lines for what the game shows only by its state (its own Debug.Log is compiled out): each
    /// probe is printed when its value changes.</summary>
    static readonly Dictionary<string, Func<string>> probes = new Dictionary<string, Func<string>>
    {
        { "loading", () => GMLoadingUI._loadingUI != null ? GMLoadingUI._loadingUI.label.text : null },
        { "init", () => string.Join(" ", new GMSceneBase[] { SceneMgr.PlayScene, SceneMgr.UiScene, SceneMgr.BattleScene }
            .Where(sc => sc != null && (bool)initialized.GetValue(sc)).Select(sc => sc.name)) },
        { "tables", () => dbInstance.GetValue(null) == null ? null : typeof(GMDBData).GetFields().Count(f => f.GetValue(GMDBData.instance) != null) + " tables loaded" },
        { "save", () => string.Join(", ", Directory.GetFiles(Application.persistentDataPath).Select(Path.GetFileName).OrderBy(n => n)) },
        { "map", () => GMMapMaker.Instance == null ? null : "stage " + Player.Playdata.StageName + " (map " + Player.Playdata.MAP + "): "
            + GMMapMaker.Instance.PatternCount + " patterns" },
        { "tutorial", () => Player.isTutorialOpen && GMTutorialManager.TutorialIndex >= 0 ? Row(GMTutorialManager.TutorialIndex) : null },
        { "dwarves", () => string.Join(", ", Player.party.GetPartyList.Where(c => c != null && c.DWARF != null)
            .Select(c => c.ID + (c.DWARF.transform.parent == null ? " waiting" : " on " + c.DWARF.transform.parent.parent.name + " " + c.DWARF.transform.position)
            + (c.DWARF._animator.GetBool("SKILL") ? " playing its skill" : ""))) },
    };
    static string Row(int i)
    {
        var r = GMDBData.instance._tutorialLoader.tutorialList[i];
        return "row " + i + " " + r.type + " " + r.TargetID + " " + r.TEXT;
    }
    static readonly Dictionary<string, string> seen = new Dictionary<string, string>();
    static readonly FieldInfo initialized = typeof(GMSceneBase).GetField("_initialize", BindingFlags.NonPublic | BindingFlags.Instance);
    static readonly FieldInfo dbInstance = typeof(GMDBData).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);

    static void Watch()
    {
        foreach (var p in probes)
        {
            string v, old;
            try { v = p.Value() ?? ""; } catch (Exception) { v = ""; }
            if (string.IsNullOrEmpty(v.Trim()) || seen.TryGetValue(p.Key, out old) && old == v) continue;
            seen[p.Key] = v;
            Console.WriteLine("[" + p.Key + "] " + v);
        }
    }

    /// <summary>One player action: "Class.Method [arg] [@ path|N]" calls that public method on each active component
    /// of the class (on objects whose path contains path, or the Nth only; arg converted to the parameter's type, an object named by
    /// the end of its path for a GameObject/component); for a UILabel field it types arg into it; "wait S";
    /// "key Escape"; "screen".</summary>
    public static string Act(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#")) return "";
        int at = line.IndexOf(" @ ");
        string only = at < 0 ? null : line.Substring(at + 3).Trim();
        if (at >= 0) line = line.Substring(0, at).Trim();
        int sp = line.IndexOf(' ');
        string head = sp < 0 ? line : line.Substring(0, sp), arg = sp < 0 ? null : line.Substring(sp + 1).Trim();
        if (head == "wait") { RunSeconds(float.Parse(arg, CultureInfo.InvariantCulture)); return ""; }
        if (head == "screen") return Screen();
        if (head == "key") { EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg)); EngineHost.Frame(Step); return ""; }
        int dot = head.LastIndexOf('.');
        if (dot < 0) return "unknown action: " + line;
        string cls = head.Substring(0, dot), member = head.Substring(dot + 1);
        var type = game.GetTypes().Concat(stubs.GetTypes()).FirstOrDefault(t => t.FullName == cls || t.Name == cls);
        if (type == null) return "no class " + cls;
        int idx;
        var targets = Active().Where(c => type.IsInstanceOfType(c) && (!(c is Behaviour) || ((Behaviour)c).enabled)
            && (only == null || int.TryParse(only, out idx) || PathOf(c.transform).Contains(only))).ToArray();
        if (only != null && int.TryParse(only, out idx)) targets = targets.Skip(idx).Take(1).ToArray();
        if (targets.Length == 0) return "no active " + cls;
        var field = type.GetField(member);
        var method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .FirstOrDefault(m => m.Name == member && m.GetParameters().Length == (arg == null ? 0 : 1));
        if (method == null && (field == null || field.FieldType != typeof(UILabel))) return "no method " + head + (arg == null ? "()" : "(arg)");
        string off = "";
        foreach (var c in targets)
        {
            if (field != null && field.FieldType == typeof(UILabel)) { ((UILabel)field.GetValue(c)).text = arg; continue; }
            object[] args = arg == null ? null : new[] { Convert(arg, method.GetParameters()[0].ParameterType) };
            if (!Clickable(c, member, args)) { off = "button off: " + head; continue; }
            try { method.Invoke(c, args); }
            catch (TargetInvocationException e) { UnityEngine.Debug.LogException(e.InnerException); }
        }
        return off;
    }

    /// <summary>The button a handler listens to where it is neither the handler's own object nor its argument: the
    /// path from the handler's component (or from its object argument) by "Class.Method", each step a field, an array
    /// index or a child's name; "a&amp;b": both must be shown, "a|b": either button calls it.</summary>
    static readonly Dictionary<string, string> buttons = new Dictionary<string, string>
    {
        { "GMAchivementSlot.Clk_Reward", "buttonSprite" }, { "GMHomeUI.Clk_QuestUI", "quest.icon" }, { "GMHomeUI.Clk_TradeUI", "trade.icon" },
        { "GMCharacterListSlot.Clk_Buy", "buySlotData._buttonSprite" }, { "GMCharacterListSlot.Clk_Levelup", "useSlotData.LevelUpButtonSprite" },
        { "GMCharacterListSlot.Clk_Upgrade", "useSlotData.EvolveButtonSprite" }, { "GMMyInfoSkillSlot.Clk_LevelUp", "_buttonSprite" },
        { "GMAdsUI.Clk_ADS", "adsButtonSprite" }, { "GMSmithy.Clk_AutoFill", "autoFillButton" },
        { "GMInvenItemPopup.Clk_Sell", "leftButton.btnSprite|saleButton.btnSprite" }, { "GMInvenItemPopup.Clk_Epuip", "rightButton.btnSprite" },
        { "GMBattleScene.Clk_Skill", "_battleManager.skillInfoUI.buttonCollider" }, { "GMUIScene.SculptTouch", "sculptTouchArea" },
        { "GMAnimationPopup.Clk_Close", "closeButotn" }, { "GMUIScene.Clk_CloseUI", "_closeObject" }, { "GMUIScene.Mining", "miningTouchArea" },
        { "GMMinimapNormalSlot.Clk_InDungeon", "openGroup" }, { "GMMinimap.Clk_Left", "leftUI.boxSprite" }, { "GMMinimap.Clk_RIght", "rightUI.boxSprite" },
        { "GMMinimap.Clk_NormalMap_PrevMap", "NormalMapLeftArrow" }, { "GMMinimap.Clk_NormalMap_NextMap", "NormalMapRightArrow" },
        { "GMChestUI.Clk_Open", "_keyGroup&_btnSprite.0" }, { "GMChestUI.Clk_ADS", "_adsGroup&_btnSprite.0" }, { "GMChestOpenPopup.Clk_ADS", "KeyADSButtonObj" },
        { "GMCharacterFindPopup.Clk_Slot", "bg Sprite" }, { "GMShopCardPopup.Clk_OK", "buyButton" },
        { "GMSkillCardPopup.Clk_OK", "okButton" }, { "GMSkillCardPopup.Clk_NO", "noButton" }, { "GMHomeQuestSmithySlot.Clk_Reward", "buttonSprite" },
        { "GMMineralMiniGamePopup.Clk", "_clkObject" }, { "GMGemMinigamePopup.Clk_Press", "blockObject" },
        { "GMInventoryCharacterInfo.Clk_Left", "leftArrow" }, { "GMInventoryCharacterInfo.Clk_Right", "rightArrow" },
        { "GMInventory.Clk_TabSmithyMatrial", "SmithGroupTab.0" }, { "GMInventory.Clk_TabSmithyItem", "SmithGroupTab.1" },
    };

    /// <summary>NGUI delivers a click only to a shown object whose collider is enabled.</summary>
    static bool Clickable(Component c, string member, object[] args)
    {
        object from = args != null && (args[0] is Component || args[0] is GameObject) ? args[0] : c;
        string paths = null;
        for (var t = c.GetType(); t != null && paths == null; t = t.BaseType) buttons.TryGetValue(t.Name + "." + member, out paths);
        if (paths == null) return Shown(from);
        return paths.Split('|').Any(any => any.Split('&').All(path => Shown(path.Split('.').Aggregate(from, Walk))));
    }

    static object Walk(object o, string name)
    {
        int i;
        if (o is Array && int.TryParse(name, out i)) return ((Array)o).GetValue(i);
        var f = o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (f != null) return f.GetValue(o);
        return ObjectOf(o).transform.Find(name);
    }

    static bool Shown(object o)
    {
        var g = ObjectOf(o);
        var col = g.GetComponent<Collider>();
        return g.activeInHierarchy && (col == null || col.enabled);
    }

    static GameObject ObjectOf(object o) { return o as GameObject ?? ((Component)o).gameObject; }

    static object Convert(string s, Type t)
    {
        if (t.IsEnum) return Enum.Parse(t, s, true);
        if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
        {
            var c = Active().FirstOrDefault(x => (t == typeof(GameObject) ? x is Transform : t.IsInstanceOfType(x)) && PathOf(x.transform).EndsWith(s));
            return c == null ? null : t == typeof(GameObject) ? (object)c.gameObject : c;
        }
        return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
    }

    static Component[] Active()
    {
        return EngineHost.AllObjects.Where(g => g.transform.parent == null).SelectMany(g => g.GetComponentsInChildren<Component>()).ToArray();
    }

    /// <summary>The renderer's stand-in: each active UILabel's text and sprite's name under the UI roots, with its path.</summary>
    public static string Screen()
    {
        var sb = new StringBuilder("---- screen (t=" + Time.time.ToString("0.0", CultureInfo.InvariantCulture) + "s) ----\n");
        foreach (var root in EngineHost.AllObjects.Where(g => g.transform.parent == null && g.GetComponent<UIRoot>() != null))
            foreach (var w in root.GetComponentsInChildren<UIWidget>())
            {
                string shown = w is UILabel ? "\"" + ((UILabel)w).text.Replace("\n", "\\n") + "\""
                    : w is UISprite ? "[" + ((UISprite)w).spriteName + "]"
                    : w is UI2DSprite && ((UI2DSprite)w).sprite2D != null ? "[" + ((UI2DSprite)w).sprite2D.name + "]" : null;
                float fill = w is UIBasicSprite ? ((UIBasicSprite)w).fillAmount : 1f;
                bool partFilled = !(fill >= 1f);   // NaN included
                if (shown != null && shown != "\"\"" && (shown != "[]" || partFilled) && w.enabled) sb.Append(PathOf(w.transform)).Append(": ").Append(shown)
                    .Append(w.alpha < 1f ? " (alpha " + w.alpha.ToString("0.00", CultureInfo.InvariantCulture) + ")" : "")
                    .Append(partFilled ? " (fill " + fill.ToString("0.00", CultureInfo.InvariantCulture) + ")" : "").Append('\n');
            }
        return sb.ToString();
    }

    static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }
}
