/*
 * Sculpt-mode HUD. Init places the HP bar, resets its values and starts a countdown that shows
 * Ready, Set and GO one second apart with touch disabled. It then enables touch, sets party
 * dwarves mining and starts a per-second timer from countDownSec. When the timer reaches zero,
 * work stops and GMSculptMgr.OnClose is called one second later. The two coroutines share a name
 * and are told apart by their parameter types.
 */
using UnityEngine;
using System.Collections;

public class GMSculptUI : MonoBehaviour
{
    /// <summary>
    /// 잠그는 오브젝트
    /// </summary>
    public GameObject[] LockObject;
    public UILabel timerLabel;
    public UIProgressBar hpbar;
    public UILabel hpLabel;
    public UILabel countLabel;
    public UILabel ReadyLabel;
    public BoxCollider touchBoxcollider;
    int makeCount;
    public void SetLockObject(bool isActive)
    {
        for (int i = 0; i < LockObject.Length; i++)
        {
            LockObject[i].SetActive(isActive);
        }
    }

    public void Init(float HP, float countDownSec, Vector3 hpBarViewPos)
    {
        // The position is a viewport point from the world camera, converted to world space through
        // the UI camera.
        Vector3 pos = GMSceneManager.SceneMgr.UiScene._cam.ViewportToWorldPoint(hpBarViewPos);
        hpbar.cachedTransform.parent.position = pos;
        Refresh(0F, HP);
        StartCoroutine(CountDownCoroutine(0,countDownSec));
    }

    public void Refresh(float curHP, float MaxHP)
    {
        // The count is read from save data, so it shows the increment made in MakeComplete.
        makeCount = GMSvData.UserSaveData.UIData.sculptData.clearCnt;
        countLabel.text = makeCount.ToString();
        hpLabel.text = ((int)curHP).ToString() + "/" + ((int)MaxHP).ToString();
        hpbar.value = curHP/MaxHP;
    }

    IEnumerator CountDownCoroutine(int sec, float countDownSec)
    {
        touchBoxcollider.enabled = false;
        ReadyLabel.gameObject.SetActive(true);
        bool next = true;
        // Trace: sec 0, 1 and 2 show a label and wait one second each, then call again with sec +
        // 1. At 3, next is false and the timer starts.
        switch(sec)
        {
            case 0:
                ReadyLabel.text = "Ready";
                break;
            case 1:
                ReadyLabel.text = "Set";
                break;
            case 2:
                ReadyLabel.text = "GO!";
                break;
            case 3:
                next = false;
                break;
        }
        if (next)
        {
            yield return new WaitForSeconds(1F);
            StartCoroutine(CountDownCoroutine(++sec, countDownSec));
        }
        else
        {
            yield return new WaitForSeconds(0.2F);
            touchBoxcollider.enabled = true;
            ReadyLabel.gameObject.SetActive(false);
            DwarfWrok();
            // The float argument selects the other overload. With the 60 passed from
            // GMSculpt.Start, the label counts 60 down to 0.
            StartCoroutine(CountDownCoroutine(countDownSec));
        }
    }



    IEnumerator CountDownCoroutine(float sec)
    {
        // The cast truncates, so a fractional count shows its whole part.
        timerLabel.text = ((int)sec).ToString();
        yield return new WaitForSeconds(1F);
        // At 0 the label still shows "0" for one second before work stops.
        if (sec > 0F)
        {
            StartCoroutine(CountDownCoroutine(sec - 1F));
        }
        else
        {
            GMData.Player.party.SetWork(false);
            yield return new WaitForSeconds(1F);
            GMSculptMgr.OnClose();
        }
    }
    /// <summary>
    /// 조각 목록에 있는 드아창들을 대기 모드로 천천히 움직여줌.
    /// </summary>
    void DwarfWrok()
    {
        for (int i = 0; i < GMData.Player.party.GetPartyList.Length; i++)
        {
            if (GMData.Player.party.GetPartyList[i] != null && GMData.Player.party.GetPartyList[i].DWARF != null)
            {
                GMData.Player.party.GetPartyList[i].DWARF.gameObject.SetActive(true);
                GMData.Player.party.GetPartyList[i].DWARF.SetMining();
            }
        }
    }
}
