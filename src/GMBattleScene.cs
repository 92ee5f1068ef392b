/*
 * Runs one battle at a time in a scene object that is active only while a battle is in progress.
 * OnRaidBattle and OnTutorialBattle set a flag and then call OnBattle, which sets up the
 * background and UI, stores the monster count and hands the fight to BattleManager. OnBattleEnd
 * and OnBattleEnd_BossLose hide the object and UI again and route to EndRaidBattle. That method
 * reads isRaid to apply raid results, then clears it, and may show a Chartboost interstitial.
 * Touch and skill clicks pass input on to BattleManager only after a set of guards.
 */
using GMBattle;
using GMData;
using GMSceneManager;
using GMSvData;
using Popup;
using UnityEngine;

public class GMBattleScene : GMSceneBase {

    public RuntimeAnimatorController _JormungandAnimator;
    public Transform[] battleEffect;
    public SpriteRenderer bgSpriteRenderer;
    public Camera _camera;
    public Camera _uiCamera;
    public BattleManager _battleManager;
    [HideInInspector]
    public bool isRaid = false;
    public bool tutorialTouchAttackLock = false;
    /// <summary>
    /// Holds the count as an encrypted string. BattleMonsterCount encrypts on every set and
    /// decrypts on every get.
    /// </summary>
    private string _battleMonsterCnt = string.Empty;

    public int BattleMonsterCount {
        get { return MyUtil.MyEncrypt.DecryptInt(_battleMonsterCnt); }
        set { _battleMonsterCnt = MyUtil.MyEncrypt.Encrypt(value); }
    }

    /// <summary>
    /// Sets a fixed camera aspect, registers this scene with SceneMgr and fills conditionDatalist
    /// with ten new ConditionData entries.
    /// </summary>
    void Awake()
    {
        _camera.aspect = 0.5620609f;

        GMSceneManager.SceneMgr.InitBattleScene(this);
        for(int i = 0, icount = 10; i < icount; ++i) {
            _battleManager.conditionDatalist.Add(new ConditionData());
        }
    }

