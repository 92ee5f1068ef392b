/*
 * Copies the player's whole progress between live game objects and a PlayerSvData object, which
 * Unity's JsonUtility turns into JSON that is encrypted into PlaySvData.txt. Save builds a fresh
 * PlayerSvData from the live state on each call. Load reads it back and pushes each section into
 * GMData.Player, the shop, the quests and the tutorial managers. Stage-clear and skill lists are
 * driven by the GMDBData tables, so those loaders must be filled before either method runs. The
 * serializable classes at the end define the file layout, and their public field names are the
 * JSON keys.
 */
using ITEM;
using MyUtil;
using Boomlagoon.JSON;
using System;
using System.Collections.Generic;
using UnityEngine;


namespace GMSvData
{

    public class PlaySvData : SaveDataBase
    {
        public const string fileName = "PlaySvData.txt";
        public PlaySvData()
        {

        }

        /// <summary>
        /// 플레이 데이타를 불러온다.
        /// </summary>
        public override void Load()
        {
            string text = MyUtil.FileIOTextAssets.Read(fileName);
            if (string.IsNullOrEmpty(text) || GMIntro.IsIntro)
            {
                // First run, or an intro played again after a quit before its first checkpoint:
                // every stage from the block loader starts uncleared, then that state is saved.
                for (int i = 0; i < GMDBData.instance._blockLoader.mapData.Count; i++)
                {
                    for (int j = 0, cnt = GMDBData.instance._blockLoader.mapData[i].BlockDataList.Count; j < cnt; j++)
                    {
                        GMData.Player.Playdata.InitMapClearData(GMDBData.instance._blockLoader.mapData[i].BlockDataList[j].Stage, false);
                    }
                }
                Save();
                // The UI and the tutorial container are refreshed on this path too, so screens
                // show the reset state.
                GMSceneManager.SceneMgr.UiScene._playerSkillUI.Refresh();
                GMTUtorialContainer.LoadRefresh();
                return;
            }
            text = MyUtil.MyEncrypt.Decrypt(text);
            // JsonUtility fills only the fields present in the text; anything absent keeps the
            // PlayerSvData defaults, such as MAP and LEVEL of 1.
            PlayerSvData jsonData = JsonUtility.FromJson<PlayerSvData>(text);

            // A null result leaves all player state as it was.
            if (jsonData != null)
            {
                GMData.Player.Playdata.NickName = jsonData.NickName;
                GMData.Player.Playdata.StageName = jsonData.StageName;
                GMData.Player.Playdata.MAP = jsonData.MAP;
                GMData.Player.Playdata.LEVEL = jsonData.LEVEL;
                GMData.Player.Playdata.EXP = jsonData.EXP;
                // Currency totals go through each wallet's Take, while DRAGON's use count is set
                // directly.
                GMData.Player.DRAGON.Take(jsonData.Dragon);
                GMData.Player.DRAGON.UseCount = jsonData.useDragon;
                GMData.Player.COIN.Take(jsonData.Coin);
                GMData.Player.KEY.Take(jsonData.Key);
                GMData.Player.POTION.Take(jsonData.Potion);

                // Clears are rebuilt from the loader's stage list: a listed stage missing from the
                // save loads as not cleared, and saved names no longer in the loader are ignored.
                for (int i = 0; i < GMDBData.instance._blockLoader.mapData.Count; i++)
                {
                    for (int j = 0, cnt = GMDBData.instance._blockLoader.mapData[i].BlockDataList.Count; j < cnt; j++)
                    {
                        // Each stage runs a linear Find over the saved list, matching names
                        // exactly.
                        MapClser mapdata = jsonData.MapClear.Find(x => x.mapName.Equals(GMDBData.instance._blockLoader.mapData[i].BlockDataList[j].Stage));
                        if (mapdata != null)
                        {
                            GMData.Player.Playdata.InitMapClearData(GMDBData.instance._blockLoader.mapData[i].BlockDataList[j].Stage, mapdata.isClear);
                        }
                        else
                        {
                            GMData.Player.Playdata.InitMapClearData(GMDBData.instance._blockLoader.mapData[i].BlockDataList[j].Stage, false);
                        }
                    }
                }
                for (int i = 0; i < jsonData.playerSkillInfo.Count; i++)
                {
                    GMData.PlayerSkill skill = null;
                    switch (jsonData.playerSkillInfo[i].TYPE)
                    {
                        // The two cash skills restore only their level and refresh time; every
                        // other type is matched against the coin-skill table.
                        case GMData.PLAYER_SKILL.AUTO_CLICK:
                            GMData.Player.AutoClickSkill.LEVEL = jsonData.playerSkillInfo[i].Lv;
                            GMData.Player.Playdata.autoClickSkill.RefreshTime = jsonData.playerSkillInfo[i].refreshTime;
                            break;
                        case GMData.PLAYER_SKILL.GAME_SPEED_UP:
                            GMData.Player.GameSpeedSkill.LEVEL = jsonData.playerSkillInfo[i].Lv;
                            //Game Speed
                            GMData.Player.Playdata.gameSpd.RefreshTime = jsonData.playerSkillInfo[i].refreshTime;
                            break;
                        default:
                            skill = GMData.Player.FindPlayerSkill(jsonData.playerSkillInfo[i].TYPE);
                            if (skill != null)
                            {
                                // Saved levels are capped at the table's maxLevel, e.g. a saved Lv
                                // 12 with maxLevel 10 loads as 10; FindCoinSkill must return an
                                // entry for any type that FindPlayerSkill finds.
                                skill.LEVEL = Mathf.Min(jsonData.playerSkillInfo[i].Lv, GMDBData.instance._playerSkillLoader.FindCoinSkill(jsonData.playerSkillInfo[i].TYPE).maxLevel);
                                skill.SetCoinSkill();
                            }
                            break;
                    }
                }

                // Runs after the skill loop, so both attack values use the levels just restored.
                GMData.Player.Playdata.touchAttack = GMData.Player.FindPlayerSkill(GMData.PLAYER_SKILL.GOD_FINGER).Value + 2;//간혹 세이브값이 더 높아질 수 있어서 한번더 설정
                GMData.Player.Playdata.battleAttack = GMData.Player.FindPlayerSkill(GMData.PLAYER_SKILL.BATTLE_GOD_ATTACK).Value;
                GMData.Player.shop.Package1.BuyCount = jsonData.Package1.buyCnt;
                GMData.Player.shop.Package2.BuyCount = jsonData.Package2.buyCnt;
                GMData.Player.shop.Package3.BuyCount = jsonData.Package3.buyCnt;
                GMData.Player.shop.Premium1.BuyCount = jsonData.Premium1.buyCnt;
                GMData.Player.shop.Premium2.BuyCount = jsonData.Premium2.buyCnt;
                GMData.Player.shop.Premium3.BuyCount = jsonData.Premium3.buyCnt;
                GMData.Player.shop.Legend2Tier1.BuyCount = jsonData.Legend2Tier1.buyCnt;
                GMData.Player.shop.Legend2Tier2.BuyCount = jsonData.Legend2Tier2.buyCnt;
                GMData.Player.shop.Legend2Tier3.BuyCount = jsonData.Legend2Tier3.buyCnt;
                GMData.Player.shop.Legend2Tier4.BuyCount = jsonData.Legend2Tier4.buyCnt;

                // Today's offer is restored only when a named shop item was saved, the same
                // condition under which Save writes Today; otherwise the live Today entry is left
                // as it is.
                if (jsonData.Today.shopData != null && string.IsNullOrEmpty(jsonData.Today.shopData.Name) == false)
                {
                    GMData.Player.shop.Today.BuyCount = jsonData.Today.buyCnt;
                    GMData.Player.shop.Today.saveTime = new System.DateTime(jsonData.Today.saveTick);
                    GMData.ShopData.Copy(ref GMData.Player.shop.Today.shopData, jsonData.Today.shopData);
                }
                // Times are stored as tick counts; a tick of 0 rebuilds as DateTime.MinValue.
                GMData.Player.shop.Item.saveTime = new System.DateTime(jsonData.Item.saveTick);
                GMData.Player.shop.Card.saveTime = new System.DateTime(jsonData.Card.saveTick);

                GMData.Player.Playdata.adsReward.COUNT = jsonData.adsData.count;
                GMData.Player.Playdata.adsReward.showDateTime = new System.DateTime(jsonData.adsData.showDateTime);
                GMSceneManager.SceneMgr.UiScene._playerSkillUI.Refresh();

                // Push records are cleared before refilling, so repeated loads don't duplicate
                // them.
                GMData.Player.Playdata.pushData.Clear();
                for (int i = 0; i < jsonData.pushData.Count; i++)
                {
                    GMData.ServerPushData pushData = new GMData.ServerPushData();
                    pushData.ID = jsonData.pushData[i].ID;
                    pushData.serverTick = jsonData.pushData[i].serverTick;
                    GMData.Player.Playdata.pushData.Add(pushData);
                }
                //일퀘&주간퀘 클리어 정보 복구
                jsonData.dailyQuestInfo.Copy(ref GMData.Player.dailyQuestInfo);
                // CheckedQuest is called on each live object only after its contents have been
                // replaced by the saved copy.
                GMData.Player.dailyQuestInfo.CheckedQuest();
                jsonData.smithyQuestInfo.Copy(ref GMData.Player.smithyClearInfo);
                GMData.Player.smithyClearInfo.CheckedQuest();
                jsonData.tradeInfo.Copy(ref GMData.Player.tradeInfo);




                // Quiz answers replace the current list rather than extend it.
                GMData.Player.Playdata.QuizAnswer.Clear();
                for (int i = 0; i < jsonData.quizList.Count; i++)
                {
                    GMData.Player.Playdata.QuizAnswer.Add(jsonData.quizList[i]);
                }

                // Tutorial progress is restored only when the intro scene started; otherwise the
                // tutorial is switched off.
                if (GMIntro.isIntroSceneStart)
                {
                    GMTutorialManager.IsTutorialPlay = jsonData.tutorialEnd;
                    // Reads exactly ten entries by position, matching the ten that Save always
                    // writes; the saved ID strings are not used, so entry order must stay tied to
                    // enum values 0 to 9.
                    for (int i = 0; i < 10; i++)
                    {
                        GMTutorialManager.TutorialTermsData tutorialData = GMTutorialManager.GetTutorialData((GMTutorialManager.TutorialTermsType)i);
                        tutorialData.type = (GMTutorialManager.TutorialTermsType)i;
                        tutorialData.COMPLETE = jsonData.tutorialData[i].COMPLETE;
                        // MAP2 is forced complete once stage "Slime2" is cleared, even if its
                        // saved flag is false.
                        if ( tutorialData.type == GMTutorialManager.TutorialTermsType.MAP2 && GMData.Player.Playdata.IsClear("Slime2") && tutorialData.COMPLETE == false)
                        {
                            tutorialData.COMPLETE = true;
                        }
                    }
                    GMTutorialManager.TutoriaSaveID = jsonData.TutoriaSaveID;
                    string lastTutorialKey = GMTutorialManager.tutorialEndTEXT = jsonData.tutorialEndTEXT;
                    // The index becomes one before the step whose Start equals the saved end key,
                    // e.g. a match at 5 gives 4; no match gives -1 - 1 = -2, so the loop below
                    // does not run and the saved TutoriaSaveID stays.
                    GMTutorialManager.TutorialIndex = GMDBData.instance._tutorialLoader.tutorialList.FindIndex(x => x.Start.Equals(lastTutorialKey)) - 1;
                    // Scans backward for the nearest SAVE step at or before that index and takes
                    // its TargetID, which must parse as an int.
                    for (int i = GMTutorialManager.TutorialIndex; i >= 0; i--)
                    {
                        if (GMDBData.instance._tutorialLoader.tutorialList[i].type == GMData.GMTutorialTalkData.TYPE.SAVE)
                        {
                            GMTutorialManager.TutoriaSaveID = int.Parse(GMDBData.instance._tutorialLoader.tutorialList[i].TargetID);
                            break;
                        }

                    }


                    GMTUtorialContainer.LoadRefresh();
                }
                else
                {
                    GMTutorialManager.IsTutorialPlay = false;
                }
            }
        }

