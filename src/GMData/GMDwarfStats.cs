/*
 * Static Player keeps the session's player state: currencies, inventory, per-job character lists,
 * player skills and quest info. Init builds every character from the stats loader lists, creates
 * the skill entries, sets up the shop, and derives attack values from coin skills. It then checks
 * daily and smithy quests; the attack lines depend on coin skills already existing. Update
 * advances the active skills and all characters each frame, but only in the work scene with no
 * tutorial or action running. PlayData stores stage, level, exp and attack values as strings
 * written by MyEncrypt.Encrypt and read back through the matching Decrypt calls, and handles stage
 * progression in ClearMap. PlayerActiveSkill counts down its effect time first and its cooldown
 * after it.
 */
using MyUtil;
using System.Collections.Generic;
using UnityEngine;

namespace GMData
{
    /// <summary>
    /// 유저 정보,기본 INFO,부가 INFO,스킬,난이도 등....
    /// 모듈별로 관리.....
    /// </summary>
    public static class Player
    {
        public static PlayData Playdata = new PlayData();

        /// <summary>
        /// Receives every item that TakeItem does not route to a currency or to the recipe
        /// inventory.
        /// </summary>
        public static Inventory Inven = new Inventory();
        
        /// <summary>
        /// TakeItem maps the four fixed item IDs 26001 to 26004 onto these four balances, in this
        /// order.
        /// </summary>
        public static MONEY COIN = new MONEY(MONEY.TYPE.COIN);
        public static MONEY DRAGON = new MONEY(MONEY.TYPE.DRAGON);
        public static MONEY KEY = new MONEY(MONEY.TYPE.KEY);
        public static MONEY POTION = new MONEY(MONEY.TYPE.POTION);

        public static Party party = new Party();
        public static RecipeInventory recipe = new RecipeInventory();
        public static Shop shop = new Shop();

        /// <summary>
        /// Filled only by SetCharacter during Init; each Character in these lists is the same
        /// object held in alCharacterlList.
        /// </summary>
        public static List<Character> WorkerList = new List<Character>();
        public static List<Character> WarriorList = new List<Character>();
        public static List<Character> ChefList = new List<Character>();
        public static List<Character> ThiefList = new List<Character>();

        public static List<Character> alCharacterlList = new List<Character>();

        /// <summary>
        /// 자동 터치 (캐시로만 구입)
        /// </summary>
        public static PlayerSkill AutoClickSkill = new PlayerSkill();

        /// <summary>
        /// 게임 이속 증가 (1가지 캐시, 코인 6종)
        /// </summary>
        public static PlayerSkill GameSpeedSkill = new PlayerSkill();

        /// <summary>
        /// 타입 연결
        /// </summary>
        public static List<PlayerSkill> coinSkillList = new List<PlayerSkill>();

        public static List<Character> ExhaustedList = new List<Character>();
        public static List<Character> DamageList = new List<Character>();

        /// <summary>
        /// 서버에서 불러온 틱
        /// </summary>
        public static long serverTick = 0;

        /// <summary>
        /// While true, Player.Update returns at once, so skills and characters stop advancing.
        /// </summary>
        public static bool isTutorialOpen = false;

        public static HelpMessageData helpMessageData = new HelpMessageData();

        public static SmithyQuestClearInfo smithyClearInfo = new SmithyQuestClearInfo();
        public static DailyQuestClearInfo dailyQuestInfo = new DailyQuestClearInfo();

