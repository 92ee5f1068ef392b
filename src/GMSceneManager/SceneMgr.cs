/*
 * Singleton that ties the PLAY, UI and BATTLE scenes together. Whichever scene's Awake registers
 * first starts an additive load of another. Each finished load either starts the next missing
 * scene or, once all three are registered, runs their Init in play, UI, battle order while a
 * loading label counts up. The static accessors then let every scene reach the others.
 */
using GMUI;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GMSceneManager
{
    public class SceneMgr
    {
        static SceneMgr _instance = null;

        private SceneMgr()
        {
        }

        /// <summary>
        /// The first access also keeps the screen awake and switches to fullscreen 800x1280.
        /// </summary>
        public static SceneMgr Instance
        {
            get
            {
                if (_instance == null)
                {
                    Screen.sleepTimeout = SleepTimeout.NeverSleep;
                    Screen.SetResolution(800, 1280, true);
                    _instance = new SceneMgr();

                }
                return _instance;
            }
        }

        // 씬 초기화 ////////////////////////////////////////////////////////
        private GMPlayScene _playScene;
        private GMUIScene _uiScene;
        private GMBattleScene _battleScene;
        
        public static bool isAction = false;
        public static void InitPlayScene(GMSceneBase scene)
        {
            Instance._playScene = (GMPlayScene)scene;

            // When battle registered first, its PLAY load chains on to UI itself.
            if (Instance._uiScene == null && Instance._battleScene == null)
            {
                scene.StartCoroutine(Instance.LoadScene("UI"));
            }
        }

        public static void InitUIScene(GMSceneBase scene)
        {
            Instance._uiScene = (GMUIScene)scene;

            if (Instance._playScene == null)
            {
                scene.StartCoroutine(Instance.LoadScene("PLAY"));
            }
        }

        public static void InitBattleScene(GMSceneBase scene)
        {
            Instance._battleScene = (GMBattleScene)scene;

            if (Instance._playScene == null)
            {
                scene.StartCoroutine(Instance.LoadScene("PLAY"));
            }
        }

        IEnumerator LoadScene(string SceneName)
        {
            AsyncOperation asycOP = SceneManager.LoadSceneAsync(SceneName, LoadSceneMode.Additive);

            if (GMLoadingUI._loadingUI == null)
            {
                MyUtil.UnityResources.Instantiate<GMLoadingUI>("Prefab/UI Root - Loading");
            }

            float countCnt = 0;
            if (_playScene != null)
            {
                ++countCnt;
            }
            if (_uiScene != null)
            {
                ++countCnt;
            }
            if (_battleScene != null)
            {
                ++countCnt;
            }

            // 로드 도중
            while (!asycOP.isDone)
            {
                yield return null;
                // Scenes already registered count as finished thirds of a 97% bar: with one
                // registered and progress 0.5, the label shows (1 + 0.5) / 3 * 97 = 48%; the Init
                // steps below set 97 to 100.
                GMLoadingUI._loadingUI.label.text = ((int)(((countCnt + asycOP.progress) / 3 ) * 97)).ToString() + "%";
            }

            // 로드후 프로그램 호출 순서 지정
            yield return null;

            // The Inits run a frame apart in this order, so UI and battle initialize after the
            // play scene. Starting from PLAY the chain loads UI, then BATTLE; starting from UI it
            // loads PLAY, whose Awake sees UI and loads nothing, then BATTLE.
            if (_playScene != null && _uiScene != null && _battleScene != null)
            {
                GMLoadingUI._loadingUI.label.text = 97.ToString() + "%";
                _playScene.Init();

                yield return null;
                GMLoadingUI._loadingUI.label.text = 98.ToString() + "%";
                _uiScene.Init();

                yield return null;
                GMLoadingUI._loadingUI.label.text = 99.ToString() + "%";
                _battleScene.Init();

                yield return null;
                GMLoadingUI._loadingUI.label.text = 100.ToString() + "%";

                yield return null;
                Object.Destroy(GMLoadingUI._loadingUI.gameObject);
                GMLoadingUI._loadingUI = null;
                _uiScene._imsiPanelAlpha.enabled = true;
                // The loaded party's dwarves were placed while the battle scene still showed: now they work.
                GMData.Player.party.SetWork(true);
            }
            else if (_battleScene == null)
            {
                // Later loads run as coroutines on the play scene, so it has to be registered by
                // this point.
                PlayScene.StartCoroutine(Instance.LoadScene("BATTLE"));
            }
            else if (_uiScene == null)
            {
                PlayScene.StartCoroutine(Instance.LoadScene("UI"));
            }

        }
        ////////////////////////////////////////////////////////////
        public static GMPlayScene PlayScene { get { return _instance._playScene; } }
        public static GMUIScene UiScene { get { return _instance._uiScene; } }
        public static GMBattleScene BattleScene { get { return _instance._battleScene; } }

        /// <summary>
        /// True only while the battle scene's object is inactive, no menu panel is open and no
        /// popup is shown; any exception, such as one from reading it before the scenes register,
        /// yields false.
        /// </summary>
        public static bool isWorkScene
        {
            get
            {
                try
                {
                    return !BattleScene.gameObject.activeSelf
                        && (UiScene._currentUI == null)
                        && !(Popup.Manager.PopupList.Count > 0);
                }
                catch
                {
                    return false;
                }
                
            }
        }
    }
}
