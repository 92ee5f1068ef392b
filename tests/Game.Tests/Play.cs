// The shared fixture: boots the game as the host does, in a fresh data folder, and acts as the player.
// The game keeps static state, so the tests run one at a time and each boots anew.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using GMSceneManager;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    /// <summary>The data folder of the last boot (deleted at the next Boot).</summary>
    public static string Folder;

    /// <summary>Boots in a new temp folder. skipIntro: the intro tutorial counts as played, and game time
    /// runs until PLAY, UI and BATTLE are initialised. prefs are written before booting ("key=value", ints as numbers).</summary>
    public static void Boot(bool skipIntro = true, params string[] prefs)
    {
        if (Folder != null && Directory.Exists(Folder)) Directory.Delete(Folder, true);
        Folder = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
        EngineHost.Reset();
        EngineHost.SetDataPath(Folder);
        if (skipIntro) PlayerPrefs.SetString("IntroPlay", "Y");
        foreach (var p in prefs)
        {
            string[] kv = p.Split(new[] { '=' }, 2);
            int n;
            if (int.TryParse(kv[1], out n)) PlayerPrefs.SetInt(kv[0], n); else PlayerPrefs.SetString(kv[0], kv[1]);
        }
        Reboot(skipIntro);
    }

    /// <summary>Boots again on the same data folder, as a restart of the app would.</summary>
    public static void Reboot(bool waitReady = true)
    {
        EngineHost.Reset();
        ResetStatics();
        TextWriter out0 = Console.Out, err0 = Console.Error, log = new StringWriter();
        Console.SetOut(log); Console.SetError(log);
        try
        {
            GameHost.Boot(Folder);
            if (waitReady && !Until(Ready, 30f)) throw new InvalidOperationException("scenes not ready:\n" + log);
        }
        finally { Console.SetOut(out0); Console.SetError(err0); BootLog = log.ToString(); }
    }

    /// <summary>What the last (re)boot wrote to the console (e.g. the analytics stand-in's "[Adbrix] ..." lines).</summary>
    public static string BootLog;

    /// <summary>As a new process would: every static field of the game back to default, then each type's
    /// initialiser run again (retried while one fails on another not yet run).</summary>
    static void ResetStatics()
    {
        var types = typeof(GMSceneBase).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters
            && !t.IsDefined(typeof(CompilerGeneratedAttribute), false)).ToList();
        // Each type is initialised before any scene exists (as the host's boot does for Player, through GMDBData):
        // Player's own initialiser fails if it first runs once the UI scene is up (PlayData.StageName -> MapNameRefresh).
        foreach (var t in types) RuntimeHelpers.RunClassConstructor(t.TypeHandle);
        foreach (var t in types)
            foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        var todo = types.Where(t => t.TypeInitializer != null).ToList();
        for (int round = 0; todo.Count > 0 && round < 5; round++)
            todo = todo.Where(t => { try { Cctor(t)(); return false; } catch (Exception) { return true; } }).ToList();
        if (todo.Count > 0) throw new InvalidOperationException("static reset failed: " + string.Join(", ", todo));
    }

    /// <summary>A call of t's static constructor (reflection's Invoke only runs it once per process).</summary>
    static Action Cctor(Type t)
    {
        var dm = new DynamicMethod("cctor", null, Type.EmptyTypes, t.Module, true);
        var il = dm.GetILGenerator();
        il.Emit(OpCodes.Call, t.TypeInitializer);
        il.Emit(OpCodes.Ret);
        return (Action)dm.CreateDelegate(typeof(Action));
    }

    /// <summary>Play, UI and battle scenes are initialised and the loading screen is gone.</summary>
    public static bool Ready()
    {
        return SceneMgr.Instance != null && SceneMgr.PlayScene != null && SceneMgr.UiScene != null
            && SceneMgr.BattleScene != null && GMLoadingUI._loadingUI == null;
    }

    /// <summary>Runs game time until cond holds (true) or max seconds pass (false).</summary>
    public static bool Until(Func<bool> cond, float max)
    {
        for (float t = 0; t < max; t += GameHost.Step)
        {
            if (cond()) return true;
            EngineHost.Frame(GameHost.Step);
        }
        return cond();
    }

    /// <summary>A player action (see GameHost.Act); fails the test when the host can't do it.</summary>
    public static void Act(string line)
    {
        string said = GameHost.Act(line);
        if (said.StartsWith("no ") || said.StartsWith("unknown")) throw new InvalidOperationException(line + ": " + said);
    }

    /// <summary>The player who has finished every tutorial (main and conditional): none opens any more.</summary>
    public static void NoTutorials()
    {
        GMTutorialManager.IsTutorialPlay = false;
        GMTutorialManager.TutoriaSaveID = 14;
        for (int i = 0; i < (int)GMTutorialManager.TutorialTermsType.MAX; i++)
            GMTutorialManager.GetTutorialData((GMTutorialManager.TutorialTermsType)i).COMPLETE = true;
    }

    /// <summary>Puts these dwarves in party slots 0, 1, ... as the tutorial's AddParty rows do, and lets them start.</summary>
    public static void Party(params int[] ids)
    {
        for (int i = 0; i < ids.Length; i++) GMTutorialManager.AddParty(ids[i], i);
        Run(1f);
    }

    /// <summary>The first live component of type T (active or not), or null.</summary>
    public static T Find<T>() where T : Component
    {
        return EngineHost.AllObjects.Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    /// <summary>A player past the tutorials (save id 14), with these dwarves in the party, slot 0 first.</summary>
    public static void Veteran(params int[] dwarves)
    {
        GMTutorialManager.IsTutorialPlay = false;
        GMTutorialManager.TutoriaSaveID = 14;
        for (int i = 0; i < dwarves.Length; i++) GMTutorialManager.AddParty(dwarves[i], i);
    }

    /// <summary>The popup on top of the stack (the one shown), or null.</summary>
    public static Popup.GMPopupBase Top() { return Popup.Manager.PopupList.Count > 0 ? Popup.Manager.PopupList.Peek() : null; }

    /// <summary>The text of the message popup (TextOk) on top, or null when another popup or none is shown.</summary>
    public static string Message() { var m = Top() as Popup.GMMessagePopup; return m == null ? null : m._text.label.text; }

    public static void Run(float seconds) { GameHost.RunSeconds(seconds); }
    public static string Screen() { return GameHost.Screen(); }
}