        /// <summary>
        /// Must run once: SetCharacter and InitBuffData only append, so a second call would
        /// duplicate every character and coin skill.
        /// </summary>
        public static void Init(GMDwarfStatsLoader dwarfStatsLoader)
        {
            // Seeds serverTick with the tick count of UnbiasedTime's current time.
            serverTick = UnbiasedTime.Instance.Now().Ticks;

            SetCharacter(dwarfStatsLoader.GetWorkerStatsList, Player.WorkerList);
            SetCharacter(dwarfStatsLoader.GetWarriorStatsList, Player.WarriorList);
            SetCharacter(dwarfStatsLoader.GetChefStatsList, Player.ChefList);
            SetCharacter(dwarfStatsLoader.GetThiefStatsList, Player.ThiefList);         
            
            // Must come before the attack setup below, because FindPlayerSkill searches
            // coinSkillList, which this call fills.
            InitBuffData();

            shop.Init();

            // FindPlayerSkill returns null when no coin skill has this type, and reading Value
            // would then throw; a Value of 3 gives a touchAttack of 5.
            Playdata.touchAttack = FindPlayerSkill(PLAYER_SKILL.GOD_FINGER).Value + 2f;
            Playdata.battleAttack = FindPlayerSkill(PLAYER_SKILL.BATTLE_GOD_ATTACK).Value;

            dailyQuestInfo.CheckedQuest();
            smithyClearInfo.CheckedQuest();
        }

        public static void Update(float DeltaTime)
        {
            // Same gating as PlayerActiveSkill.Update, so no timer or character advances outside
            // the work scene.
            if (GMSceneManager.SceneMgr.isWorkScene == false || isTutorialOpen)
                return;

            if (GMSceneManager.SceneMgr.isAction)
                return;

            // The two active skills tick before the characters, worker list first and thief list
            // last.
            Playdata.autoClickSkill.Update(DeltaTime);
            Playdata.gameSpd.Update(DeltaTime);

            for (int i = 0; i < WorkerList.Count; i++)
                WorkerList[i].Update(DeltaTime);

            for (int i = 0; i < WarriorList.Count; i++)
                WarriorList[i].Update(DeltaTime);

            for (int i = 0; i < ChefList.Count; i++)
                ChefList[i].Update(DeltaTime);

            for (int i = 0; i < ThiefList.Count; i++)
                ThiefList[i].Update(DeltaTime);
        }

        /// <summary>
        /// Each stats entry becomes a new Character whose ID is set before Init runs. The character
        /// goes into both the given job list and alCharacterlList.
        /// </summary>
        static void SetCharacter(List<DwarfStats> target, List<Character> list)        
        {
            for (int i = 0; i < target.Count; i++)
            {
                Character newCharacter = new Character();
                newCharacter.ID = target[i].ID;
                newCharacter.Init();
                list.Add(newCharacter);

                alCharacterlList.Add(newCharacter);
            }
        }

        /// <summary>
        /// Cash entries are matched by subtype after ToUpper, so "cash1" also matches. CASH1 sets
        /// auto click at level 0 and CASH2 sets game speed at level 1. Other subtypes are ignored,
        /// and repeated entries just set the same values again.
        /// </summary>
        static void InitBuffData()
        {            
            for (int i = 0; i < GMDBData.instance._playerSkillLoader._playerSkillCashList.Count; i++)
            {
                if (GMDBData.instance._playerSkillLoader._playerSkillCashList[i].subtype.ToUpper().Equals("CASH1"))
                {
                    AutoClickSkill.TYPE = PLAYER_SKILL.AUTO_CLICK;
                    AutoClickSkill.LEVEL = 0;
                }

                else if(GMDBData.instance._playerSkillLoader._playerSkillCashList[i].subtype.ToUpper().Equals("CASH2"))
                {
                    GameSpeedSkill.TYPE = PLAYER_SKILL.GAME_SPEED_UP;                    
                    GameSpeedSkill.LEVEL = 1;
                }
            }

            for (int i = 0; i < GMDBData.instance._playerSkillLoader._playerSkillCoinList.Count; i++)
            {
                // One level-0 skill per coin entry, in loader order; if two entries share a type,
                // FindPlayerSkill returns the first.
                PlayerSkill coinSkill = new PlayerSkill();
                coinSkill.TYPE = GMDBData.instance._playerSkillLoader._playerSkillCoinList[i].skillType;
                coinSkill.LEVEL = 0;
                coinSkillList.Add(coinSkill);
            }
        }

