/*
 * Drives the player's skill buttons: each GMPlayerSkillSlot handles one skill type, and
 * GMPlayerSkillUI refreshes all of them. Timed skills run a countdown coroutine that re-reads the
 * remaining time every 0.3 s while Update fires auto-clicks, then loop a coroutine that redraws
 * the refresh gauge. The potion slot uses a roughly one-second cooldown and requires the TIRED
 * tutorial to be complete. The timer methods call StopAllCoroutines before starting, which also
 * ends any other coroutine on the slot.
 */
using System.Collections;
using UnityEngine;
using GMData;
using MyUtil;

public class GMPlayerSkillSlot : MonoBehaviour
{
    public UISprite _coolTimeSprite;
    public PLAYER_SKILL _cashSkillType;
    public UILabel _playTime;
    public GameObject _continuEffect;
    public UISprite _iconSprite;

    private int Level;
    private GMData.PlayerCashSKill DB;
    private Vector3 autoTouchPos = Vector3.zero;
    private bool isPlay;
    private float oneSecChecked;

    void Start()
    {
        // Viewport (0.5, 0.7) is the horizontal centre, 70% up the UI camera's view; auto-clicks
        // land there.
        autoTouchPos = GMSceneManager.SceneMgr.UiScene._cam.ViewportToWorldPoint(new Vector3(0.5f, 0.7f, 0f));
        _coolTimeSprite.fillAmount = 0f;
    }

    void OnEnable()
    {
        // Deactivating the object stops its coroutines, so enabling restarts the timer; since that
        // call stops all coroutines, the potion cooldown is restarted afterwards whenever its
        // gauge is still above zero.
        SetContinuTImer();

        if(_cashSkillType == PLAYER_SKILL.RESURRECTION_PSTN && _coolTimeSprite.fillAmount > 0f)
        {
            StartCoroutine(PstnCooltimeCoroutine());
        }
    }

    void Update()
    {
        if (isPlay)
        {
            PlaySkill();
        }
    }

    void PlaySkill()
    {
        switch (_cashSkillType)
        {
            case PLAYER_SKILL.AUTO_CLICK:

                // Fires one auto-mining tap per 0.2 s of accumulated frame time, about five per
                // second; time past 0.2 s in the firing frame is dropped.
                oneSecChecked += Time.deltaTime;
                if(oneSecChecked >= 0.2f)
                {
                    oneSecChecked = 0f;
                    GMSceneManager.SceneMgr.UiScene.MiningAuto(autoTouchPos);
                }

                break;
        }
    }

    void EndSkill()
    {
        switch (_cashSkillType)
        {
            case PLAYER_SKILL.GAME_SPEED_UP:
                // Undoes the doubled animation speed set by Clk_GameSpdUp.
                GMData.Player.party.partyAnimationSpd = 1f;
                GMData.Player.AllDwarfStatsRefresh();
                break;
        }
    }

