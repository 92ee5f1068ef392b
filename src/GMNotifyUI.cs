/*
 * Shows one notification at a time, either a text message or a character recovery card, and queues
 * any that arrive while one is visible. IsPlay is true when neither child UI is playing. The Open
 * methods play at once in that case, and DrawAutoNotifyCoroutine dequeues one item per frame only
 * when idle, outside battle and with no other UI open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GMNotifyUI : MonoBehaviour 
{
	public UIWidget _widget;

	public GMNotifyMsg _msgUI;
	public GMNotifyRecovery _recoveryUI;

	Queue<GMUI.NotifyUIData> _callUiList = new Queue<GMUI.NotifyUIData>();

    void Start()
    {
        _recoveryUI.gameObject.SetActive(false);
        _msgUI.gameObject.SetActive(false);

        StartCoroutine(DrawAutoNotifyCoroutine());
    }

    IEnumerator DrawAutoNotifyCoroutine()
    {
        while (true)
        {
            if (GMSceneManager.SceneMgr.BattleScene == null || GMSceneManager.SceneMgr.UiScene == null)
            {
                yield return null;
            }
            else if (GMSceneManager.SceneMgr.BattleScene.gameObject.activeSelf == false 
                && GMSceneManager.SceneMgr.UiScene._currentUI == null
                && IsPlay == true && _callUiList.Count > 0)
            {
                GMUI.NotifyUIData data = _callUiList.Dequeue();

                switch (data.type)
                {
                    case GMNotify.NotifyType.TEXT:
                        OnOpenText(data.localID);
                        break;

                    case GMNotify.NotifyType.RECOVERY:
                        // Only the recovery subclass carries tier and charID, so an item tagged
                        // RECOVERY that isn't one is dropped.
                        GMUI.NotifyUIData_Recovery data_r = data as GMUI.NotifyUIData_Recovery;
                        if (data_r != null)
                            OnOpenRecovery(data_r.localID, data_r.tier, data_r.charID);
                        break;
                }
            }

            yield return null;
        }
    }

	bool IsPlay
	{
		get { return (_msgUI.IsPlay == false && _recoveryUI.IsPlay == false); }
	}

	public void OnOpenText(string localID)
	{
		if(IsPlay == true)
		{
			// The message appears at x equal to half the widget width, with y and z zeroed; a
			// 720-wide widget gives x 360.
			Vector3 pos = _widget.localSize;
			pos.x = pos.x * 0.5f;
            pos.y = 0;
            pos.z = 0;
			_msgUI.OnPlay(pos,localID);
		}
		else
		{
			// A text identical to the one showing now is not queued again; duplicates already
			// waiting in the queue are not checked.
			if (_msgUI.IsPlay == true && _msgUI.localChange.ID.Equals(localID) == true)
				return;

			GMUI.NotifyUIData data = new GMUI.NotifyUIData();
			data.type = GMNotify.NotifyType.TEXT;
			data.localID = localID;
			_callUiList.Enqueue(data);
		}
	}

	public void OnOpenRecovery(string localID, int tier, int charID)
	{
		if(IsPlay == true)
		{
			Vector3 pos = _widget.localSize;
			pos.x = pos.x * 0.5f;
            pos.y = 0;
            pos.z = 0;
            _recoveryUI.OnPlay(pos, charID, tier, localID);

		}
		else
		{
			GMUI.NotifyUIData_Recovery data = new GMUI.NotifyUIData_Recovery();

			data.type = GMNotify.NotifyType.RECOVERY;
			data.localID = localID;
			data.tier = tier;
            data.charID = charID;

			_callUiList.Enqueue(data);
		}
	}
}