        #region
        /// <summary>
        /// Looks up the stats row only to learn the job, then searches that job's list by ID.
        /// Returns null for an unknown ID, a job outside the four cases, or a character missing
        /// from its list.
        /// </summary>
        public static Character GetCharacter(int ID)
        {
            DwarfStats data = GMDBData.instance._dwarfStatsLoader.FindDwarf(ID);
            if (data != null)
            {
                switch (data.Job)
                {
                    case JOB.WORKER:
                        return Player.WorkerList.Find(x => x.ID.Equals(ID));
                    case JOB.WARRIOR:
                        return Player.WarriorList.Find(x => x.ID.Equals(ID));
                    case JOB.CHEF:
                        return Player.ChefList.Find(x => x.ID.Equals(ID));
                    case JOB.THIEF:
                        return Player.ThiefList.Find(x => x.ID.Equals(ID));
                }
            }
            return null;
        }
        #endregion

        #region
        /// <summary>
        /// Deducts only after IsHave passes; on false the balance is left as it was.
        /// </summary>
        public static bool Price(MONEY money , int price)
        {
            if (money.IsHave(price))
            {
                money.Use(price);
                return true;
            }
            return false;
        }
        #endregion
        
        #region
        public static PlayerSkill FindPlayerSkill(PLAYER_SKILL skillType)
        {
            // List.Find returns the first match, or null when none exists.
            return coinSkillList.Find(x => x.TYPE.Equals(skillType));
        }
        #endregion

        #region
        /// <summary>
        /// Passes isFull through to each character's StatsRefresh, in the same list order as
        /// Update.
        /// </summary>
        public static void AllDwarfStatsRefresh(bool isFull = false)
        {
            for (int i = 0; i < Player.WorkerList.Count; i++)
                Player.WorkerList[i].StatsRefresh(isFull);

            for (int i = 0; i < Player.WarriorList.Count; i++)
                Player.WarriorList[i].StatsRefresh(isFull);

            for (int i = 0; i < Player.ChefList.Count; i++)
                Player.ChefList[i].StatsRefresh(isFull);

            for (int i = 0; i < Player.ThiefList.Count; i++)
                Player.ThiefList[i].StatsRefresh(isFull);
        }

        /// <summary>
        /// 입원 신청 할 수 있는 드워프 카운트
        /// </summary>
        public static int AllHospitalDwarfCount
        {
            // Counts characters flagged isNotWork across all four job lists; the same flag selects
            // who DwarfResurrection affects.
            get
            {
                int count = 0;

                count += GetResurrectionCount(Player.WorkerList);
                count += GetResurrectionCount(Player.WarriorList);
                count += GetResurrectionCount(Player.ChefList);
                count += GetResurrectionCount(Player.ThiefList);

                return count;
            }
        }

        static int GetResurrectionCount(List<Character> dwarfList)
        {
            int count = 0;

            for (int i = 0; i < dwarfList.Count; i++)
            {
                if (dwarfList[i].isNotWork)
                    count++;
            }

            return count;
        }

        public static void AllDwarfResurrection()
        {
            for (int i = 0; i < Player.WorkerList.Count; i++)
                DwarfResurrection(Player.WorkerList[i]);

            for (int i = 0; i < Player.WarriorList.Count; i++)
                DwarfResurrection(Player.WarriorList[i]);

            for (int i = 0; i < Player.ChefList.Count; i++)
                DwarfResurrection(Player.ChefList[i]);

            for (int i = 0; i < Player.ThiefList.Count; i++)
                DwarfResurrection(Player.ThiefList[i]);
        }

        /// <summary>
        /// For a character flagged isNotWork, shortens any remaining hospital HP or ST time to
        /// 0.01. A time of 120 becomes 0.01, while times already at or below 0.01 stay as they are.
        /// </summary>
        public static void DwarfResurrection(Character character)
        {

            if (character.isNotWork)
            {
                if (character.hospital_HP_Time > 0.01f)
                    character.hospital_HP_Time = 0.01f;

                if (character.hospital_ST_Time > 0.01f)
                    character.hospital_ST_Time = 0.01f;
            }
        }
        #endregion

