/*
 * Plays one of four animated popups (level up, battle win, battle lose or battle start), and for
 * level-ups and wins can show reward items before a countdown closes it. Static openers fill the
 * shared AniData and popupItemArray and open the popup through Popup.Manager, win and lose after a
 * 1.5 s delay. Open grants the rewards and SetData starts the chosen animator; child
 * GMAnimationPopup_func objects then call OpenItemList_Levelup or OpenItemList_Win, whose fade-in
 * callback draws the items, and OnCloseTimer. Clk_Close runs the stored battle callback, tutorial
 * steps, the music change and help messages.
 */
using GMData;
using MyUtil;
using Sound;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Popup.AnimationPopupData;
using TYPE = Popup.AnimationPopupData.TYPE;

namespace Popup
{
    /// <summary>
    /// Carries the popup's kind plus, for battle results, the monster and the callback that
    /// Clk_Close hands it to.
    /// </summary>
    public class AnimationPopupData 
    {
        public enum TYPE
        {
            LEVEL_UP,
            BATTLE_WIN,
            BATTLE_LOSE,
            BATTLE_START
        }

        public TYPE Type;
        public MonsterDB monsterDB;
        public Action<MonsterDB> battleNextFunc;
    }

    public class GMAnimationPopup : GMPopupBase
    {
        public Transform itemSlotPrefab;
        public Animator levelUP;
        public Animator Win;
        public Animator Lose;
        public Animator BattleStart;
        public LocalChange LocalChange_lv;

        public UIPanel itemPanel;
        public UIGrid itemGrid;
        public UILabel timerLabel;

        public UISprite closeButotn;
        public UISprite closeButotn_shadow;
        public UIPanel lightPanel;

        private AnimationPopupData data;
        private List<GMInvenSlot> slotList = new List<GMInvenSlot>();

        /// <summary>
        /// Shared by all the static openers; each sets Type, the battle ones also set the monster
        /// and callback, and Clk_Close clears those two.
        /// </summary>
        public static AnimationPopupData AniData = new AnimationPopupData();
        private static TakeItemData[] popupItemArray = null;

        void Awake()
        {            
            // Creates one slot per existing child of the grid and hides each child, so the reward
            // list can hold at most as many items as the grid has children.
            Transform parent = itemGrid.transform;
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform obj = parent.GetChild(i);
                GMInvenSlot slot = MyUtil.UnityResources.Instantiate<GMInvenSlot>(this.itemSlotPrefab, obj);
                slotList.Add(slot);
                obj.gameObject.SetActive(false);
            }
        }
        public override void Open()
        {
            // Hides all four animators, so SetData has to follow Open for the chosen one to show.
            this.levelUP.gameObject.SetActive(false);
            this.Win.gameObject.SetActive(false);
            this.Lose.gameObject.SetActive(false);
            this.BattleStart.gameObject.SetActive(false);
            MyObject.SetGameObjectEnable(itemPanel, false);
            MyObject.SetGameObjectEnable(closeButotn, false);
            MyObject.SetGameObjectEnable(closeButotn_shadow, false);
            MyObject.SetGameObjectEnable(timerLabel, false);
            this.gameObject.SetActive(true);

            for (int i = 0; i < slotList.Count; i++)
            {
                slotList[i].Empty();
            }

            // Rewards are granted to the player here when the popup opens; the later item drawing
            // only displays them.
            if (popupItemArray != null)
            {
                for (int i = 0; i < popupItemArray.Length; i++)
                {
                    GMData.Player.TakeItem(popupItemArray[i].ID, popupItemArray[i].Cnt);
                }
            }
        }


        public override void SetData<T>(T t)
        {
            data = t as AnimationPopupData;

            switch (data.Type)
            {
                case AnimationPopupData.TYPE.BATTLE_START:
                    BattleStart.gameObject.SetActive(true);
                    BattleStart.SetInteger("State", 0);
                    break;
                case AnimationPopupData.TYPE.LEVEL_UP:
                    // Progress is saved only once the tutorial save ID has reached 14, and before the
                    // scene is marked busy (a busy scene is not saved).
                    if (GMTutorialManager.TutoriaSaveID >= 14)
                        GMSvData.UserSaveData.Save();
                    GMSceneManager.SceneMgr.isAction = true;
                    GMData.Player.party.DwarfForceStop(true);
                    GMData.Player.party.SetWork(false);
                    LocalChange_lv.Mix(new string[] { GMData.Player.Playdata.LEVEL.ToString() });    
                    levelUP.gameObject.SetActive(true);
                    levelUP.SetInteger("State", 0);
                    break;
                       
                case AnimationPopupData.TYPE.BATTLE_WIN:
                    Win.gameObject.SetActive(true);
                    Win.SetInteger("State", 0);
                    break;
                case AnimationPopupData.TYPE.BATTLE_LOSE:
                    Lose.gameObject.SetActive(true);
                    Lose.SetInteger("State", 0);
                    break;
            }
            // Layers the light above the item panel, which the OpenItemList methods set one above
            // the popup: with a popup depth of 10 the items sit at 11 and the light at 12.
            lightPanel.depth = this._panel.depth + 2;

            if(data.Type == TYPE.BATTLE_LOSE || data.Type == TYPE.BATTLE_WIN)
            {
                // Battle results silence the music; Clk_Close switches to BGM_1 for the same
                // types.
                Sound.Manager.StopBGM();
            }
        }