    /// <summary>
    /// Does a linear search by exact name and returns the first match. It returns null when no
    /// effect has that name.
    /// </summary>
    public Transform FindBattleEffect(string prefabName) {
        for(int i = 0; i < battleEffect.Length; ++i) {
            if(battleEffect[i].name.Equals(prefabName)) {
                return battleEffect[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Hides the object after BattleManager.Init, so the activeSelf guard in OnBattle lets the
    /// first battle start.
    /// </summary>
    protected override void initialize()
    {
        _battleManager.Init();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// isRaid is set before OnBattle runs, and the raid always fights one monster. EndRaidBattle
    /// reads the flag later and resets it.
    /// </summary>
    public void OnRaidBattle(int monsterID) {
        isRaid = true;
        OnBattle(monsterID, 1);
    }

    /// <summary>
    /// The touch lock stays on until OnBattleEnd clears it. OnBattleEnd_BossLose does not clear it.
    /// </summary>
    public void OnTutorialBattle()
    {
        tutorialTouchAttackLock = true;
        OnBattle(60001, 2);
    }

    public void OnBattle(int MonsterID, int MonsterCnt)
    {
        // While a battle is running, the object is active, so a second call does nothing.
        if (!gameObject.activeSelf)
        {
            GMMapBackground currentMap = GMMapMaker.Instance.makeBackGround;
            bgSpriteRenderer.sprite = currentMap.BattleSprite;

            gameObject.SetActive(true);
            GMSceneManager.SceneMgr.UiScene.Battle(true);
            // The count is stored before BattleManager starts the fight.
            BattleMonsterCount = MonsterCnt;
            _battleManager.OnBattle(MonsterID, MonsterCnt);
            Sound.Manager.PlayBGM("BGM_Battle");

        }
    }

    public void OnBattleEnd(MonsterDB monDB)
	{
        gameObject.SetActive(false);
		GMSceneManager.SceneMgr.UiScene.Battle(false);

        // Non-boss wins resume dwarf work and save, but saving happens only once the tutorial save
        // ID is 7 or higher. Boss wins lock input with a popup, start the boss talk using the
        // current stage's talkID and play the boss death animation.
        if (!monDB.isBoss)
        { 
            GMData.Player.party.CheckedHospital();
            GMData.Player.party.DwarfWorkPlay();

            if (GMTutorialManager.TutoriaSaveID >= 7)
                UserSaveData.Save();
        }
        else {
            GMData.Player.party.CheckedHospital();
            Popup.Manager.Open(POPUP_TYPE.LOCK);
            GMSceneManager.SceneMgr.UiScene._talkUIManager.BossTalkStart(false, monDB.ID, GMMapMaker.CurrentBlockData.stageData.talkID);
            GMMapMaker.Instance.BossDieAni();
        }

        Sound.Manager.StopBGM();
        tutorialTouchAttackLock = false;
        // This runs for every win. When the battle was not a raid, only the ad check inside it has
        // any effect.
        EndRaidBattle(true);
    }

    /// <summary>
    /// Handles a boss loss. Outside a raid it opens the boss-end lock popup with the string
    /// argument shown. In a raid it hands off to EndRaidBattle(false) instead.
    /// </summary>
    public void OnBattleEnd_BossLose() {
        gameObject.SetActive(false);
        GMSceneManager.SceneMgr.UiScene.Battle(false);
        GMData.Player.party.CheckedHospital();
        Sound.Manager.ChangeBGM("BGM_1");

        if (!isRaid) {
            Popup.Manager.Open<string>(POPUP_TYPE.BOSS_END_LOCK, "N");
        }
        else {
            EndRaidBattle(false);
        }
    }

    /// <summary>
    /// In a raid, opens the minimap and its left tab and clears isRaid. It then runs the win or
    /// lose tutorial, and on a win the tutorial's callback is EndRaidWin.
    /// </summary>
    private void EndRaidBattle(bool isWin) {
        if (isRaid) {
            // Set before the raid tab opens, so its button shows the price that now applies.
            UserSaveData.UIData.dailyData.isClear = isWin;
            GMSceneManager.SceneMgr.UiScene.Clk_Minimap();
            GMSceneManager.SceneMgr.UiScene.GetMinimapUI.Clk_Left();
            isRaid = false;
            if (isWin) {
                GMTutorialManager.OnOpenTermsTutorial(GMTutorialManager.TutorialTermsType.DAILY_WIN, GMDBData.instance._tutorialLoader.DAILY_W,
                    EndRaidWin
                    );
            }
            else {
                // Stores the first monster's remaining health so that the next raid attempt can
                // use it. It is skipped when the list is empty.
                if (_battleManager._monsterList.Count > 0) {
                    UserSaveData.UIData.dailyData.bossLastHP = _battleManager._monsterList[0].Health;
                }
                GMTutorialManager.OnOpenTermsTutorial(GMTutorialManager.TutorialTermsType.DAILY_LOSE, GMDBData.instance._tutorialLoader.DAILY_L, null
                    );
            }
        }
        // Runs whether or not the battle was a raid. The ad is shown only if Chartboost has one
        // cached and the interval allows it, and the interval is refreshed afterwards.
        if(ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.Default)
            && AdsIntervalManager.Instance.isItPossibleToShowAds(eIntervalType.Full_Resurt))
        {
            AdsIntervalManager.Instance.PauseNow();
            CBAdsManager.Instance.Show();
            AdsIntervalManager.Instance.RefreshAdsInterval(eIntervalType.Full_Resurt);
        }
    }

    private void EndRaidWin() {
        // Grants and shows the raid's gathered items. Dwarf work resumes only after the popup closes.
        Popup.GMTakeItemPopup.takeItemArray = GMMinimapBot_Raid.takeItemList.ToArray();
        for (int i = 0; i < GMMinimapBot_Raid.takeItemList.Count; i++)
        {
            GMData.Player.TakeItem(GMMinimapBot_Raid.takeItemList[i].ID, GMMinimapBot_Raid.takeItemList[i].Cnt);
        }
        Popup.GMTakeItemPopup.completeFunc = GMData.Player.party.DwarfWorkPlay;
        Popup.Manager.Open(POPUP_TYPE.ITEM_TAKE);
    }

    public void Clk_TouchAttack()
    {
        // Attacks only when the UI allows touch, the tutorial lock is off, both combatants exist,
        // the player is active and the monster is idle.
        if(GMSceneManager.SceneMgr.UiScene.istouchOK() == true) {
            if(tutorialTouchAttackLock)
                return;

            if(_battleManager.currentMonster != null && _battleManager.currentPlayer)
            {
                if(!_battleManager.currentPlayer.gameObject.activeSelf)
                    return;
                GMBattleCharacter_Monster monster = _battleManager.currentMonster as GMBattleCharacter_Monster;
                if(monster != null) { 
                    if(monster.STATE == AnimationType.IDLE)
                    {
                        monster.TouchDamage(Player.Playdata.battleAttack);

                        // Spawns the touch effect under the UI camera. It is placed at the click
                        // position converted through that camera, with z forced to 0.
                        Transform tr = GMSpawn.GetSpawn<Transform>("Touch_battle");
                        tr.parent = _uiCamera.transform;
                        tr.localScale = Vector3.one;
                        Vector3 worldPosition = _uiCamera.ScreenToWorldPoint(Input.mousePosition);
                        worldPosition.z = 0f;
                        tr.position = worldPosition;
                        tr.gameObject.SetActive(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns early while the linked player's skill cooldown is above 0.
    /// </summary>
    public void Clk_Skill()
    {
        GMBattleCharacter_Dwarf dwarf = (GMBattleCharacter_Dwarf)_battleManager.currentPlayer;
        if(dwarf != null) {
            if(dwarf._link_player != null) {
                if(dwarf._link_player.battleSkillProc.CoolTime > 0) {
                    return;
                }
            }
        }
        // At tutorial step 4 the tutorial advances and the turn starts at once. Otherwise the
        // skill only waits for the dwarf.
        if(GMTutorialManager.IsTutorialPlay && GMTutorialManager.TutoriaSaveID == 4) {
            GMTutorialManager.OnPlaySceneTutorial();
            _battleManager.SkillWaitDwarf();
            _battleManager.TurnStart();
        }
        else {
            _battleManager.SkillWaitDwarf();
        }
    }
}