        /// <summary>
        /// 플레이 데이타를 저장한다.
        /// </summary>
        public override string Save()
        {
            // A new object is built on every call, so its lists start empty and nothing from an
            // earlier save carries over.
            PlayerSvData data = new PlayerSvData();

            data.NickName = GMData.Player.Playdata.NickName;
            data.StageName = GMData.Player.Playdata.StageName;
            data.MAP = GMData.Player.Playdata.MAP;
            data.LEVEL = GMData.Player.Playdata.LEVEL;
            data.EXP = GMData.Player.Playdata.EXP;

            data.Dragon = GMData.Player.DRAGON.Count;
            data.useDragon = GMData.Player.DRAGON.UseCount;
            data.Coin = GMData.Player.COIN.Count;
            data.Key = GMData.Player.KEY.Count;
            data.Potion = GMData.Player.POTION.Count;



            data.MapClear.Clear();
            // One entry per loader stage, in loader order, recording whether the player has
            // cleared it.
            for (int i = 0; i < GMDBData.instance._blockLoader.mapData.Count; i++)
            {
                for (int j = 0, cnt = GMDBData.instance._blockLoader.mapData[i].BlockDataList.Count; j < cnt; j++)
                {
                    MapClser mapdata = new MapClser();
                    mapdata.isClear = GMData.Player.Playdata.IsClear(GMDBData.instance._blockLoader.mapData[i].BlockDataList[j].Stage);
                    mapdata.mapName = GMDBData.instance._blockLoader.mapData[i].BlockDataList[j].Stage;

                    data.MapClear.Add(mapdata);
                }
            }

            data.playerSkillInfo.Clear();
            // Cash skills are found by subtype, compared after upper-casing: each CASH1 row adds
            // the auto-click skill and each CASH2 row the speed skill, so two matching rows add
            // two entries.
            for (int i = 0; i < GMDBData.instance._playerSkillLoader._playerSkillCashList.Count; i++)
            {
                if (GMDBData.instance._playerSkillLoader._playerSkillCashList[i].subtype.ToUpper().Equals("CASH1"))
                {
                    AddSkill(ref data, GMData.Player.AutoClickSkill);
                }
                else if (GMDBData.instance._playerSkillLoader._playerSkillCashList[i].subtype.ToUpper().Equals("CASH2"))
                {
                    AddSkill(ref data, GMData.Player.GameSpeedSkill);
                }
            }

            // Each coin-skill row adds the player's matching skill; AddSkill reads its LEVEL, so
            // FindPlayerSkill must find one for every row.
            for (int i = 0; i < GMDBData.instance._playerSkillLoader._playerSkillCoinList.Count; i++)
            {
                AddSkill(ref data, GMData.Player.FindPlayerSkill(GMDBData.instance._playerSkillLoader._playerSkillCoinList[i].skillType));
            }

            data.adsData.count = GMData.Player.Playdata.adsReward.COUNT;
            // DateTime values are stored as ticks and rebuilt with new DateTime(ticks) on load.
            data.adsData.showDateTime = GMData.Player.Playdata.adsReward.showDateTime.Ticks;

            data.Package1.buyCnt = GMData.Player.shop.Package1.BuyCount;
            data.Package2.buyCnt = GMData.Player.shop.Package2.BuyCount;
            data.Package3.buyCnt = GMData.Player.shop.Package3.BuyCount;
            data.Premium1.buyCnt = GMData.Player.shop.Premium1.BuyCount;
            data.Premium2.buyCnt = GMData.Player.shop.Premium2.BuyCount;
            data.Premium3.buyCnt = GMData.Player.shop.Premium3.BuyCount;
            data.Legend2Tier1.buyCnt = GMData.Player.shop.Legend2Tier1.BuyCount;
            data.Legend2Tier2.buyCnt = GMData.Player.shop.Legend2Tier2.BuyCount;
            data.Legend2Tier3.buyCnt = GMData.Player.shop.Legend2Tier3.BuyCount;
            data.Legend2Tier4.buyCnt = GMData.Player.shop.Legend2Tier4.BuyCount;

            // Without a named item, Today keeps its defaults: buy count 0, tick 0 and an empty
            // ShopData.
            if (string.IsNullOrEmpty(GMData.Player.shop.Today.shopData.Name) == false)
            {
                data.Today.buyCnt = GMData.Player.shop.Today.BuyCount;
                data.Today.saveTick = GMData.Player.shop.Today.saveTime.Ticks;
                GMData.ShopData.Copy(ref data.Today.shopData, GMData.Player.shop.Today.shopData);
            }

            data.Item.saveTick = GMData.Player.shop.Item.saveTime.Ticks;
            data.Card.saveTick = GMData.Player.shop.Card.saveTime.Ticks;
            data.TutoriaSaveID = GMTutorialManager.TutoriaSaveID;
            data.tutorialEndTEXT = GMTutorialManager.tutorialEndTEXT;

            // IsTutorialPlay is stored in tutorialEnd, and Load reads that field straight back
            // into IsTutorialPlay.
            data.tutorialEnd = GMTutorialManager.IsTutorialPlay;
            // Always writes ten entries in enum order 0 to 9; Load relies on both the count and
            // the order.
            for (int i = 0; i < 10; i++)
            {
                TutorialData tutorialData = new TutorialData();
                GMTutorialManager.TutorialTermsData coreData = GMTutorialManager.GetTutorialData((GMTutorialManager.TutorialTermsType)i);
                tutorialData.COMPLETE = coreData.COMPLETE;
                tutorialData.ID = coreData.ToString();
                data.tutorialData.Add(tutorialData);
            }



            data.pushData.Clear();
            for (int i = 0; i < GMData.Player.Playdata.pushData.Count; i++)
            {
                PushSvData pushSvData = new PushSvData();
                pushSvData.ID = GMData.Player.Playdata.pushData[i].ID;
                pushSvData.serverTick = GMData.Player.Playdata.pushData[i].serverTick;

                data.pushData.Add(pushSvData);
            }

            //일퀘&주간퀘 클리어 정보 저장
            GMData.Player.dailyQuestInfo.Copy(ref data.dailyQuestInfo);
            GMData.Player.smithyClearInfo.Copy(ref data.smithyQuestInfo);
            GMData.Player.tradeInfo.Copy(ref data.tradeInfo);





            data.quizList.Clear();
            for (int i = 0; i < GMData.Player.Playdata.QuizAnswer.Count; i++)
            {
                data.quizList.Add(GMData.Player.Playdata.QuizAnswer[i]);
            }

            // JsonUtility serializes the public fields of the [Serializable] classes; the text is
            // encrypted before writing, and the encrypted form is returned.
            string text = JsonUtility.ToJson(data);
            text = MyUtil.MyEncrypt.Encrypt(text);
            MyUtil.FileIOTextAssets.Write(fileName, text);

            return text;
        }