        public override void Close()
        {
            GMSceneManager.SceneMgr.isAction = false;
            // OnBattleLosePopup and OnBattleStart do not touch this array, so whatever is left
            // here is what their Open grants.
            popupItemArray = null;
            GMData.Player.party.DwarfWorkPlay();
            this.gameObject.SetActive(false);
        }

        public void OpenItemList_Levelup()
        {
            // Only the level-up path moves its animator to State -1 before fading the item list in
            // over 0.6 s; the finish callback draws the items.
            this.levelUP.SetInteger("State", -1);
            MyObject.SetGameObjectEnable(itemPanel, true);
            itemPanel.depth = this._panel.depth + 1;
            itemPanel.alpha = 0;
            TweenAlpha tw = TweenAlpha.Begin(itemPanel.gameObject, 0.6f, 1.0f);
            tw.eventReceiver = this.gameObject;
            tw.callWhenFinished = "LevelUP";
        }

        void LevelUP()
        {
            // Draws the level rewards already granted in Open.
            TakeItem(popupItemArray);
        }

        public void OpenItemList_Win()
        {
            MyObject.SetGameObjectEnable(itemPanel, true);
            itemPanel.depth = this._panel.depth + 1;
            itemPanel.alpha = 0;
            TweenAlpha tw = TweenAlpha.Begin(itemPanel.gameObject, 0.6f, 1.0f);
            tw.eventReceiver = this.gameObject;
            tw.callWhenFinished = "BattleItem";
        }

        void BattleItem ()
        {
            TakeItem(popupItemArray);
        }

        public static void OnLevelUpPopup()
        {
            AniData.Type = AnimationPopupData.TYPE.LEVEL_UP;
            // Looks up the reward row for the current level; with none, popupItemArray is null and
            // nothing is granted or drawn.
            AchiveLevelData chiveLevelData = GMDBData.instance._levelUpdataLoader.levelupItemList.Find(x => x.LEVEL == GMData.Player.Playdata.LEVEL);
            popupItemArray = chiveLevelData != null ? chiveLevelData.data.ToArray() : null;
            Popup.Manager.Open(POPUP_TYPE.ANIMATION_POPUP, AniData);
        }

        public static void OnBattleWInPopup(Action<MonsterDB> action, MonsterDB monsterDB, TakeItemData[] itemArray)
        {
            AniData.monsterDB = monsterDB;
            AniData.battleNextFunc = action;
            popupItemArray = itemArray;
            AniData.Type = AnimationPopupData.TYPE.BATTLE_WIN;
            // A static method has no MonoBehaviour of its own, so the 1.5 s delay runs on
            // GMMapMaker.Instance.
            GMMapMaker.Instance.StartCoroutine(WaitPopupCoroutine());
        }

        public static void OnBattleLosePopup(Action<MonsterDB> action, MonsterDB monsterDB)
        {
            AniData.monsterDB = monsterDB;
            AniData.battleNextFunc = action;
            AniData.Type = AnimationPopupData.TYPE.BATTLE_LOSE;
            GMMapMaker.Instance.StartCoroutine(WaitPopupCoroutine());
        }

        static IEnumerator WaitPopupCoroutine()
        {
            yield return new WaitForSeconds(1.5f);
            Popup.Manager.Open(POPUP_TYPE.ANIMATION_POPUP, AniData);
        }


        public static void OnBattleStart()
        {
            AniData.Type = AnimationPopupData.TYPE.BATTLE_START;
            Popup.Manager.Open(POPUP_TYPE.ANIMATION_POPUP, AniData);
        }
        
        #region 팝업닫힐때 오픈
        public void OnCloseTimer(int sec)
        {
            // Shows the seconds left and restarts the countdown; StopAllCoroutines keeps a single
            // countdown but also ends any other coroutine on this popup.
            MyObject.SetGameObjectEnable(timerLabel, true);
            timerLabel.text = sec.ToString();
            StopAllCoroutines();
            StartCoroutine(CountDownTimer(sec));

            MyObject.SetGameObjectEnable(closeButotn, true);
            MyObject.SetGameObjectEnable(closeButotn_shadow, true);
        }