        #region
        public static void TakeItem(int ID , int Cnt = 1)
        {
            // The four fixed IDs add Cnt to a currency; every other ID is looked up in the item
            // table, and an ID not found there is ignored.
            if (ID == 26001)
                COIN.Take(Cnt);
            else if (ID == 26002)
                DRAGON.Take(Cnt);
            else if (ID == 26003)
                KEY.Take(Cnt);
            else if (ID == 26004)
                POTION.Take(Cnt);
            else
            {
                var data = GMDBData.instance._itemLoader.FindItem(ID);
                if (data != null)
                {
                    // The check is case-sensitive. A recipe adds its ID once, so Cnt is not used.
                    if (data.spriteName.Contains("Recipe"))
                    {
                        recipe.AddItem(data.itemID);
                    }
                    else
                    {
                        switch (data.type)
                        {
                            case TYPE.Material:
                                // Only materials take Cnt; every other type adds a single item
                                // whatever Cnt is.
                                Inven.AddMaterial(data.itemID, Cnt);
                                break;
                            default:
                                Inven.AddItem(data.itemID);
                                break;
                        }
                    }                  
                }
            }
        }
        #endregion
        
        public static TradeInfo tradeInfo = new TradeInfo();
    }

    public class PlayData
    {
        /// <summary>
        /// Cap applied both by the LEVEL getter and inside AddExp.
        /// </summary>
        public const int MAX_LEVEL = 175;

        public string NickName = string.Empty;

        /// <summary>
        /// Backing strings for StageName and MAP, holding encrypted text instead of raw values.
        /// </summary>
        string _stageName = string.Empty;
        string _map = string.Empty;
        /// <summary>
        /// Maps a stage name to whether it is cleared; IsClear adds a false entry for any name it
        /// hasn't seen.
        /// </summary>
        Dictionary<string, bool> MapClearDic = new Dictionary<string, bool>();

        public int SLIME_ALL_KILLER;
        public int ANT_ALL_KILLER;
        public int GOBLIN_ALL_KILLER;
        public int MOLE_ALL_KILLER;
        public int TROLL_ALL_KILLER;

        public ADSReward adsReward = new ADSReward();
        ACHIVEMENT.LUCK_STAGE.MAPData luckMapAchivement = new ACHIVEMENT.LUCK_STAGE.MAPData();
        public ACHIVEMENT.CountType.CountTypeData countData = new ACHIVEMENT.CountType.CountTypeData();
        public GMAchivementClearInfo achivement = new GMAchivementClearInfo();

        public List<ServerPushData> pushData = new List<ServerPushData>();

        public List<string> QuizAnswer = new List<string>();
       
        /// <summary>
        /// Values go through the property setters so every backing string holds encrypted text. The
        /// setters' UI refresh is skipped while the scene manager or UI scene is null.
        /// </summary>
        public PlayData()
        {
            StageName = "Slime1";
            MAP = 1;

            LEVEL = 1;
            EXP = 0;

            touchAttack = 0;
            battleAttack = 0;
        }

        #region Stage & Map
        public string StageName
        {
            // Decrypts on every read, so repeated reads each pay the decrypt cost.
            get { return MyEncrypt.Decrypt(_stageName); }
            set
            {
                _stageName = MyEncrypt.Encrypt(value);
                if (GMSceneManager.SceneMgr.Instance != null && GMSceneManager.SceneMgr.UiScene != null)
                    GMSceneManager.SceneMgr.UiScene.MapNameRefresh();
            }
        }

        public string StageLocalID
        {
            // "Slime1" gives the key "STAGE_NAME_Slime1".
            get { return "STAGE_NAME_" + StageName; }
        }

        /// <summary>
        /// One-based: ClearMap reads this map's stage data at index MAP - 1.
        /// </summary>
        public int MAP
        {
            get { return MyEncrypt.DecryptInt(_map); }
            set
            {
                _map = MyEncrypt.Encrypt(value);
                if (GMSceneManager.SceneMgr.Instance != null && GMSceneManager.SceneMgr.UiScene != null)
                    GMSceneManager.SceneMgr.UiScene.MapNameRefresh();
            }
        }

        /// <summary>
        /// Overwrites an existing entry or adds a new one, so loading the same stage twice is
        /// harmless.
        /// </summary>
        public void InitMapClearData(string stage , bool isClear)
        {
            if (MapClearDic.ContainsKey(stage))
                MapClearDic[stage] = isClear;
            else MapClearDic.Add(stage, isClear);
        }