        /// <summary>
        /// Records level and type for any skill; refresh and continue times are filled only for the
        /// two cash skills and stay 0 for the rest.
        /// </summary>
        private void AddSkill(ref PlayerSvData Data, GMData.PlayerSkill skill)
        {
            PlayerSKillInfo info = new PlayerSKillInfo();
            info.Lv = skill.LEVEL;
            info.TYPE = skill.TYPE;
            switch (skill.TYPE)
            {
                case GMData.PLAYER_SKILL.AUTO_CLICK:
                    info.refreshTime = GMData.Player.Playdata.autoClickSkill.RefreshTime;
                    info.continueTime = GMData.Player.Playdata.autoClickSkill.ContinueTime;
                    break;
                case GMData.PLAYER_SKILL.GAME_SPEED_UP:
                    info.refreshTime = GMData.Player.Playdata.gameSpd.RefreshTime;
                    info.continueTime = GMData.Player.Playdata.gameSpd.ContinueTime;
                    break;
            }

            Data.playerSkillInfo.Add(info);
        }
    }

    /// <summary>
    /// JSON layout of PlaySvData.txt: field names are the keys, so renaming one makes older files
    /// load that field with the default shown here.
    /// </summary>
    [Serializable]
    class PlayerSvData
    {
        public string NickName = string.Empty;
        public string StageName = string.Empty;
        public int MAP = 1;
        public int LEVEL = 1;
        public long EXP;
        public int Dragon;
        public int useDragon;
        public int Coin;
        public int Key;
        public int Potion;

