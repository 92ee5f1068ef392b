// Stand-in for NGUI's tweens (UITweener, TweenAlpha, TweenPosition, TweenScale, TweenTransform) and
// TypewriterEffect. A tween advances in Update by Time.deltaTime after its delay, applies its eased
// value, and at its end disables itself and sends callWhenFinished to eventReceiver.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }

    public Method method = Method.Linear;
    public float delay = 0f;
    public float duration = 1f;
    public GameObject eventReceiver;
    public string callWhenFinished;

    bool mStarted;
    float mStartTime, mDuration, mAmountPerDelta = 1000f, mFactor;

    /// <summary>Factor change per second; its sign is the direction.</summary>
    float amountPerDelta
    {
        get
        {
            if (mDuration != duration)
            {
                mDuration = duration;
                mAmountPerDelta = (duration > 0f ? 1f / duration : 1000f) * (mAmountPerDelta < 0f ? -1f : 1f);
            }
            return mAmountPerDelta;
        }
    }

    void Update()
    {
        if (!mStarted) { mStarted = true; mStartTime = Time.time + delay; }
        if (Time.time < mStartTime) return;
        mFactor += amountPerDelta * Time.deltaTime;
        if (duration == 0f || mFactor > 1f || mFactor < 0f)
        {
            mFactor = mFactor < 0f ? 0f : 1f;
            Sample(mFactor, true);
            enabled = false;
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
                eventReceiver.transform.SendMessage(callWhenFinished, this);
        }
        else Sample(mFactor, false);
    }

    void OnDisable() { mStarted = false; }

    /// <summary>Applies the value at factor (0..1) after easing.</summary>
    public void Sample(float factor, bool isFinished)
    {
        float val = factor < 0f ? 0f : factor > 1f ? 1f : factor;
        const float halfPi = (float)(Math.PI * 0.5), twoPi = (float)(Math.PI * 2.0);
        switch (method)
        {
            case Method.EaseIn: val = 1f - (float)Math.Sin(halfPi * (1f - val)); break;
            case Method.EaseOut: val = (float)Math.Sin(halfPi * val); break;
            case Method.EaseInOut: val = val - (float)Math.Sin(val * twoPi) / twoPi; break;
            case Method.BounceIn: val = Bounce(val); break;
            case Method.BounceOut: val = 1f - Bounce(1f - val); break;
        }
        OnUpdate(val, isFinished);
    }

    static float Bounce(float v)
    {
        if (v < 0.363636f) return 7.5685f * v * v;
        if (v < 0.727272f) { v -= 0.545454f; return 7.5625f * v * v + 0.75f; }
        if (v < 0.909090f) { v -= 0.818181f; return 7.5625f * v * v + 0.9375f; }
        v -= 0.9545454f;
        return 7.5625f * v * v + 0.984375f;
    }

    /// <summary>Plays toward `to` (forward) or back toward `from`, re-enabling the tween.</summary>
    public void Play(bool forward)
    {
        float a = amountPerDelta;
        mAmountPerDelta = forward ? Math.Abs(a) : -Math.Abs(a);
        if (!enabled) { enabled = true; mStarted = false; }
        Update();
    }

    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }

    /// <summary>Back to the start of the current direction (and its delay), applied at once.</summary>
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = amountPerDelta < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    /// <summary>Gets or adds T on go and starts it over from factor 0, with no receiver.</summary>
    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.mStarted = false;
        comp.mFactor = 0f;
        comp.duration = comp.mDuration = duration;
        comp.delay = 0f;
        comp.mAmountPerDelta = duration > 0f ? 1f / duration : 1000f;
        comp.eventReceiver = null;
        comp.callWhenFinished = null;
        comp.enabled = true;
        return comp;
    }

    /// <summary>Zero duration: the end value is applied now and the tween stays off.</summary>
    protected void EndIfInstant()
    {
        if (duration <= 0f) { Sample(1f, true); enabled = false; }
    }
}