        /// <summary>
        /// Marks a stage cleared, fires achievements, and moves StageName or MAP forward. With no
        /// argument it clears the current StageName.
        /// </summary>
        public void ClearMap(string clearStage = null)
        {
            if (string.IsNullOrEmpty(clearStage))
                clearStage = StageName;

            // Reported before the block lookup, so the daily quest counts even when no block
            // matches the stage.
            Player.dailyQuestInfo.QuestPlay(DailyQuestData.TYPE.CLEAR , 0 , clearStage);

            if(MapClearDic.ContainsKey(clearStage))
                MapClearDic[clearStage] = true;
            else MapClearDic.Add(clearStage, true);

            // With no matching block on the current map, the stage stays marked cleared but
            // StageName and MAP are left alone.
            var dataMap = GMDBData.instance._blockLoader.FindBlockData(MAP, clearStage);
            if (dataMap == null)
                return;

            var stageData = GMDBData.instance._blockLoader.GetStageData(MAP - 1);
            // The check below reads BlockDataList[6], so the current map's stage data must hold at
            // least seven blocks or indexing throws.
            int lastIndex = stageData.BlockDataList.Count - 1;

            //각 스테이지 7번째 동굴을 클리어 하면 행운의 던전 입장 보상.
            if (stageData.BlockDataList[6] == dataMap)
            {
                // The achievement receives the zero-based map index, so map 1 reports 0.
                luckMapAchivement.MAP = MAP - 1;
                Player.Playdata.achivement.Play<ACHIVEMENT.LUCK_STAGE.MAPData>(GMAchivementLoader.AchivementType.LUCK_STAGE, luckMapAchivement);
            }

            if (stageData.BlockDataList[lastIndex] == dataMap)
            {
                // The map advances only while MAP (counted from 1) is below the map count; on the
                // last map, clearing its final block leaves MAP and StageName unchanged.
                if (MAP < GMDBData.instance._blockLoader.mapData.Count)
                {
                    // For MAP 1 this reports "stage1" and then OPSFisrt("stage1"); for MAP 3 it
                    // reports "stage3" and OPSFisrt("stage2_over").
                    DukeManager.Instance.Retention("stage" + MAP.ToString());

                    if(MAP == 1)
                        DukeManager.Instance.OPSFisrt("stage1");
                    else
                        DukeManager.Instance.OPSFisrt("stage2_over");

                    // MAP rises first so GetStageData(MAP - 1) reads the new map. From map 1,
                    // StageName becomes the first block's stage of stage data index 1.
                    MAP += 1;
                    StageName = GMDBData.instance._blockLoader.GetStageData(MAP - 1).BlockDataList[0].Stage;
                }
            }
            else
            {
                // A block that is not the map's last one hands progression to the stage named in
                // its openStage1.
                StageName = dataMap.stageData.openStage1;
            }          
        }

        /// <summary>
        /// Reading has a side effect: an unknown name is stored as false before returning.
        /// </summary>
        public bool IsClear(string stageName)
        {
            if (MapClearDic.ContainsKey(stageName))
                return MapClearDic[stageName];
            else
            {
                MapClearDic.Add(stageName, false);
                return false;
            }
        }
        #endregion

        #region LEVEL EXP
        /// <summary>
        /// Public encrypted backing strings for LEVEL and EXP.
        /// </summary>
        public string _level = string.Empty;
        public string _exp = string.Empty;

        public int LEVEL
        {
            // A stored level of 180 reads back as 175.
            get { int lv = MyEncrypt.DecryptInt(_level); return Mathf.Min(lv, MAX_LEVEL); }
            set { _level = MyEncrypt.Encrypt(value); }
        }

        public long EXP
        {
            get { return MyEncrypt.DecryptLong(_exp); }
            set { _exp = MyEncrypt.Encrypt(value); }
        }

