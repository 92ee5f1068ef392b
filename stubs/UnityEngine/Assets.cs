// Stand-in for Unity's assets and Resources: TextAsset from <output>/Resources/<path>.<csv|txt|json|bytes>,
// blank placeholders for art and sound (missing), prefabs the host registered (EngineHost.RegisterPrefab).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        string _text;
        internal TextAsset(string name, string text) { objName = name; _text = text; }
        public string text { get { return _text; } }
        public override string ToString() { return _text; }
    }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public enum TextureFormat { RGBA32 = 4 }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; }
    }

    /// <summary>A sprite's bounds are its pixel size at 100 pixels per unit.</summary>
    public sealed class Sprite : Object
    {
        internal Bounds _bounds;
        public Bounds bounds { get { return _bounds; } }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            var size = new Vector3(rect.width / 100f, rect.height / 100f, 0);
            var center = new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0);
            return new Sprite { objName = texture.name, _bounds = new Bounds(center, size) };
        }
    }

    public sealed class AudioClip : Object
    {
        /// <summary>
        /// Every placeholder clip lasts one second, unlike Unity, where the length comes from the
        /// audio data.
        /// </summary>
        internal float _length = 1f;
        public float length { get { return _length; } }
    }

    public class RuntimeAnimatorController : Object { }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] textExtensions = { ".csv", ".txt", ".json", ".bytes" };

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        static Object Load(string path, Type type)
        {
            Object reg;
            if (Engine.prefabs.TryGetValue(path, out reg))
            {
                var go = reg as GameObject ?? (reg is Component ? ((Component)reg).go : null);
                if (type.IsInstanceOfType(reg)) return reg;
                if (type == typeof(GameObject)) return go;
                if ((object)go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
                return null;
            }
            string key = type.Name + ":" + path;
            Object o;
            if (cache.TryGetValue(key, out o)) return o;
            string leaf = path.Substring(path.LastIndexOf('/') + 1);
            if (type.IsAssignableFrom(typeof(TextAsset)))
                foreach (var ext in textExtensions)
                {
                    string f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                    if (File.Exists(f)) { o = new TextAsset(leaf, File.ReadAllText(f)); break; }
                }
            if ((object)o == null)
            {
                // A missing sprite, clip, controller or texture yields a blank placeholder named
                // after the path's last segment, whereas Unity's Resources.Load gives null for a
                // path with no asset.
                if (type == typeof(Sprite)) o = new Sprite { _bounds = new Bounds(Vector3.zero, new Vector3(1, 1, 0)) };
                else if (type == typeof(AudioClip)) o = new AudioClip();
                else if (type == typeof(RuntimeAnimatorController)) o = new RuntimeAnimatorController();
                else if (type == typeof(Texture) || type == typeof(Texture2D)) o = new Texture2D(4, 4, TextureFormat.RGBA32, false);
                else return null;
                o.objName = leaf;
            }
            cache[key] = o;
            return o;
        }

        public static void UnloadAsset(Object assetToUnload) { }
        /// <summary>
        /// Nothing is freed here; the returned operation just completes on the second frame tick,
        /// and UnloadAsset likewise does nothing.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(1, null); }
        internal static void Clear() { cache.Clear(); }
    }
}