/// <summary>Tweens the alpha of the widget or panel on its object (else a SpriteRenderer's colour).</summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    float value
    {
        get
        {
            UIRect r = GetComponent<UIRect>();
            if (r != null) return r.alpha;
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            return sr != null ? sr.color.a : 1f;
        }
        set
        {
            UIRect r = GetComponent<UIRect>();
            if (r != null) { r.alpha = value; return; }
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            if (sr != null) { Color c = sr.color; c.a = value; sr.color = c; }
        }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = from + (to - from) * factor; }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        comp.EndIfInstant();
        return comp;
    }
}

/// <summary>Tweens transform.localPosition.</summary>
public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished) { transform.localPosition = from * (1f - factor) + to * factor; }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = Begin<TweenPosition>(go, duration);
        comp.from = go.transform.localPosition;
        comp.to = pos;
        comp.EndIfInstant();
        return comp;
    }
}

/// <summary>Tweens transform.localScale.</summary>
public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor, bool isFinished) { transform.localScale = from * (1f - factor) + to * factor; }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.from = go.transform.localScale;
        comp.to = scale;
        comp.EndIfInstant();
        return comp;
    }
}

/// <summary>Moves and scales the object from one transform (or where it was) to another; without `to` it does nothing.</summary>
public class TweenTransform : UITweener
{
    public Transform from;
    public Transform to;
    Vector3 mPos, mScale;
    bool mCaptured;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (to == null) return;
        if (!mCaptured) { mCaptured = true; mPos = transform.position; mScale = transform.localScale; }
        Vector3 p = from != null ? from.position : mPos, s = from != null ? from.localScale : mScale;
        transform.position = p * (1f - factor) + to.position * factor;
        transform.localScale = s * (1f - factor) + to.localScale * factor;
    }

    public static TweenTransform Begin(GameObject go, float duration, Transform from, Transform to)
    {
        TweenTransform comp = Begin<TweenTransform>(go, duration);
        comp.from = from;
        comp.to = to;
        comp.mCaptured = false;
        comp.EndIfInstant();
        return comp;
    }
}

/// <summary>
/// Reveals the text of the UILabel on its object, charsPerSecond letters a second. When all is shown
/// (by time or by Finish) it calls each of onFinished: the host wires GMTutorialUI.FinishEffect there.
/// </summary>
public class TypewriterEffect : MonoBehaviour
{
    public int charsPerSecond = 20;
    public List<Action> onFinished = new List<Action>();

    UILabel mLabel;
    string mFullText = "";
    int mOffset;
    float mNextChar;
    bool mReset = true, mActive;

    void OnEnable() { mReset = true; mActive = true; }

    void Update()
    {
        if (!mActive) return;
        if (mReset)
        {
            mReset = false;
            mOffset = 0;
            mLabel = GetComponent<UILabel>();
            mFullText = mLabel != null ? mLabel.text : "";
            mNextChar = Time.time;
        }
        while (mOffset < mFullText.Length && mNextChar <= Time.time)
        {
            ++mOffset;
            mNextChar += 1f / Math.Max(1, charsPerSecond);
        }
        if (mOffset >= mFullText.Length)
        {
            mActive = false;
            if (mLabel != null) mLabel.text = mFullText;
            Finished();
        }
        else mLabel.text = mFullText.Substring(0, mOffset);
    }

    void Finished()
    {
        foreach (Action a in onFinished.ToArray()) a();
    }

    /// <summary>Shows the whole text now and reports the end (only while typing).</summary>
    public void Finish()
    {
        if (!mActive) return;
        mActive = false;
        if (!mReset)
        {
            mOffset = mFullText.Length;
            mLabel.text = mFullText;
        }
        Finished();
    }

    /// <summary>Takes the label's current text and types it again from the first letter.</summary>
    public void ResetToBeginning()
    {
        Finish();
        mReset = true;
        mActive = true;
        Update();
    }
}
