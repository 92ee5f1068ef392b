/*
 * Base for slide-in notifications: Play shows the object, TweenStart slides a target in and then
 * out, and Stop hides it again. The target and exit position are kept in fields so the finish
 * callback Out can use them.
 */
using MyUtil;
using UnityEngine;

public class GMNotify : MonoBehaviour
{
    public UIPanel _panel;
    [HideInInspector]
    public bool IsPlay = false;
    private GameObject _target = null;
    private float _endPos = 0;
    public enum NotifyType
    {
        TEXT, RECOVERY
    }
    protected virtual void Play()
    {
        IsPlay = true;
        this.gameObject.SetActive(true);
    }

    protected virtual void Stop()
    {
        IsPlay = false;
        this.gameObject.SetActive(false);
    }

    protected void TweenStart(GameObject target, float xPos, float endPos)
    {
        _target = target;
        _endPos = endPos;

        // Slides to local x = -xPos in 0.3 s, so xPos 100 ends at (-100, 0, 0); Out then holds 1.5
        // s, moves to -endPos in 0.1 s and calls Stop.
        TweenPosition tw = TweenPosition.Begin(target, 0.3f, Vector3.left * xPos);
        tw.method = UITweener.Method.EaseIn;
        tw.delay = 0f;
        tw.eventReceiver = this.gameObject;
        tw.callWhenFinished = "Out";
    }

  void Out ()
  {
        TweenPosition tw = TweenPosition.Begin(_target, 0.1f, Vector3.left * _endPos);
        tw.delay = 1.5f;
        tw.eventReceiver = this.gameObject;
        tw.callWhenFinished = "Stop";
    }


}
