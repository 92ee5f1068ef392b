// Stand-in for Unity's built-in components: Camera (orthographic, no rotation), Animator (parameters, and the
// clips' events from the host's table),
// AudioSource/AudioListener, Renderer/SpriteRenderer, Collider/BoxCollider, ParticleSystem, and UI Image/Text.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        float? _aspect;
        public float orthographicSize = 5f;
        public float aspect { get { return _aspect ?? (float)Screen.width / Screen.height; } set { _aspect = value; } }

        /// <summary>The first live, active, enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (var g in Engine.objects)
                    if (!g.destroyed && g.tag == "MainCamera" && g.activeInHierarchy)
                    {
                        var c = g.GetComponent<Camera>();
                        if ((object)c != null && c.enabled) return c;
                    }
                return null;
            }
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var p = transform.position;
            return new Vector3(p.x + (v.x - 0.5f) * 2f * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2f * orthographicSize, p.z + v.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            var p = transform.position;
            return new Vector3((w.x - p.x) / (2f * orthographicSize * aspect) + 0.5f, (w.y - p.y) / (2f * orthographicSize) + 0.5f, w.z - p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z)); }
        public Vector3 WorldToScreenPoint(Vector3 w) { var v = WorldToViewportPoint(w); return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
    }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed = 1f;
        public RuntimeAnimatorController runtimeAnimatorController;
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && v is bool && (bool)v; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { object v; return parameters.TryGetValue(name, out v) && v is int ? (int)v : 0; }

        AnimationClip clip;
        float time;
        bool playing;

        /// <summary>One frame of the state machine: the clip that the host's table gives for the current parameters
        /// (restarted when it changes or the object comes back on) advances by deltaTime * speed and sends the
        /// events it passes to the object's scripts, as Unity's animation events do.</summary>
        internal void Tick(float dt)
        {
            if (!enabled || !gameObject.activeInHierarchy) { playing = false; return; }
            var now = Engine.clips == null ? null : Engine.clips(this);
            if (now != clip || !playing) { clip = now; time = 0; }
            playing = true;
            if (clip == null || speed <= 0) return;
            float from = time, to = time + dt * speed;
            time = clip.isLooping ? to % clip.length : to;
            for (; ; from = 0, to -= clip.length)
            {
                foreach (var e in clip.events)
                    if (e.time >= from && e.time < to)
                    {
                        Engine.SendMessage(gameObject, e.functionName, e.parameter, e.parameter != null);
                        if (!gameObject.activeInHierarchy || Engine.clips(this) != clip) return;
                    }
                if (!clip.isLooping || to < clip.length) return;
            }
        }
    }

    /// <summary>A clip as the Animator stand-in plays it: its length, whether it loops, and its events.</summary>
    public sealed class AnimationClip
    {
        public float length = 1f;
        public bool isLooping;
        public readonly List<AnimationEvent> events = new List<AnimationEvent>();
    }

    /// <summary>A call to the animated object's scripts at a time of its clip, with an optional argument.</summary>
    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
        public object parameter;
    }

    public sealed class AudioListener : Behaviour { }

    /// <summary>Plays (isPlaying) for the clip's length in real time, or until Stop when looping.</summary>
    public sealed class AudioSource : Behaviour
    {
        bool playing;
        float startTime;
        public AudioClip clip;
        public float volume = 1f;
        public bool mute, loop;
        public bool isPlaying { get { return playing && (object)clip != null && (loop || Time.realTime < startTime + clip.length); } }
        public void Play() { playing = true; startTime = Time.realTime; }
        public void Stop() { playing = false; }
    }

    public class Renderer : Component
    {
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        /// <summary>The sprite's bounds scaled by the object's world scale, centred on its position.</summary>
        public override Bounds bounds
        {
            get
            {
                if ((object)sprite == null) return base.bounds;
                var s = Vector3.Mul(sprite.bounds.size, transform.lossyScale);
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public sealed class BoxCollider : Collider { }

    /// <summary>Plays on awake: isPlaying is true for `duration` seconds of game time from the first query while active.</summary>
    public sealed class ParticleSystem : Component
    {
        internal float duration = 1f, startTime = -1f;
        public bool isPlaying
        {
            get
            {
                if (!gameObject.activeInHierarchy) return false;
                if (startTime < 0) startTime = Time.time;
                return Time.time < startTime + duration;
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour { public Sprite sprite; }
    public class Text : Behaviour { public string text = ""; }
}