        /// <summary>
        /// Applies at most one level per call, and reaching the threshold resets EXP to 0, so any
        /// excess is lost. At level 3 with EXP 80, a next-level exp of 100 and 50 added, the result
        /// is level 4 with EXP 0; the 30 extra is dropped.
        /// </summary>
        public void AddExp(long exp)
        {
            long nextExp = GMDBData.instance._expLoader.GetNextExp(LEVEL);

            //레벨업
            if (EXP + exp >= nextExp)
            {
                // Clamped here and in the LEVEL getter, so a stored value above MAX_LEVEL still
                // reads as 175.
                LEVEL = Mathf.Min(LEVEL + 1 , MAX_LEVEL);
                EXP = 0;

                Popup.GMAnimationPopup.OnLevelUpPopup();
                // On a level-up the party fully recovers, the level achievement gets a count of 1,
                // and every hospitalized dwarf has its timers cut.
                Player.party.FullRecovery();

                //진척도 용사 레벨.
                countData.count = 1;
                Player.Playdata.achivement.Play<ACHIVEMENT.CountType.CountTypeData>(GMAchivementLoader.AchivementType.GOD_LV, countData);

                //부활 시킴.
                Player.AllDwarfResurrection();
            }
            else
                EXP += exp;

            // Unlike the StageName and MAP setters, this does not check UiScene for null, so
            // AddExp needs the UI scene loaded.
            GMSceneManager.SceneMgr.UiScene.playerInfo.Refresh();

            if (GMSceneManager.SceneMgr.UiScene._currentUI != null)
                GMSceneManager.SceneMgr.UiScene._currentUI.RefreshUI();
        }

        public void TestAddExp()
        {
            // Adds exactly the exp still missing, which always triggers one level-up through
            // AddExp.
            long nextExp = GMDBData.instance._expLoader.GetNextExp(LEVEL);
            nextExp -= EXP;
            AddExp(nextExp);
        }

        public void TestLevel100()
        {
            // Sets the level straight to MAX_LEVEL, 175, without resetting EXP, showing the popup,
            // or firing achievements.
            LEVEL = MAX_LEVEL;
            GMSceneManager.SceneMgr.UiScene.playerInfo.Refresh();

            if (GMSceneManager.SceneMgr.UiScene._currentUI != null)
                GMSceneManager.SceneMgr.UiScene._currentUI.RefreshUI();
        }
        #endregion

        #region Current Stats
        string _touchAttack = string.Empty;
        /// <summary>
        /// Init sets this to the GOD_FINGER coin skill value plus 2; battleAttack below takes the
        /// BATTLE_GOD_ATTACK value unchanged.
        /// </summary>
        public float touchAttack
        {
            get { return MyEncrypt.DecryptFloat(_touchAttack); }
            set { _touchAttack = MyEncrypt.Encrypt(value); }
        }

        string _battleAttack = string.Empty;
        public float battleAttack
        {
            get { return MyEncrypt.DecryptFloat(_battleAttack); }
            set { _battleAttack = MyEncrypt.Encrypt(value); }
        }
        #endregion

        #region Active Skill

        /// <summary>
        /// Both timers are advanced from Player.Update; the matching level comes from
        /// Player.AutoClickSkill or Player.GameSpeedSkill.
        /// </summary>
        public PlayerActiveSkill autoClickSkill = new PlayerActiveSkill(PLAYER_SKILL.AUTO_CLICK);
        
        public PlayerActiveSkill gameSpd = new PlayerActiveSkill(PLAYER_SKILL.GAME_SPEED_UP);
       
        public PlayerPassiveSkill PassiveSkill = new PlayerPassiveSkill();

        #endregion
    }

    /// <summary>
    /// Holds passive bonus rates as encrypted floats, plus one Stats object per job and one for all
    /// jobs.
    /// </summary>
    public class PlayerPassiveSkill
    {
        string timebonus = string.Empty;
        public float Timebonus
        {
            get { return MyEncrypt.DecryptFloat(timebonus); }
            set { timebonus = MyEncrypt.Encrypt(value); }
        }

        string mineral_drop_rate = string.Empty;
        public float Mineral_drop_rate
        {
            get { return MyEncrypt.DecryptFloat(mineral_drop_rate); }
            set { mineral_drop_rate = MyEncrypt.Encrypt(value); }
        }


