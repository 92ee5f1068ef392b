/*
 * Shows a short localized message at a given world position by playing a fade tween forward, and
 * hides it by playing the same tween in reverse. The label starts fully transparent each time it
 * is enabled.
 */
using UnityEngine;

public class GMParty_MessageLabel : MonoBehaviour {
    public UILabel _label;
    public TweenAlpha _tweenAlpha;
    public LocalChange _buttonLocalChange;
    void OnEnable() {
        _label.alpha = 0;
    }
    public void Open(Vector3 pos, string LocalID) {
        _buttonLocalChange.SetID(LocalID, LocalChange.LocalTarget.UI);
        _tweenAlpha.enabled = true;
        _tweenAlpha.PlayForward();
        _label.cachedTransform.position = pos;
    }
    public void Close() {
        _tweenAlpha.enabled = true;
        _tweenAlpha.PlayReverse();
    }
}