        public int TutoriaSaveID;
        public bool tutorialEnd;

        public List<MapClser> MapClear = new List<MapClser>();
        public List<PlayerSKillInfo> playerSkillInfo = new List<PlayerSKillInfo>();
        public ADSData adsData = new ADSData();
        public ShopInfo Package1 = new ShopInfo();
        public ShopInfo Package2 = new ShopInfo();
        public ShopInfo Package3 = new ShopInfo();
        public ShopInfo Premium1 = new ShopInfo();
        public ShopInfo Premium2 = new ShopInfo();
        public ShopInfo Premium3 = new ShopInfo();
        public ShopInfo Legend2Tier1 = new ShopInfo();
        public ShopInfo Legend2Tier2 = new ShopInfo();
        public ShopInfo Legend2Tier3 = new ShopInfo();
        public ShopInfo Legend2Tier4 = new ShopInfo();
        public ShopInfo_Today Today = new ShopInfo_Today();
        public ShopInfo_Time Item = new ShopInfo_Time();
        public ShopInfo_Time Card = new ShopInfo_Time();
        public string tutorialEndTEXT = string.Empty;
        public List<TutorialData> tutorialData = new List<TutorialData>();
        public List<PushSvData> pushData = new List<PushSvData>();
        public GMData.DailyQuestClearInfo dailyQuestInfo = new GMData.DailyQuestClearInfo();
        public GMData.SmithyQuestClearInfo smithyQuestInfo = new GMData.SmithyQuestClearInfo();
        public GMData.TradeInfo tradeInfo = new GMData.TradeInfo();
        public List<string> quizList = new List<string>();
    }