        IEnumerator CountDownTimer(int sec)
        {
            yield return new WaitForSeconds(1);
            // Starting from 3 the label shows 3, 2, 1 and the popup closes one second after 1
            // appears; a start of 1 or less closes after one second.
            if ((sec - 1) > 0)
            {
                OnCloseTimer(sec - 1);
            }
            else
            {
                Clk_Close();
            }
        }
        #endregion

        void TakeItem (TakeItemData[] itemList)
        {
            StartCoroutine(ItemDrawCoroutine(itemList));
        }

        System.Collections.IEnumerator ItemDrawCoroutine(TakeItemData[] itemList)
        {
            

            // Hides every slot first so leftovers from a previous popup do not show.
            for (int i = 0; i < slotList.Count; i++)
            {
                MyObject.SetGameObjectEnable(slotList[i].transform.parent.gameObject, false);
            }

            itemGrid.enabled = true;
            itemGrid.Reposition();

            yield return null;
            if (itemList != null)
            {
                for (int i = 0; i < itemList.Length; i++)
                {
                    // Slots match items by index; each item gets its slot, then one frame passes
                    // and the grid repositions, so the rewards appear one per frame.
                    slotList[i].Init(itemPanel.depth, itemPanel.sortingOrder);
                    MyObject.SetGameObjectEnable(slotList[i].transform.parent.gameObject, true);
                    slotList[i].UIImageSlotID(itemList[i].ID, itemList[i].Cnt);
                    yield return null;

                    itemGrid.enabled = true;
                    itemGrid.Reposition();
                }

                yield return null;
                itemGrid.enabled = true;
                itemGrid.Reposition();

                GMInventory.RefreshInventory();
            }
            // The close buttons appear even when there are no items.
            MyObject.SetGameObjectEnable(closeButotn, true);
            MyObject.SetGameObjectEnable(closeButotn_shadow, true);
        }

        public void Clk_Close()
        {
            // The battle callback runs after closing and is then cleared, so a later popup cannot
            // call it again.
            Manager.Close();
            if (AniData.battleNextFunc != null)
            {
                AniData.battleNextFunc(AniData.monsterDB);
            }
            AniData.battleNextFunc = null;
            AniData.monsterDB = null;

            // Tutorial steps run only when level and save ID pair up: level 3 with 7, 5 with 8, 8
            // with 9, 10 with 11, 15 with 12, or a battle win with 6.
            if (GMTutorialManager.IsTutorialPlay)
            {
                switch (AniData.Type)
                {
                    case TYPE.LEVEL_UP:
                        if (GMData.Player.Playdata.LEVEL == 3) {
                            if (GMTutorialManager.TutoriaSaveID == 7){
                                GMTutorialManager.OnPlaySceneTutorial();
                            }
                        }
                        else if (GMData.Player.Playdata.LEVEL == 5)
                        {
                            if (GMTutorialManager.TutoriaSaveID == 8)
                            {
                                GMTutorialManager.OnPlaySceneTutorial();
                            }
                        }
                        else if (GMData.Player.Playdata.LEVEL == 8)
                        {
                            if (GMTutorialManager.TutoriaSaveID == 9)
                            {
                                GMTutorialManager.OnPlaySceneTutorial();
                            }                            
                        }
                        else if (GMData.Player.Playdata.LEVEL == 10)
                        {
                            if (GMTutorialManager.TutoriaSaveID == 11)
                            {
                                GMTutorialManager.OnPlaySceneTutorial();
                            }
                        }
                        else if (GMData.Player.Playdata.LEVEL == 15)
                        {
                            if (GMTutorialManager.TutoriaSaveID == 12)
                            {
                                GMTutorialManager.OnPlaySceneTutorial();
                            }
                        }
                        
                        break;
                    case TYPE.BATTLE_WIN:
                        if (GMTutorialManager.TutoriaSaveID == 6)
                        {
                            GMTutorialManager.OnPlaySceneTutorial();
                        }
                        break;
                }
            }

            if(AniData.Type == TYPE.BATTLE_WIN || AniData.Type == TYPE.BATTLE_LOSE)
            {
                Sound.Manager.ChangeBGM("BGM_1");
            }

            // Above level 1 the level and skill help messages open, and from level 10 the
            // equipment one as well.
            if(GMData.Player.Playdata.LEVEL > 1)
            {
                GMSceneManager.SceneMgr.UiScene.OpenhHelpMessageUI(GMData.HelpMessageData.TYPE.LEVEL);
                GMSceneManager.SceneMgr.UiScene.OpenhHelpMessageUI(GMData.HelpMessageData.TYPE.SKILL);
            }

            if (GMData.Player.Playdata.LEVEL >= 10)
            {
                GMSceneManager.SceneMgr.UiScene.OpenhHelpMessageUI(GMData.HelpMessageData.TYPE.EQUIP);
            }
        }
    }
}
