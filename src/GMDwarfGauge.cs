/*
 * Pools HP and stamina gauges that follow dwarves on screen. Each gauge adds itself to a shared
 * static list on Awake and starts hidden. OnOpen hands a target to the first inactive gauge.
 * LateUpdate then places that gauge over its target every frame and deactivates the gauge once the
 * target or its script is gone.
 */
using System.Collections.Generic;
using UnityEngine;

public class GMDwarfGauge : MonoBehaviour {
    public UIProgressBar _progressBar_HP;
    public UIProgressBar _progressBar_STAMINU;
    public UIPanel _panel;


    public Vector2 Offset;
    static List<GMDwarfGauge> _list = new List<GMDwarfGauge>();
    Transform thisTRS;
    [HideInInspector]
    public Transform Target;
    [HideInInspector]
    public GMDwarf TargetScript;

    void Awake() {
        thisTRS = transform;
        _list.Add(this);
        gameObject.SetActive(false);
    }
    void OnDestroy() {
        _list.Remove(this);
    }
    public void Open(Transform target, GMDwarf dwarf) {
        Target = target;
        TargetScript = dwarf;
        gameObject.SetActive(true);
    }


    /// <summary>
    /// If every pooled gauge is already active, the request is dropped and no gauge is shown.
    /// </summary>
    public static void OnOpen(Transform target, GMDwarf dwarf) {
        for (int i = 0; i < _list.Count; i++) {
            if (!_list[i].gameObject.activeSelf) {
                _list[i].Open(target, dwarf);
                break;
            }
        }
    }


    void LateUpdate() {
        if (Target != null && TargetScript != null) {
            // Projects the target through the play camera into screen space, then back into the UI
            // camera's world space, so the gauge sits over the dwarf plus Offset.
            Vector3 pos = GMSceneManager.SceneMgr.PlayScene._mainCamera.WorldToScreenPoint(Target.position);
            pos = GMSceneManager.SceneMgr.UiScene._cam.ScreenToWorldPoint(pos);
            pos.x += Offset.x;
            pos.y += Offset.y;
            pos.z = 0;
            thisTRS.position = pos;

            if (TargetScript.CurrentStats != null && TargetScript.MaxStats != null) {
                // The bars are visible only for a dwarf that is not isNotWork, is below max health
                // or stamina, and only while isAction is false. Otherwise alpha 0 hides them while
                // the gauge keeps tracking.
                if (!TargetScript._character.isNotWork && (TargetScript.CurrentStats.Health < TargetScript.MaxStats.Health || TargetScript.CurrentStats.Stamina < TargetScript.MaxStats.Stamina) && !GMSceneManager.SceneMgr.isAction) {
                    _progressBar_HP.value = TargetScript.CurrentStats.Health / TargetScript.MaxStats.Health;
                    _progressBar_STAMINU.value = TargetScript.CurrentStats.Stamina / TargetScript.MaxStats.Stamina;
                    _panel.alpha = 1;
                }
                else {
                    _panel.alpha = 0;
                }
            }
        }
        else {
            gameObject.SetActive(false);
        }
    }
}