    [Serializable]
    class PlayerSKillInfo
    {
        public int     Lv;
        /// <summary>
        /// JsonUtility writes enums as their integer values, so reordering PLAYER_SKILL would
        /// change which skill a saved entry maps to.
        /// </summary>
        public GMData.PLAYER_SKILL TYPE;
        public float continueTime;
        public float refreshTime;
    }

    /// <summary>
    /// One stage-clear flag, matched to loader stages by exact name.
    /// </summary>
    [Serializable]
    class MapClser
    {
        public string mapName = string.Empty;
        public bool isClear;
    }

    /// <summary>
    /// Ad reward count and last show time, the latter held as DateTime ticks.
    /// </summary>
    [Serializable]
    class ADSData
    {
        public int count;
        public long showDateTime;
    }

    /// <summary>
    /// Purchase count for one shop item; the subclasses below add a tick time and then a ShopData
    /// copy.
    /// </summary>
    [Serializable]
    class ShopInfo
    {
        public int buyCnt;
    }
    [Serializable]
    class ShopInfo_Time : ShopInfo
    {
        public long saveTick;
    }

    [Serializable]
    class ShopInfo_Today : ShopInfo_Time
    {
        public GMData.ShopData shopData = new GMData.ShopData();
    }

    /// <summary>
    /// Ten of these are saved in tutorial enum order; Load uses only COMPLETE, by position.
    /// </summary>
    [Serializable]
    class TutorialData
    {
        public bool COMPLETE;

        public string ID = string.Empty;
    }

    /// <summary>
    /// Restored into a ServerPushData with the same ID and serverTick.
    /// </summary>
    [Serializable]
    class PushSvData
    {
        public long serverTick;
        public int ID;
    }
}
