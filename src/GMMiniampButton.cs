/*
 * Drives the minimap's dungeon button by switching its sprite and choosing which label group is
 * visible. For a normal dungeon the button is hidden. For a raid it shows free entry until today's
 * dungeon is cleared or played, then a cost. For a sculpt dungeon it shows start once the saved
 * time has passed, and a live countdown before that. Each Open method sets every label object, so
 * no label from the previous state stays visible.
 */
using System.Collections;
using UnityEngine;

public class GMMiniampButton : MonoBehaviour
{
    public UISprite buttonSprite;
    public GameObject dragonExpLabel;
    public GameObject startLabelObject;
    public GameObject freeLabelObject;
    public GameObject waitGroupObject;
    public GameObject costLabelObject;
    public UILabel costValueLabel;
    public UILabel waitTimeLabel;

    public void OpenNormalDungeon()
    {
        gameObject.SetActive(false);
        OpenDungeon();
    }

    public void OpenRaidDungeon()
    {
        gameObject.SetActive(true);

        // Either a clear or a play count above zero switches to paid entry, priced by NeedCost.
        if (GMSvData.UserSaveData.UIData.dailyData.isClear || GMSvData.UserSaveData.UIData.dailyData.PlayCnt > 0)
        {
            OpenCost(GMSvData.UserSaveData.UIData.dailyData.NeedCost);
        }
        else
        {
            OpenFree();
        }
    }

    public void OpenSculptDungeon()
    {
        gameObject.SetActive(true);
        // Compares UnbiasedTime's tick count with the saved sculpt time; equal or later counts as
        // ready.
        if (UnbiasedTime.Instance.Now().Ticks >= GMSvData.UserSaveData.UIData.sculptData.dateTime.Ticks)
        {
            OpenStart();
        }
        else
        {
            OpenWait();
        }
    }

    void OpenDungeon()
    {
        buttonSprite.spriteName = "UI_BTN_5";
        costValueLabel.cachedGameObject.SetActive(false);
        startLabelObject.SetActive(false);
        freeLabelObject.SetActive(false);
        waitGroupObject.SetActive(false);
        costLabelObject.SetActive(false);
    }

    void OpenStart()
    {
        buttonSprite.spriteName = "UI_BTN_5";
        costValueLabel.cachedGameObject.SetActive(false);
        startLabelObject.SetActive(true);
        freeLabelObject.SetActive(false);
        waitGroupObject.SetActive(false);
        costLabelObject.SetActive(false);
    }

    void OpenCost(int cost)
    {
        buttonSprite.spriteName = "UI_BTN_6";
        // "n0" adds group separators and drops decimals, e.g. 12000 shows as 12,000 under an
        // English culture.
        costValueLabel.text = cost.ToString("n0");
        costValueLabel.cachedGameObject.SetActive(true);
        startLabelObject.SetActive(false);
        freeLabelObject.SetActive(false);
        waitGroupObject.SetActive(false);
        costLabelObject.SetActive(true);
        // Chooses the cost label's localization ID by clear state: the entry text before today's
        // clear, the replay text after it.
        if (GMSvData.UserSaveData.UIData.dailyData.isClear == false)
        {
            costLabelObject.GetComponent<LocalChange>().SetID("UI_BUTN_IN");
        }
        else
        {
            costLabelObject.GetComponent<LocalChange>().SetID("UI_TEXT_REPLAY");
        }
    }

    void OpenRefreshCost(int cost)
    {
        buttonSprite.spriteName = "UI_BTN_6";
        costValueLabel.text = cost.ToString("n0");
        costValueLabel.cachedGameObject.SetActive(true);
        startLabelObject.SetActive(false);
        freeLabelObject.SetActive(false);
        waitGroupObject.SetActive(false);
        costLabelObject.SetActive(true);
    }

    void OpenWait()
    {
        buttonSprite.spriteName = "UI_BTN_7";
        costValueLabel.cachedGameObject.SetActive(false);
        startLabelObject.SetActive(false);
        freeLabelObject.SetActive(false);
        waitGroupObject.SetActive(true);
        costLabelObject.SetActive(false);
        // The countdown keeps the wait label current and switches to the start state on its own
        // when time runs out.
        StartCoroutine(WaitTimeCoroutine());
    }

    void OpenFree()
    {
        buttonSprite.spriteName = "UI_BTN_5";
        costValueLabel.cachedGameObject.SetActive(false);
        startLabelObject.SetActive(false);
        freeLabelObject.SetActive(true);
        waitGroupObject.SetActive(false);
        costLabelObject.SetActive(false);
    }

    /// <summary>
    /// Each pass recomputes the remaining time and shows whole minutes when over one minute, whole
    /// seconds otherwise. E.g. 150 s left shows "2m" and 45 s shows "45s". It then waits one second
    /// and starts a fresh copy of itself, until nothing remains and OpenStart runs.
    /// </summary>
    IEnumerator WaitTimeCoroutine()
    {
        System.TimeSpan ts;
        long tick = GMSvData.UserSaveData.UIData.sculptData.dateTime.Ticks - UnbiasedTime.Instance.Now().Ticks;
        if (tick > 0)
        {
            ts = new System.TimeSpan(tick);
            if (ts.TotalMinutes > 1)
            {
                waitTimeLabel.text = (int)ts.TotalMinutes + "m";
            }
            else if (ts.TotalSeconds > 0)
            {
                waitTimeLabel.text = (int)ts.TotalSeconds + "s";
            }
            yield return new WaitForSeconds(1);
            StartCoroutine(WaitTimeCoroutine());
        }
        else
        {
            OpenStart();
        }
    }
}
