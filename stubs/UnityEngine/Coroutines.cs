// Stand-in for Unity's yield instructions: Coroutine, WaitForSeconds, WaitForEndOfFrame, AsyncOperation and WWW
// (a real HTTP GET; WWW_HOST_MAP="host=http://addr:port;..." redirects a URL's scheme+host to the mapped base).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal float waitUntil;
        internal bool done;
    }

    /// <summary>Resumes once the given seconds of scaled game time have passed.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        internal int framesLeft;
        internal Action onDone;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }

        internal AsyncOperation(int frames, Action onDone)
        {
            framesLeft = frames;
            this.onDone = onDone;
            Engine.operations.Add(this);
        }

        /// <summary>Called at the start of each frame: progress climbs to 0.9, then the work runs and isDone turns true.</summary>
        internal void Tick()
        {
            if (isDone) return;
            if (framesLeft-- > 0) { progress = Math.Min(0.9f, progress + 0.45f); return; }
            progress = 1f;
            isDone = true;
            if (onDone != null) onDone();
        }
    }

    public sealed class WWW
    {
        static readonly HttpClient client = new HttpClient();
        volatile bool done;
        string _text = "", _error;

        public WWW(string url)
        {
            Get(MapUrl(url));
        }

        async void Get(string url)
        {
            try
            {
                using (var resp = await client.GetAsync(url).ConfigureAwait(false))
                {
                    _text = await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!resp.IsSuccessStatusCode) _error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception e) { _error = e.GetBaseException().Message; }
            done = true;
        }

        internal static string MapUrl(string url)
        {
            var map = Environment.GetEnvironmentVariable("WWW_HOST_MAP");
            Uri uri;
            if (string.IsNullOrEmpty(map) || !Uri.TryCreate(url, UriKind.Absolute, out uri)) return url;
            foreach (var entry in map.Split(';'))
            {
                int eq = entry.IndexOf('=');
                if (eq > 0 && string.Equals(entry.Substring(0, eq).Trim(), uri.Host, StringComparison.OrdinalIgnoreCase))
                    return entry.Substring(eq + 1).Trim().TrimEnd('/') + uri.PathAndQuery;
            }
            return url;
        }

        public bool isDone { get { return done; } }
        public string text { get { return done ? _text : ""; } }
        /// <summary>null on success; the failure or the HTTP status otherwise.</summary>
        public string error { get { return done ? _error : null; } }
        /// <summary>
        /// This leaves the texture unchanged, whereas Unity replaces its contents with the
        /// downloaded image.
        /// </summary>
        public void LoadImageIntoTexture(Texture2D tex) { }
        public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
    }
}