    public void Refresh()
    {
        if (_cashSkillType == PLAYER_SKILL.NONE)
        {
            gameObject.SetActive(false);
        }
        else if (_cashSkillType == PLAYER_SKILL.RESURRECTION_PSTN)
        {
            // The potion slot shows the potion count with group separators, hides its message
            // label, and greys the icon until the TIRED tutorial is complete; with no tutorial
            // data the colour is left as it is.
            _playTime.text = GMData.Player.POTION.Count.ToString("n0");
            GMTutorialManager.TutorialTermsData temp = GMTutorialManager.GetTutorialData(GMTutorialManager.TutorialTermsType.TIRED);
            _continuEffect.GetComponent<UILabel>().alpha = 0;
            if (temp != null)
            {
                if (temp.COMPLETE)
                {                    
                    _iconSprite.color = Color.white;
                }
                else
                {                    
                    _iconSprite.color = Color.gray;
                }
            }
        }
        else
        {
            DB = GMDBData.instance._playerSkillLoader.GetPlayerCashSkill(_cashSkillType);
            // Any timed type other than auto-click reads the game-speed level; level 0 hides the
            // slot.
            Level = (_cashSkillType == PLAYER_SKILL.AUTO_CLICK) ? GMData.Player.AutoClickSkill.LEVEL : GMData.Player.GameSpeedSkill.LEVEL;
            gameObject.SetActive(Level > 0);

            if (Level > 0)
            {
                // Levels start at 1 while skilldata is zero-based, so level 3 uses entry 2.
                _iconSprite.spriteName = DB.skilldata[Level - 1].skill_ID;

                switch (_cashSkillType)
                {
                    case PLAYER_SKILL.AUTO_CLICK:
                        SetContinuEffect(GMData.Player.Playdata.autoClickSkill.ContinueTime > 0);
                        break;

                    case PLAYER_SKILL.GAME_SPEED_UP:
                        SetContinuEffect(GMData.Player.Playdata.gameSpd.ContinueTime > 0);
                        break;
                }
            }
        }
    }

    void SetContinuEffect(bool active)
    {
        if ((_continuEffect != null) && (_playTime != null))
        {
            _continuEffect.SetActive(active);
            _playTime.gameObject.SetActive(active);
        }
    }

    void SetContinuTImer()
    {
        // Level stays 0 until Refresh has run for a timed skill, so before that this only stops
        // coroutines.
        StopAllCoroutines();
        if (Level > 0)
        {
            switch (_cashSkillType)
            {
                case PLAYER_SKILL.AUTO_CLICK:
                    StartCoroutine(ContinuTimeDrawCoroutnie(GMData.Player.Playdata.autoClickSkill.ContinueTime));
                    break;

                case PLAYER_SKILL.GAME_SPEED_UP:
                    StartCoroutine(ContinuTimeDrawCoroutnie(GMData.Player.Playdata.gameSpd.ContinueTime));
                    break;
            }
        }
    }

    void SetRefreshTimer()
    {
        StopAllCoroutines();
        switch (_cashSkillType)
        {
            case PLAYER_SKILL.AUTO_CLICK:
                StartCoroutine(RefreshTimeDrawCoroutnie(GMData.Player.Playdata.autoClickSkill.RefreshTime));
                break;

            case PLAYER_SKILL.GAME_SPEED_UP:
                StartCoroutine(RefreshTimeDrawCoroutnie(GMData.Player.Playdata.gameSpd.RefreshTime));
                break;
        }
    }

    IEnumerator ContinuTimeDrawCoroutnie(float continueTime)
    {
        if (continueTime > 0)
        {
            // Formats seconds as HH:MM:SS: 3725 s gives 1 hour, 62 % 60 = 2 minutes and 5 seconds,
            // shown as 01:02:05.
            int hour = (int)(continueTime / 3600f);
            int min = (int)((continueTime / 60f) % 60);
            int sec = (int)(continueTime % 60);

            if(_playTime != null)
            {
                _playTime.text = string.Format("{0}:{1}:{2}", hour.ToString("D2"), min.ToString("D2"), sec.ToString("D2"));
            }

            isPlay = true;
            yield return new WaitForSeconds(0.3f);
            // Restarts with a fresh read of the remaining time; this coroutine does not decrease
            // it.
            SetContinuTImer();
        }
        else
        {
            // At zero, auto-clicking stops, the effect hides, the refresh gauge starts and the
            // skill's effect is undone.
            isPlay = false;
            SetContinuEffect(false);
            SetRefreshTimer();
            EndSkill();            
        }
    }

    IEnumerator RefreshTimeDrawCoroutnie(float refreshTime)
    {
        yield return null;
        // The gauge is the remaining refresh time over the level's full refresh time, so 30 of 120
        // s gives 0.25; it redraws each frame until another StopAllCoroutines call replaces it.
        _coolTimeSprite.fillAmount = refreshTime / DB.skilldata[Level - 1].Refresh_time;

        SetRefreshTimer();
    }