        string gem_drop_rate = string.Empty;
        public float Gem_drop_rate
        {
            get { return MyEncrypt.DecryptFloat(gem_drop_rate); }
            set { gem_drop_rate = MyEncrypt.Encrypt(value); }
        }

        string stamina = string.Empty;
        public float Stamina
        {
            get { return MyEncrypt.DecryptFloat(stamina); }
            set { stamina = MyEncrypt.Encrypt(value); }
        }


        string coin_take_rate = string.Empty;
        public float Coin_take_rate
        {
            get { return MyEncrypt.DecryptFloat(coin_take_rate); }
            set { coin_take_rate = MyEncrypt.Encrypt(value); }
        }

        string monster_drop_rate = string.Empty;
        public float Monster_drop_rate
        {
            get { return MyEncrypt.DecryptFloat(monster_drop_rate); }
            set { monster_drop_rate = MyEncrypt.Encrypt(value); }
        }

        public Stats workerStats = new Stats();
        public Stats warriorStats = new Stats();
        public Stats chefStats = new Stats();
        public Stats thiefStats = new Stats();

        public Stats allStats = new Stats();


        /// <summary>
        /// Writes 0 through each setter so every backing string holds encrypted text from the
        /// start.
        /// </summary>
        public PlayerPassiveSkill()
        {
            Mineral_drop_rate = 0;
            Gem_drop_rate = 0;
            Stamina = 0;
            Coin_take_rate = 0;
            Monster_drop_rate = 0;
            Timebonus = 0;
        }
    }

    public class PlayerActiveSkill
    {
        /// <summary>
        /// Picks which of Player's two cash skills Use reads its level from.
        /// </summary>
        PLAYER_SKILL SkillType;

        string continueTime = string.Empty;
        public float ContinueTime
        {
            get { return MyEncrypt.DecryptFloat(continueTime); }
            set { continueTime = MyEncrypt.Encrypt(value); }
        }

        string refreshTime = string.Empty;
        public float RefreshTime
        {
            get { return MyEncrypt.DecryptFloat(refreshTime); }
            set { refreshTime = MyEncrypt.Encrypt(value); }
        }

 
        public PlayerActiveSkill(PLAYER_SKILL TYPE)
        {
            RefreshTime = 0;
            ContinueTime = 0;
            SkillType = TYPE;
        }

        /// <summary>
        /// The effect time runs out first, and the cooldown only counts once it reaches zero. With
        /// 10 s of effect and 30 s of cooldown, the skill is active for 10 s and unusable for 40 s
        /// in total. Either time may end slightly below zero, which Use treats as expired.
        /// </summary>
        public void Update(float deltaTime)
        {
            // Also pauses when no map pattern is current, on top of Player.Update's scene checks.
            if (GMSceneManager.SceneMgr.isAction) return;
            if (GMMapMaker.CurrentPattern == null) return;
            if (GMSceneManager.SceneMgr.isWorkScene == false) return;

            if (ContinueTime > 0)
                ContinueTime -= deltaTime;
            else if (RefreshTime > 0)
                RefreshTime -= deltaTime;
        }

        public bool Use()
        {
            // Any type other than AUTO_CLICK falls back to the game speed skill.
            var playerSkill = (SkillType == PLAYER_SKILL.AUTO_CLICK) ? Player.AutoClickSkill : Player.GameSpeedSkill;           

            if (playerSkill == null) return false;

            //버프가 걸려있는지 검사
            //쿨타임 상태가 아닌지 검사
            //보유량이 1이상인지 검사
            if (playerSkill != null && ContinueTime <= 0 && RefreshTime <= 0 && playerSkill.LEVEL > 0)
            {
                // Starts only when neither timer is running and the level is at least 1, so auto
                // click, which starts at level 0, can't be used until its level is raised. Level 1
                // reads skilldata[0] for both durations; a missing entry throws.
                var playerCashSKill = GMDBData.instance._playerSkillLoader.GetPlayerCashSkill(SkillType);               
                ContinueTime = playerCashSKill.skilldata[playerSkill.LEVEL - 1].conti_time;
                RefreshTime = playerCashSKill.skilldata[playerSkill.LEVEL - 1].Refresh_time;

                return true;
            }
            return false;
        }
    }
}
