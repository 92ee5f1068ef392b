// Not a Unity API: the calls the host and the tests use to drive the UnityEngine stand-in (frames, scenes,
// prefabs, input, data folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Drops every object without callbacks; clears scenes, prefabs, timers, time, PlayerPrefs cache, the quit flag
        /// and the rewarded-video SDK's handlers (a new app start has none).</summary>
        public static void Reset() { Engine.Reset(); Resources.Clear(); OneWaySDK.Reset(); }

        /// <summary>Sets Application.persistentDataPath (the folder is created).</summary>
        public static void SetDataPath(string folder)
        {
            Directory.CreateDirectory(folder);
            Application.dataPath = folder;
            PlayerPrefs.Clear();
        }

        /// <summary>build() creates the scene's root objects; SceneManager.LoadScene/LoadSceneAsync call it.</summary>
        public static void RegisterScene(string name, Action build) { Engine.scenes[name] = build; }

        /// <summary>The clips' table: the clip an animator plays for its object and parameters now (null: none).</summary>
        public static void SetClips(Func<Animator, AnimationClip> table) { Engine.clips = table; }

        /// <summary>Resources.Load&lt;GameObject/Transform/component&gt;(path) returns it.</summary>
        public static void RegisterPrefab(string path, Object prefab) { Engine.prefabs[path] = prefab; }

        /// <summary>A template object: not live (no Awake/OnEnable/Update, survives scene loads). Children parented
        /// under it become templates too. Instantiate makes a live copy.</summary>
        public static GameObject NewPrefab(string name)
        {
            var g = new GameObject(name, false);
            g.isPrefab = true;
            return g;
        }

        /// <summary>One frame: pending scene loads, Start, Update, coroutines and Invoke timers, LateUpdate,
        /// end-of-frame coroutines, then pending Destroy.</summary>
        public static void Frame(float deltaTime) { Engine.Frame(deltaTime); }

        public static bool QuitRequested { get { return Engine.quit; } }
        public static void SetMousePosition(Vector3 p) { Input.mousePosition = p; }
        /// <summary>Input.GetKeyDown(k) is true during the next frame only.</summary>
        public static void PressKey(KeyCode k) { Input.Press(k); }

        /// <summary>Every live (not template, not destroyed) object.</summary>
        public static IEnumerable<GameObject> AllObjects { get { return Engine.objects.Where(g => !g.destroyed).ToArray(); } }
    }
}
