/*
 * Root of the UI scene. It registers with SceneMgr and builds the hidden popups. In initialize it
 * links each menu panel from _uiList, loads the save data and refreshes the HUD. At most one menu
 * panel is tracked in _currentUI; OpenUI and CloseUI swap it, pausing the party's work and the
 * mining area while a panel is shown. Touch mining and sculpting are rate-limited by touchTime,
 * which Update advances. Update also maps the back key to closing the top popup or the open panel,
 * or to opening the exit popup.
 */
using GMData;
using GMLocal;
using GMSceneManager;
using GMUI;
using MyUtil;
using Popup;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GMUIScene : GMSceneBase
{
    public UIRoot _uiRoot;
    public Camera _cam;

    // 좌측 상단 UI//////////////////////
    public GMUI.PlayerInfoUI playerInfo;
    public GMUI.MaterialInfo materialInfo;
    public GMUI.MoneyInfoUI moneyInfo;
    /////////////////////////

    // 하단 메뉴 UI //////////////////
    public GameObject[] _battleHideObject;
    public GameObject _closeObject;

    public GameObject _MinningArea;

    private GMMyInfo _myInfoUI;
    private GMInventory _InventoryUI;
    private GMParty _partyUI;
    private GMSmithy _SmithyUI;
    private GMAchivement _AchivementUI;
    private GMShop _ShopUI;
    private GMMinimap _Minimap;
    private GMAdsUI _AdsUI;

    /// <summary>
    /// The open menu panel, or null when the HUD is free; Battle, isWorkScene and the back key all
    /// read it.
    /// </summary>
    [HideInInspector]
    public GMUIBase _currentUI;

    public GameObject _popupLockObject;
    public UIPanel _popupPanel;
    
    public List<UILinker> _uiList = new List<UILinker>();
    public List<Transform> _popupPrefab = new List<Transform>();
    /// <summary>
    /// Hidden popup instances made in Awake and searched by FindPopup.
    /// </summary>
    private List<Popup.GMPopupBase> _popupInfo = new List<Popup.GMPopupBase>();

    /// <summary>
    /// Hidden while a panel is open and shown again by CloseUI; null entries are skipped.
    /// </summary>
    public GameObject[] UIOpenHideObjects;

    public GMDwarfTalk _talkUIManager;

    public GMHotkey_Mine _hotkey_Mine;

    public GMHospitalUI _hospitalUI;

    public GMNotifyUI _notifyUI;

    public GMPlayerSkillUI _playerSkillUI;

    public LocalChange UITItleLocal;
    public GameObject UITItleObject;

    public TweenAlpha _imsiPanelAlpha;
    public UIGrid _bottomTGrid;

    public GameObject miningTouchArea;
    public GameObject sculptTouchArea;
    public GMSculptUI sculptUI;
    public LocalChange minimapName;
    public GMServerPushItem serverPushItem;
    public GMUI.AttributeRelationship attributeRelationship;
    public void TEST_ADCOLOTY_TEST_R()
    {
        AndroidJavaClass cs = new AndroidJavaClass(".MainActivity");
        if (cs != null)
        {
            cs.Call("MolPlay", 0);
        }
        else
        {
            cs = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

            AndroidJavaObject activity = cs.GetStatic<AndroidJavaObject>("currentActivity");
            if (activity != null)
            {
                activity.Call("MolPlay", 1);
            }
        }
    }
    public void TEST_ADCOLOTY_TEST_P()
    {
    }
    float touchTime = 0;
    /// <summary>
    /// Accepts a touch only after more than 0.05 s have passed since the last accepted one, then
    /// restarts the count; at 60 fps that is every third or fourth frame.
    /// </summary>
    public bool istouchOK()
    {
        if (touchTime > 0.05f)
        {
            touchTime = 0;
            return true;
        }

        return false;
    }
    /// <summary>
    /// Registering lets SceneMgr start loading PLAY if it is not up yet. Each popup prefab is
    /// instantiated under _popupPanel and hidden; prefabs without a GMPopupBase are skipped.
    /// </summary>
    void Awake()
    {
        GMSceneManager.SceneMgr.InitUIScene(this);
        Popup.Manager.Init(_popupLockObject, _popupPanel);
        
        _popupInfo.Clear();
        for (int i = 0; i < _popupPrefab.Count; ++i)
        {
            Popup.GMPopupBase UIPopupTest = MyUtil.UnityResources.Instantiate<Popup.GMPopupBase>(_popupPrefab[i], _popupPanel.cachedTransform);
            if (UIPopupTest != null)
            {
                UIPopupTest.gameObject.SetActive(false);
                _popupInfo.Add(UIPopupTest);
            }
        }
        sculptTouchArea.SetActive(false);

        _bottomTGrid.enabled = true;
        _bottomTGrid.Reposition();
    }

    /// <summary>
    /// Returns the first popup of the given type, or null.
    /// </summary>
    public GMPopupBase FindPopup(POPUP_TYPE type)
    {
        return _popupInfo.Find(x => x._popupType == type);
    }

    /// <summary>
    /// Runs through SceneMgr after the play scene's Init and before the battle scene's. CloseUI
    /// first resets the panel state, close button and title before any panel is linked.
    /// </summary>
    protected override void initialize()
    {
        CloseUI();
        
        RefreshUI();
        materialInfo.Init(this);

        for (int i = 0; i < _uiList.Count; ++i)
        {
            // Option has no field, and an unlisted type sets none; every linked panel is still
            // initialized and hidden below.
            switch (_uiList[i].type)
            {
                case UILinker.TYPE.MyInfo:
                    _myInfoUI = (GMMyInfo)_uiList[i].ui;
                    break;
                case UILinker.TYPE.Inventory:
                    _InventoryUI = (GMInventory)_uiList[i].ui;
                    break;
                case UILinker.TYPE.Party:
                    _partyUI = (GMParty)_uiList[i].ui;
                    break;
                case UILinker.TYPE.Smithy:
                    _SmithyUI = (GMSmithy)_uiList[i].ui;
                    break;
                case UILinker.TYPE.Achivement:
                    _AchivementUI = (GMAchivement)_uiList[i].ui;
                    break;
                case UILinker.TYPE.Shop:
                    _ShopUI = (GMShop)_uiList[i].ui;
                    break;
                case UILinker.TYPE.Option:
                    break;
                case UILinker.TYPE.Mimimap:
                    _Minimap = (GMMinimap)_uiList[i].ui;
                    break;
                case UILinker.TYPE.ADS:
                    _AdsUI = (GMAdsUI)_uiList[i].ui;
                    break;
            }

            if (_uiList[i].ui != null)
            {
                _uiList[i].Init();
                _uiList[i].ui.gameObject.SetActive(false);
            }
        }

        _closeObject.SetActive(false);

        if (_playerSkillUI != null)
        {
            _playerSkillUI.Refresh();
        }
        
        UITItleObject.SetActive(false);

        // Save data is loaded only after the panels are linked, then the skill, dwarf and material
        // displays are refreshed from it.
        GMSvData.UserSaveData.Load();        
        GMSceneManager.SceneMgr.UiScene._playerSkillUI.Refresh();
        GMMapMaker.Instance.DwarfRefresh();
        materialInfo.Refresh();


        for(int i = 0; i < helpMessage.Length; ++i)
        {
            helpMessage[i].OnInit();
        }
    }

    public GMHelpMessage[] helpMessage;

    /// <summary>
    /// Opens every help message of the given type; null entries are skipped.
    /// </summary>
    public void OpenhHelpMessageUI(GMData.HelpMessageData.TYPE type)
    {
        for (int i = 0; i < helpMessage.Length; ++i)
        {
            if (helpMessage[i] != null)
                if (helpMessage[i].TYPE == type)
                    helpMessage[i].OnOpen();
        }
    }

    /// <summary>
    /// btnName must be part of some bottom button's name, or Find returns null and the call throws;
    /// the first match is toggled and the grid repositioned.
    /// </summary>
    public static void SetBottomMenuButton(string btnName, bool isActive)
    {
        SceneMgr.UiScene._bottomButton.Find(x => x.name.Contains(btnName)).gameObject.SetActive(isActive);
        SceneMgr.UiScene._bottomTGrid.Reposition();
    }

    // Left Top
    public void Clk_MaterialInfo()
    {
        materialInfo.Click();
    }
    public void MoneyRefresh()
    {
        moneyInfo.Refresh();
    }

    public void PlayerRefresh()
    {
        playerInfo.Refresh();
    }
    public void MapNameRefresh()
    {
        minimapName.SetID(Player.Playdata.StageLocalID, LocalChange.LocalTarget.UI);
    }

    public void HotkeyRefresh()
    {
        _hotkey_Mine.Refresh();
    }
    /// <summary>
    /// A touch that passes the gate spawns the particle at the touched point and makes a sculpt
    /// with the player's touch attack.
    /// </summary>
    public void SculptTouch()
    {
        if (istouchOK())
        {
            MiningEffect(_cam.ScreenToWorldPoint(Input.mousePosition));
            GMSculptMgr.MakeSculpt(Player.Playdata.touchAttack);
            touchTime = 0;         
        }
    }
    public GMTouchGodHandUI godHand;
    /// <summary>
    /// Does nothing on a throttled touch or when the current pattern or its random touch block is
    /// missing. A hit block is mined with the player's touch attack and gets a mining effect.
    /// godHand is shown if it is hidden and touchGodHand is set, and a touch particle appears at
    /// the touched world point.
    /// </summary>
    public void Mining()
    {
        if (istouchOK())
        {
            GMPattern map = GMMapMaker.CurrentPattern;

            if (map != null)
            {
                GMBlock b = map.RandomBlock_touchBlock;
                if (b != null)
                {
                    b.Mining(null, Player.Playdata.touchAttack, true);

                    GMMiningEffect spawn = GMSpawn.GetSpawn<GMMiningEffect>("MiningEffect");
                    if (spawn != null)
                    {
                        spawn.PlayEffect(b._thisTRS.position, false);
                    }

                    if(!godHand.gameObject.activeSelf && GMTouchGodHandUI.touchGodHand)
                    {
                        godHand.gameObject.SetActive(true);
                    }                       

                    MiningEffect(_cam.ScreenToWorldPoint(Input.mousePosition));
                }
            }

            touchTime = 0;
        }
    }

    /// <summary>
    /// Works like a touch hit, but without the touchTime gate or godHand; the mining effect gets
    /// true as its second flag, and the particle appears at effectPos.
    /// </summary>
    public void MiningAuto(Vector3 effectPos)
    {
        GMPattern map = GMMapMaker.CurrentPattern;
        if (map != null)
        {
            GMBlock b = map.RandomBlock_touchBlock;
            if (b != null)
            {
                b.Mining(null, Player.Playdata.touchAttack, true);
                GMMiningEffect spawn = GMSpawn.GetSpawn<GMMiningEffect>("MiningEffect");
                if (spawn != null)
                {
                    spawn.PlayEffect(b._thisTRS.position, true);
                }
                MiningEffect(effectPos);
            }
        }
    }

    void MiningEffect(Vector3 pos)
    {
        GMParticleEffect effect = GMSpawn.GetSpawn<GMParticleEffect>("Touch Particle");
        if (effect != null)
        {
            effect.gameObject.SetActive(true);
            effect.trs.position = pos;
        }
    }

    /// <summary>
    /// While a menu panel is open, the hide objects are left as they are.
    /// </summary>
    public void Battle(bool isActive)
    {
        if (_currentUI == null)
        {
            for (int i = 0; i < _battleHideObject.Length; ++i)
            {
                _battleHideObject[i].SetActive(!isActive);
            }
        }
    }

    public void RefreshUI()
    {
        MoneyRefresh();
        PlayerRefresh();
        MapNameRefresh();
        if (_currentUI != null)
        {
            _currentUI.RefreshUI();
        }
    }

    public void Clk_MyInfo()
    {
        OpenUI(_myInfoUI);
        // Each menu click opens its panel and, at one saved tutorial step with the tutorial open,
        // advances the tutorial.
        if (GMTutorialManager.TutoriaSaveID == 8
            && Player.isTutorialOpen)
            GMTutorialManager.OnPlaySceneTutorial();

    }
    public void Clk_Inventory()
    {
        OpenUI(_InventoryUI);
        if ( GMIntro.isIntroSceneStart && GMTutorialManager.TutoriaSaveID == 3
            && Player.isTutorialOpen)
            GMTutorialManager.OnPlaySceneTutorial();
    }

    public void Clk_Party()
    {
        // The party panel cannot open at tutorial steps 3 and 4.
        if (GMTutorialManager.TutoriaSaveID == 3
            || GMTutorialManager.TutoriaSaveID == 4)
        {
            return;
        }

        OpenUI(_partyUI);
        // && binds tighter than ||, so this matches step 2 at any level, or step 12 only at level
        // 15.
        if (GMTutorialManager.TutoriaSaveID == 2
            || GMTutorialManager.TutoriaSaveID == 12 && Player.Playdata.LEVEL == 15)
        {
            if (Player.isTutorialOpen)
                GMTutorialManager.OnPlaySceneTutorial();        
        }
    }
    public void Clk_Smithy()
    {
        OpenUI(_SmithyUI);
        if(GMTutorialManager.TutoriaSaveID == 9
            && Player.isTutorialOpen)
            GMTutorialManager.OnPlaySceneTutorial();
    }
    public void Clk_Achivement()
    {
        // During the intro tutorial, before step 7, this button and the option, minimap and ads
        // buttons do nothing.
        if (GMIntro.isIntroSceneStart && GMTutorialManager.IsTutorialPlay
            && GMTutorialManager.TutoriaSaveID < 7)
            return;

        OpenUI(_AchivementUI);
    }

    public void Clk_Shop()
    {
        OpenUI(_ShopUI);
        if (GMTutorialManager.TutoriaSaveID == 11
            && Player.isTutorialOpen)
            GMTutorialManager.OnPlaySceneTutorial();
    }

    public void Clk_Option()
    {
        if (GMIntro.isIntroSceneStart && GMTutorialManager.IsTutorialPlay
            && GMTutorialManager.TutoriaSaveID < 7)
            return;

        Popup.Manager.Open(POPUP_TYPE.OPTION);
    }

    public void Clk_Minimap()
    {
        if (GMIntro.isIntroSceneStart && GMTutorialManager.IsTutorialPlay
            && GMTutorialManager.TutoriaSaveID < 7)
            return;

        OpenUI(_Minimap);
        GMTutorialManager.OnNextTermsTutorial(GMTutorialManager.TutorialTermsType.MAP2);
    }

    public void Clk_Ads()
    {
        if (GMIntro.isIntroSceneStart && GMTutorialManager.IsTutorialPlay
            && GMTutorialManager.TutoriaSaveID < 7)
            return;

        OpenUI(_AdsUI);
    }

    /// <summary>
    /// Picks the title key by comparing _currentUI, which OpenUI has just set to ui; the minimap
    /// has no key, and its title object stays hidden.
    /// </summary>
    void SetUITItle(GMUIBase ui)
    {
        if (_currentUI == _myInfoUI)
        {
            UITItleLocal.SetID("UI_MENU_PLAYER", LocalChange.LocalTarget.UI);
        }
        else if (_currentUI == _partyUI)
        {
            UITItleLocal.SetID("UI_PARTY_TITLE", LocalChange.LocalTarget.UI);
        }
        else if (_currentUI == _InventoryUI)
        {
            UITItleLocal.SetID("UI_INVEN_TITLE", LocalChange.LocalTarget.UI);
        }
        else if (_currentUI == _AchivementUI)
        {
            UITItleLocal.SetID("UI_TITLE_ACHIEVEMENT", LocalChange.LocalTarget.UI);
        }
        else if (_currentUI == _ShopUI)
        {
            UITItleLocal.SetID("UI_TITLE_SHOP", LocalChange.LocalTarget.UI);
        }
        else if (_currentUI == _SmithyUI)
        {
            UITItleLocal.SetID("UI_ITEM_MAKE", LocalChange.LocalTarget.UI);
        }
        else if (_currentUI == _AdsUI)
        {
            UITItleLocal.SetID("UI_TITLE_ADS", LocalChange.LocalTarget.UI);
        }
    }

    /// <summary>
    /// The previous panel closes before the new one opens, and a null ui still closes it and hides
    /// UIOpenHideObjects. A non-null ui becomes current and gets its title, except the minimap. It
    /// opens with the close button, and party work and the mining area stop until CloseUI.
    /// </summary>
    void OpenUI(GMUIBase ui)
    {
        if (_currentUI != null)
        {
            _currentUI.Close();
            UITItleObject.SetActive(false);
        }

        if (ui != null)
        {
            _currentUI = ui;
            if (ui != GetMinimapUI)
            {
                UITItleObject.SetActive(true);
            }

            SetUITItle(ui);
            _currentUI.Open();

            _closeObject.SetActive(true);

            Player.party.SetWork(false);
            _MinningArea.SetActive(false);
        }

        for (int i = 0; i < UIOpenHideObjects.Length; ++i)
        {
            if (UIOpenHideObjects[i] != null)
                UIOpenHideObjects[i].SetActive(false);
        }
        }

    /// <summary>
    /// Closing by the button or the back key is blocked during the intro tutorial before step 6.
    /// </summary>
    public void Clk_CloseUI()
    {
        if (GMIntro.isIntroSceneStart
        && GMTutorialManager.IsTutorialPlay
        && GMTutorialManager.TutoriaSaveID < 6)
            return;
        
        CloseUI();
    }

    /// <summary>
    /// Undoes OpenUI: closes and forgets the panel, hides the close button and title, and restores
    /// party work, the mining area and UIOpenHideObjects; it also works with nothing open.
    /// </summary>
    public void CloseUI()
    {
        if (_currentUI != null)
        {
            _currentUI.Close();
        }
        
        _currentUI = null;
        _closeObject.SetActive(false);

        Player.party.SetWork(true);
        _MinningArea.SetActive(true);
        for (int i = 0; i < UIOpenHideObjects.Length; ++i)
        {
            if (UIOpenHideObjects[i] != null)
                UIOpenHideObjects[i].SetActive(true);
        }

        UITItleObject.SetActive(false);
    }

    public GMMyInfo GetMyInfoUI{ get { return _myInfoUI; } }
    public GMInventory GetInventoryUI { get { return _InventoryUI; } }
    public GMParty GetPartyUI { get { return _partyUI; } }
    public GMSmithy GetSmithyUI { get { return _SmithyUI; } }
    public GMAchivement GetAchivementUI { get { return _AchivementUI; } }
    public GMShop GetShopUI { get { return _ShopUI; } }
    public GMMinimap GetMinimapUI { get { return _Minimap; } }
    public GMAdsUI GetAdsUI { get { return _AdsUI; } }

    public List<GameObject> _bottomButton = new List<GameObject>();

    /// <summary>
    /// touchTime grows every frame and feeds istouchOK.
    /// </summary>
    public void Update()
    {
        touchTime += Time.deltaTime;

        if (!Player.isTutorialOpen)
        {
            // The back key is ignored while the tutorial is open. It closes the top popup only if
            // that popup allows escape. Otherwise it opens the game-end popup when no panel is
            // shown, or closes the panel through the tutorial-gated Clk_CloseUI.
            if (Input.GetKeyDown(KeyCode.Clear) || Input.GetKeyDown(KeyCode.Escape))
            {
                if (Popup.Manager.PopupList.Count > 0)
                {
                    GMPopupBase currentPopup = Popup.Manager.PopupList.Peek();
                    if (currentPopup != null)
                    {
                        if (currentPopup.EscapeKey)
                            Popup.Manager.Close();
                    }
                }
                else if (_currentUI == null)
                {
                    Popup.Manager.Open(POPUP_TYPE.GameEnd);
                }
                else
                {
                    Clk_CloseUI();
                }
            }
        }
    }
}
