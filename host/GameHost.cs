// The host's part of Unity: boots the first scene, runs frames at a fixed step, plays the player's
// actions and prints the screen as text. Program.cs and the tests use it.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class GameHost
{
    public const float Step = 1f / 30f;
    static readonly Assembly game = typeof(GMSceneBase).Assembly, stubs = typeof(GameObject).Assembly;

    /// <summary>Sets the data folder, registers the scenes and prefabs and loads the first scene.</summary>
    public static void Boot(string dataFolder)
    {
        EngineHost.Reset();
        EngineHost.SetDataPath(dataFolder);
        Scenes.Register();
        SceneManager.LoadScene(Scenes.First);
        EngineHost.Frame(Step);
    }

    public static void RunSeconds(float seconds)
    {
        for (float t = 0; t < seconds && !EngineHost.QuitRequested; t += Step) EngineHost.Frame(Step);
    }

    /// <summary>One player action: "Class.Method [arg]" calls that public method on each active component of
    /// the class (for a UILabel field: types arg into it); "wait S"; "key Escape"; "screen".</summary>
    public static string Act(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#")) return "";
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
        var targets = Active().Where(c => type.IsInstanceOfType(c) && (!(c is Behaviour) || ((Behaviour)c).enabled)).ToArray();
        if (targets.Length == 0) return "no active " + cls;
        var field = type.GetField(member);
        var method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .FirstOrDefault(m => m.Name == member && m.GetParameters().Length == (arg == null ? 0 : 1));
        if (field == null && method == null) return "no method " + head + (arg == null ? "()" : "(arg)");
        foreach (var c in targets)
        {
            if (field != null && field.FieldType == typeof(UILabel)) { ((UILabel)field.GetValue(c)).text = arg; continue; }
            object[] args = arg == null ? null : new[] { Convert(arg, method.GetParameters()[0].ParameterType) };
            try { method.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
        return "";
    }

    static object Convert(string s, Type t)
    {
        if (t.IsEnum) return Enum.Parse(t, s, true);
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
                    : w is UI2DSprite ? "[" + (((UI2DSprite)w).sprite2D != null ? ((UI2DSprite)w).sprite2D.name : "") + "]" : null;
                if (shown != null && shown != "\"\"" && !(w is UISprite && shown == "[]") && w.enabled) sb.Append(Path(w.transform)).Append(": ").Append(shown)
                    .Append(w.alpha < 1f ? " (alpha " + w.alpha.ToString("0.00", CultureInfo.InvariantCulture) + ")" : "").Append('\n');
            }
        return sb.ToString();
    }

    static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }
}