    public void Clk_AutoSkill()
    {
        if(GMData.Player.Playdata.autoClickSkill.Use() == true)
        {
            // Refresh must run first so Level and DB are set before the timer checks Level.
            Refresh();
            SetContinuTImer();
        }
    }

    public void Clk_GameSpdUp()
    {
        if (GMData.Player.Playdata.gameSpd.Use() == true)
        {
            Refresh();
            SetContinuTImer();
            GMData.Player.party.partyAnimationSpd = 2f;
            Character[] charArr = GMData.Player.party.GetPartyList;

            for (int i = 0; i < charArr.Length; i++)
            {
                if (charArr[i] != null && charArr[i].DWARF != null)
                {
                    // Stats are refreshed before the animator speed is taken from minerSpeed, so
                    // the speed uses the refreshed value.
                    charArr[i].DWARF._character.StatsRefresh();
                    charArr[i].DWARF._animator.speed = charArr[i].DWARF._character.currentStats.minerSpeed;
                }
            }
        }        
    }

    public void Clk_ChangeGem()
    {

    }

    public void Clk_ChangeMineral()
    {

    }

    public void Clk_POTION()
    {
        GMTutorialManager.TutorialTermsData temp = GMTutorialManager.GetTutorialData(GMTutorialManager.TutorialTermsType.TIRED);
        // A missing tutorial record does nothing and an incomplete tutorial flashes the message;
        // once the tutorial is done, a potion is used only when at least one is held.
        if (temp != null)
        {
            if (temp.COMPLETE == true)
            {
                if (GMData.Player.POTION.Count > 0)
                {
                    _coolTimeSprite.fillAmount = 1.0f;
                    GMData.Player.POTION.Use(1);
                    GMData.Player.AllDwarfResurrection();
                    GMData.Player.AllDwarfStatsRefresh(true);
                    Refresh();
                    StartCoroutine(PstnCooltimeCoroutine());
                }
            }
            else
            {
                PstnNotUseMessageLabelEffect();
            }
        }
    }

    IEnumerator PstnCooltimeCoroutine()
    {
        float f = 0.0f;
        // The collider is off while the gauge drains, blocking taps; the gauge is 1 minus elapsed
        // time, so the loop ends after about 0.95 s.
        gameObject.GetComponent<BoxCollider>().enabled = false;

        while ((_coolTimeSprite.fillAmount > 0.05F))
        {
            _coolTimeSprite.fillAmount = 1 - (f + (Time.deltaTime));
            f = f + Time.deltaTime;
            yield return null;
        }

        gameObject.GetComponent<BoxCollider>().enabled = true;
        _coolTimeSprite.fillAmount = 0.0f;
    }

    void PstnNotUseMessageLabelEffect()
    {
        // For this slot _continuEffect carries the UILabel that Refresh hides; it fades in over 1
        // s, then the end step fades it out over 1 s after a 1 s hold, with no further callback.
        TweenAlpha tw = TweenAlpha.Begin(_continuEffect, 1.0f, 1.0f);
        tw.delay = 0.0f;
        tw.eventReceiver = this.gameObject;
        tw.callWhenFinished = "PstnNotUseMessageLabelEffectEnd";
    }

    void PstnNotUseMessageLabelEffectEnd()
    {
        TweenAlpha tw = TweenAlpha.Begin(_continuEffect, 1.0f, 0.0f);
        tw.delay = 1.0f;
        tw.eventReceiver = null;
        tw.callWhenFinished = string.Empty;
    }
}

public class GMPlayerSkillUI : MonoBehaviour
{
    public UIGrid grid;
    public GMPlayerSkillSlot[] slotList;

    public void Refresh()
    {
        for (int i = 0; i < slotList.Length; i++)
        {
            slotList[i].Refresh();
        }
    }
}
