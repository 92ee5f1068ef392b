/*
 * Holds the player's saved game state: owned recipes, player and character skills, shop purchase
 * timers, ad reward cooldowns, help-message flags, smithy and daily quest progress, and material
 * trades. Many counters and IDs are kept as strings from MyUtil.MyEncrypt behind properties that
 * encrypt on write and decrypt on read, so callers see plain ints, longs and strings. Most classes
 * read static tables from GMDBData.instance and write results into the shared Player state. The
 * shop items measure time against the static Shop.TodayDateTime, so Shop.Init has to run before
 * their times mean anything. Quest classes store progress in QuestInfo and rebuild the matching
 * database rows through CheckedQuest, because Copy moves only the progress fields.
 */
namespace GMData
{
	public class RecipeInventory	// 제작 보유 리스트
	{
		/// <summary>
		/// Used as a set: keys are encrypted recipe IDs and the value is always true, so only key
		/// presence matters.
		/// </summary>
		private System.Collections.Generic.Dictionary<string, bool> _RecipeList = new System.Collections.Generic.Dictionary<string, bool>();	// 저장될 리스트
		
		public RecipeInventory()
		{
		}

		/// <summary>
		/// Unknown IDs and recipes already owned return early, so each new recipe advances its
		/// grade's recipe achievement once.
		/// </summary>
		public void AddItem(int ID)
		{
			GMRecipeData recipeData = GMDBData.instance._recipeLoader.FindRecipeData(ID);
			if (recipeData == null)
				return;
			// The key comes from the recipe row's ID, not the argument, so the key matches what
			// Contains builds for that recipe ID.
			string enID = MyUtil.MyEncrypt.Encrypt(recipeData.ID);
			if (_RecipeList.ContainsKey(enID))
				return;
			_RecipeList[enID] = true;
            
			//업적 갱신용
			Player.Playdata.countData.count = 1;
			switch(recipeData.grade)
			{
				case GRADE.NORMAL:
					Player.Playdata.achivement.Play<ACHIVEMENT.CountType.CountTypeData>(GMAchivementLoader.AchivementType.N_RECIPE, Player.Playdata.countData);
					break;
				case GRADE.SPECIAL:
					Player.Playdata.achivement.Play<ACHIVEMENT.CountType.CountTypeData>(GMAchivementLoader.AchivementType.S_RECIPE, Player.Playdata.countData);
					break;
				case GRADE.LEGEND:
					Player.Playdata.achivement.Play<ACHIVEMENT.CountType.CountTypeData>(GMAchivementLoader.AchivementType.L_RECIPE, Player.Playdata.countData);
					break;
			}
		}

		public bool Contains(int ID)
		{ 
			// The lookup only finds a recipe if Encrypt gives the same string for the same ID that
			// AddItem used.
			string enID = MyUtil.MyEncrypt.Encrypt(ID);
			return _RecipeList.ContainsKey(enID);
		}

		/// <summary>
		/// Counts owned recipes of one grade by walking every recipe of that grade in the database
		/// and checking each against this inventory; with 30 rows and 4 owned it returns 4.
		/// </summary>
		public int GetGradeCount(GRADE grade)
		{ 
			int ownCount = 0;
			System.Collections.Generic.List<GMRecipeData> recipeDatas = GMDBData.instance._recipeLoader.GetRecipeData(grade);
			for (int i = 0; i < recipeDatas.Count; ++i)
			{
				if (Contains(recipeDatas[i].ID) == true)
					++ownCount;
			}

			return ownCount;
		}
	}

    public class PlayerSkill
    {
        public PLAYER_SKILL TYPE;
		/// <summary>
		/// Holds the encrypted level; the constructor's write of 0 keeps it from being decrypted
		/// while still empty.
		/// </summary>
		private string _level = string.Empty;

		public PlayerSkill()
		{
			LEVEL = 0;
		}

        public int LEVEL
        {
            get { return MyUtil.MyEncrypt.DecryptInt(_level); }
            set { _level = MyUtil.MyEncrypt.Encrypt(value); }
        }

        /// <summary>
        /// The level is raised with no cap here, and useCnt is spent from the given money.
        /// </summary>
        public void LevelUP(MONEY money, int useCnt)
        {
            LEVEL++;
            money.Use(useCnt);
        }

        /// <summary>
        /// Scales the skill's per-level increment by the current level; GOD_FINGER and
        /// BATTLE_GOD_ATTACK add 1 so their value acts as a multiplier from 1. For example,
        /// incValue 0.05 at level 4 gives 0.2, or 1.2 for those two types.
        /// </summary>
        public float Value
        {
            get
            {
                PlayerCoinSkill pSkill = GMDBData.instance._playerSkillLoader.FindCoinSkill(TYPE);
                float value = pSkill.incValue * LEVEL;
                if (TYPE == PLAYER_SKILL.GOD_FINGER || TYPE == PLAYER_SKILL.BATTLE_GOD_ATTACK)
                {
                    value += 1;
                }
                return value;
            }
        }

        /// <summary>
        /// Pushes Value into the single passive or battle stat that matches TYPE; a type with no
        /// case here, such as GOD_FINGER, writes nothing.
        /// </summary>
        public void SetCoinSkill()
        {
            switch (TYPE)
            {
                case PLAYER_SKILL.GOD_BLESS_COIN:
                    Player.Playdata.PassiveSkill.Coin_take_rate = Value;
                    break;
                case PLAYER_SKILL.GOD_STAMINA:
                    Player.Playdata.PassiveSkill.Stamina = Value;
                    break;
                case PLAYER_SKILL.GOD_BLESS_MINERAL:
                    Player.Playdata.PassiveSkill.Mineral_drop_rate = Value;
                    break;
                case PLAYER_SKILL.GOD_BLESS_GEM:
                    Player.Playdata.PassiveSkill.Gem_drop_rate = Value;
                    break;
                case PLAYER_SKILL.GOD_BLESS_MATERIAL:
                    Player.Playdata.PassiveSkill.Monster_drop_rate = Value;
                    break;
                case PLAYER_SKILL.BATTLE_GOD_ATTACK:
                    Player.Playdata.battleAttack = Value;
                    break;
                case PLAYER_SKILL.MINNING:
                    Player.Playdata.PassiveSkill.allStats.minerSpeed = Value;
                    break;
                case PLAYER_SKILL.EXHAUSTED:
                    Player.Playdata.PassiveSkill.Timebonus = Value;
                    break;
                //공용
                case PLAYER_SKILL.POWER: Player.Playdata.PassiveSkill.allStats.Power = Value; break;
                case PLAYER_SKILL.STAMINA: Player.Playdata.PassiveSkill.allStats.Stamina = Value; break;
                case PLAYER_SKILL.ATTACK: Player.Playdata.PassiveSkill.allStats.Attack = Value; break;
                case PLAYER_SKILL.HEALTH: Player.Playdata.PassiveSkill.allStats.Health = Value; break;
                //일꾼
                case PLAYER_SKILL.WORKER_POWER: Player.Playdata.PassiveSkill.workerStats.Power = Value; break;
                case PLAYER_SKILL.WORKER_STAMINA: Player.Playdata.PassiveSkill.workerStats.Stamina = Value; break;
                case PLAYER_SKILL.WORKER_ATTACK: Player.Playdata.PassiveSkill.workerStats.Attack = Value; break;
                case PLAYER_SKILL.WORKER_HEALTH: Player.Playdata.PassiveSkill.workerStats.Health = Value; break;
                //전사
                case PLAYER_SKILL.WARRIOR_POWER: Player.Playdata.PassiveSkill.warriorStats.Power = Value; break;
                case PLAYER_SKILL.WARRIOR_STAMINA: Player.Playdata.PassiveSkill.warriorStats.Stamina = Value; break;
                case PLAYER_SKILL.WARRIOR_ATTACK: Player.Playdata.PassiveSkill.warriorStats.Attack = Value; break;
                case PLAYER_SKILL.WARRIOR_HEALTH: Player.Playdata.PassiveSkill.warriorStats.Health = Value; break;
                //요리사
                case PLAYER_SKILL.CHEF_POWER: Player.Playdata.PassiveSkill.chefStats.Power = Value; break;
                case PLAYER_SKILL.CHEF_STAMINA: Player.Playdata.PassiveSkill.chefStats.Stamina = Value; break;
                case PLAYER_SKILL.CHEF_ATTACK: Player.Playdata.PassiveSkill.chefStats.Attack = Value; break;
                case PLAYER_SKILL.CHEF_HEALTH: Player.Playdata.PassiveSkill.chefStats.Health = Value; break;
                //도둑
                case PLAYER_SKILL.THIEF_POWER: Player.Playdata.PassiveSkill.thiefStats.Power = Value; break;
                case PLAYER_SKILL.THIEF_STAMINA: Player.Playdata.PassiveSkill.thiefStats.Stamina = Value; break;
                case PLAYER_SKILL.THIEF_ATTACK: Player.Playdata.PassiveSkill.thiefStats.Attack = Value; break;
                case PLAYER_SKILL.THIEF_HEALTH: Player.Playdata.PassiveSkill.thiefStats.Health = Value; break;
            }
        }
    }

    public class CharacterSkill
    {
        public bool isAuto;
		/// <summary>
		/// ID and level are both kept encrypted; the ID getter decrypts on every read, so the skill
		/// lookups below decrypt it again each time.
		/// </summary>
		private string _id = string.Empty;
		private string _level = string.Empty;
        
		public CharacterSkill()
		{
			LEVEL = 0;
		}

		public string ID
        {
            get { return MyUtil.MyEncrypt.Decrypt(_id); }
            set { _id = MyUtil.MyEncrypt.Encrypt(value); }
        }

        public int LEVEL
        {
            get { return MyUtil.MyEncrypt.DecryptInt(_level); }
            set { _level = MyUtil.MyEncrypt.Encrypt(value); }
        }

        /// <summary>
        /// Raises the level by val and clamps it at the database maxLevel; for example, level 9
        /// with max 10 and val 3 ends at 10. Hotkeys are then refreshed so the UI shows the new
        /// level.
        /// </summary>
        public void LevelUP(int val = 1)
        {
            DwarfSkillData dsData = GMDBData.instance._dwarfSkillLoader.FindItem(ID);
            LEVEL = UnityEngine.Mathf.Min(LEVEL + val, dsData.maxLevel);
            GMSceneManager.SceneMgr.UiScene.HotkeyRefresh();
        }

        // 광부 스킬 인스턴스 생성,.
        public void NewActiveMine(out MineSkill.Base mineskill, Character character)
        {
            DwarfSkillData dsData = GMDBData.instance._dwarfSkillLoader.FindItem(ID);
            // The factory picks the skill class from the database ID; when it returns null the out
            // value stays null and Init is skipped, so callers must check for null.
            mineskill = MineSkill.GetMineSkillClass.Get(dsData.ID);
            if (mineskill != null)
            {
                mineskill.Init(dsData, character);
            }
        }

        public void NewActiveBattle(out BattleSkill.Base battleSkill, Character character)
        {
            DwarfSkillData dsData = GMDBData.instance._dwarfSkillLoader.FindItem(ID);
            battleSkill = BattleSkill.GetBattleSkillClass.Get(dsData.ID);

            if (battleSkill != null)
            {
                battleSkill.Init(dsData, character);
            }
        }

        public void NewActiveTag(out TagSkill.Base tagSkill, Character character)
        {
            DwarfSkillData dsData = GMDBData.instance._dwarfSkillLoader.FindItem(ID);
            tagSkill = TagSkill.GetTagSkillClass.Get(dsData.ID);

            if (tagSkill != null)
            {
                tagSkill.Init(dsData, character);
            }
        }

        /// <summary>
        /// The ID is upper-cased so matching ignores case. Each group of four IDs writes one stat,
        /// using the first value entry computed at the current level. A missing database row or an
        /// ID not listed leaves PassiveStats unchanged.
        /// </summary>
        public void InitPassive(ref SkillStats PassiveStats)
        {
            DwarfSkillData Data = GMDBData.instance._dwarfSkillLoader.FindItem(ID);
            if(Data != null)
            {
                switch (ID.ToUpper())
                {
                    case "CHAR_SKILL_11301":
                    case "CHAR_SKILL_11331":
                    case "CHAR_SKILL_11311":
                    case "CHAR_SKILL_11321":
                        PassiveStats.Stamina = Data.valueData[0].CalculationValue(LEVEL);
                        break;
                    case "CHAR_SKILL_11302":
                    case "CHAR_SKILL_11312":
                    case "CHAR_SKILL_11322":
                    case "CHAR_SKILL_11332":
                        PassiveStats.Power = Data.valueData[0].CalculationValue(LEVEL);
                        break;
                    case "CHAR_SKILL_11303":
                    case "CHAR_SKILL_11323":
                    case "CHAR_SKILL_11313":
                    case "CHAR_SKILL_11333":
                        PassiveStats.Health = Data.valueData[0].CalculationValue(LEVEL);
                        break;
                    case "CHAR_SKILL_11304":
                    case "CHAR_SKILL_11324":
                    case "CHAR_SKILL_11314":
                    case "CHAR_SKILL_11334":
                        PassiveStats.Attack = Data.valueData[0].CalculationValue(LEVEL);
                        break;
                    case "CHAR_SKILL_11305":
                    case "CHAR_SKILL_11325":
                    case "CHAR_SKILL_11315":
                    case "CHAR_SKILL_11335":
                        PassiveStats.Defence = Data.valueData[0].CalculationValue(LEVEL);
                        break;
                }
            }
        }
    }

    //상점
    public class Shop
    {
		/// <summary>
		/// The shop clock is the unbiased time taken at Init plus the seconds Unity has counted
		/// since startup; before Init it is based on DateTime.MinValue. The value is static, so
		/// every shop item shares it.
		/// </summary>
		public static System.DateTime TodayDateTime
		{
			get { return _todayDateTime.AddSeconds(UnityEngine.Time.time); }
		}

		public ShopItem_Package Package1 = new ShopItem_Package();
        public ShopItem_Package Package2 = new ShopItem_Package();
        public ShopItem_Package Package3 = new ShopItem_Package();

        public ShopItem_Premium Premium1 = new ShopItem_Premium();
        public ShopItem_Premium Premium2 = new ShopItem_Premium();
        public ShopItem_Premium Premium3 = new ShopItem_Premium();
        //─────────────────── 오늘의 상품	
        public ShopItem_ToDay Today = new ShopItem_ToDay();

        //─────────────────── 무료 열쇠
        public ShopItem_Timer Item = new ShopItem_Timer(0, 0, 60);  
        public ShopItem_Timer Card = new ShopItem_Timer(0, 0, 45); 

        public ShopItem_Package Legend2Tier1 = new ShopItem_Package();
        public ShopItem_Package Legend2Tier2 = new ShopItem_Package();
        public ShopItem_Package Legend2Tier3 = new ShopItem_Package();
        public ShopItem_Package Legend2Tier4 = new ShopItem_Package();

		private static System.DateTime _todayDateTime = System.DateTime.MinValue;	

		public void Init()
        {// 상점 시간은 어차피 저장할 의미가 없으므로 날아가도 된다

			// Only Today is initialized here; its refresh check depends on the shop clock set on
			// the line above.
			_todayDateTime = UnbiasedTime.Instance.Now();
			Today.Init();
        }
    }

    public abstract class ShopItem
    {
        public abstract void Init();
        public virtual void BuyComplete() { }
    }
    public class ShopItem_Timer : ShopItem
    {
        int refreshDay;
        int refreshHour;
        int refreshMin;
        public System.DateTime saveTime = System.DateTime.MinValue;

        public ShopItem_Timer(int day, int hour, int min)
        {
            refreshDay = day;
            refreshHour = hour;
            refreshMin = min;
        }

        /// <summary>
        /// Copies the shop clock down to whole seconds, dropping any fraction, then adds the
        /// refresh offsets. For example, 12:00:30.7 with a 45-minute timer gives 12:45:30.
        /// </summary>
        void SetSaveTime()
        {
            saveTime = new System.DateTime(Shop.TodayDateTime.Year, Shop.TodayDateTime.Month, Shop.TodayDateTime.Day, Shop.TodayDateTime.Hour, Shop.TodayDateTime.Minute, Shop.TodayDateTime.Second);
            saveTime = saveTime.AddDays(refreshDay);
            saveTime = saveTime.AddHours(refreshHour);
            saveTime = saveTime.AddMinutes(refreshMin);
        }

        /// <summary>
        /// A saveTime of MinValue marks a timer that was never set, so only that first Init starts
        /// a countdown; after that, only a purchase moves it.
        /// </summary>
        public override void Init()
        { // 멤버변수가 널일때(첫접속일때) 1회만 진행됨
            if (saveTime.Equals(System.DateTime.MinValue))
                SetSaveTime();
        }

        /// <summary>
        /// Time left until saveTime; it turns negative once the refresh moment has passed. For
        /// example, saveTime 12:45:00 at 12:30:10 gives 14 minutes 50 seconds.
        /// </summary>
        public System.TimeSpan RefreshTime
        {
            get
            {
                System.TimeSpan sum = new System.TimeSpan(saveTime.Ticks - Shop.TodayDateTime.Ticks);
                return sum;
            }
        }

        /// <summary>
        /// Each purchase restarts the full refresh interval from the current shop time.
        /// </summary>
        public override void BuyComplete()
        {
            SetSaveTime();
        }
    }
    public class ShopItem_ToDay : ShopItem
    {
        public int BuyCount = 0;
        public ShopData shopData = new ShopData();	// 판매 상품데이터
        public System.DateTime saveTime = System.DateTime.MinValue;

        /// <summary>
        /// Stores midnight of the current shop day, so a refresh becomes due at the next midnight.
        /// </summary>
        public void SaveToday()
        {
            saveTime = new System.DateTime(Shop.TodayDateTime.Year, Shop.TodayDateTime.Month, Shop.TodayDateTime.Day);
        }

        /// <summary>
        /// True once a full day has passed since saveTime. For a saveTime of 00:00 on one day, it
        /// becomes true at 00:00 the next day.
        /// </summary>
        public bool IsRefreshItem
        {
            get{ return (saveTime.AddDays(1).Ticks <= Shop.TodayDateTime.Ticks); }
        }

        public override void Init()
        {
            // On the first Init, saveTime is set to exactly one day before now, not to midnight.
            // The day is then already due on any later check, which lets the else branch move it
            // to a midnight date.
            if (saveTime.Equals(System.DateTime.MinValue))
            {
                saveTime = Shop.TodayDateTime.AddDays(-1);
                BuyCount = 0;
            }
            else if (IsRefreshItem == true)
            { // 하루가 지났다면
                SaveToday();
                BuyCount = 0;
            }
        }

        /// <summary>
        /// The count is set to 1, not increased, so it marks that today's item has been bought, and
        /// Init clears it when the day rolls over.
        /// </summary>
        public override void BuyComplete()
        {
            BuyCount = 1;
        }
    }
    public class ShopItem_Package : ShopItem
    {
        public int BuyCount = 0;

        public ShopItem_Package()
        { }
        public override void Init() { }
        public override void BuyComplete()
        {
            base.BuyComplete();
            // Purchases keep adding up and are never reset by Init, which does nothing for
            // packages.
            ++BuyCount;
        }
    }
    public class ShopItem_Premium : ShopItem_Package
    { 
    }

    //상점 광고 보상
    public class ADSReward
    {
		/// <summary>
		/// Cooldown in seconds, 3 minutes, applied after an ad is shown.
		/// </summary>
		public const double		ADSWaitCoolSEC	= 180;
		private string count = string.Empty;
		public System.DateTime showDateTime = System.DateTime.MinValue;

		public ADSReward()
		{
			COUNT = 0;
			// The show time starts at the current time, so isReady is true right after
			// construction.
			showDateTime = UnbiasedTime.Instance.Now();
		}
        
		public int COUNT
        {
            get { return MyUtil.MyEncrypt.DecryptInt(count); }
            set { count = MyUtil.MyEncrypt.Encrypt(value); }
        }

        public void AddTime()
        {
            showDateTime = System.DateTime.Now.AddSeconds(ADSWaitCoolSEC);
        }

        /// <summary>
        /// Ready once the unbiased current time reaches showDateTime.
        /// </summary>
        public bool isReady
        {
            get
            {
                return (UnbiasedTime.Instance.Now().Ticks >= showDateTime.Ticks);
            }
        }
    }

    public class ServerPushData
    {
		private string tick = string.Empty;
		private string id = string.Empty;

		public ServerPushData()
		{
			serverTick = 0;
			ID = 0;
		}
        
		/// <summary>
		/// The tick and ID are kept encrypted and decrypted on each read; the constructor writes
		/// zeros so both strings hold valid values.
		/// </summary>
		public long serverTick
        {
            get { return MyUtil.MyEncrypt.DecryptLong(tick); }
            set { tick = MyUtil.MyEncrypt.Encrypt(value); }
        }

        public int ID 
        {
            get { return MyUtil.MyEncrypt.DecryptInt(id); }
            set { id = MyUtil.MyEncrypt.Encrypt(value); }
        }
    }

    /// <summary>
    /// Bit flags for help messages already shown: LEVEL is 1, SKILL is 2 and EQUIP is 4, combined
    /// in one int that LoadData and GetTypeValue pass through unchanged.
    /// </summary>
    public class HelpMessageData
    {
        public enum TYPE
        {
            LEVEL = 1,
            SKILL = 2,
            EQUIP = 4
        };

        private int type;

        /// <summary>
        /// True only when every bit of t is set; with type 5, LEVEL and EQUIP are clear but SKILL
        /// is not.
        /// </summary>
        public bool IsClear(TYPE t)
        {
            return (type & (int)t) == (int)t;
        }

        public void LoadData(int typeValue)
        {
            type = typeValue;
        }

        public int GetTypeValue
        {
            get { return type; }
        }

        /// <summary>
        /// SKILL is set only when the LEVEL flag is already set on the global
        /// Player.helpMessageData, not on this instance's own bits. For example, type 1 becomes 3,
        /// while type 0 stays 0. Other flags are set without any condition.
        /// </summary>
        public void SetClear(TYPE t)
        {
            //레벨 체크 없이 작동시 강제 설정
            if (t == TYPE.SKILL)
            {
                if (Player.helpMessageData.IsClear(TYPE.LEVEL))
                    type |= (int)t;
            }
            else
                type |= (int)t;
        }
    }

    [System.Serializable]
    public class QuestInfo
    {
        public bool isReward = false;
        public int clearCnt = 0;
        public string ID = string.Empty;

        public QuestInfo()
        {
            
        }

        /// <summary>
        /// Writes into the fields of an object that already exists, so target must not be null; the
        /// reference itself is not replaced.
        /// </summary>
        public void Copy(ref QuestInfo target)
        {
            target.isReward = this.isReward;
            target.clearCnt = this.clearCnt;
            target.ID = this.ID;
        }

        public void SetData(string id, int clearCount = 0, bool reward = false)
        {
            ID = id;
            clearCnt = clearCount;
            isReward = reward;
        }

    }

    /// <summary>
    /// The rewardCnt field counts completed smithy quests and is also the index of the current
    /// quest in the smithy list.
    /// </summary>
    [System.Serializable]
    public class SmithyQuestClearInfo  // 대장장이 퀘스트
    {
        public SmithyQuestData DB;  // 담당 퀘스트 데이터
        public int rewardCnt = 0;   // 완료횟수 -> DB 캐쉬용도
        public QuestInfo questInfo = new QuestInfo();

        public SmithyQuestClearInfo()
        {
            
        }

        public void Copy(ref SmithyQuestClearInfo target)
        {
            // The database row is not copied; the target finds it again through CheckedQuest.
            this.questInfo.Copy(ref target.questInfo);
            target.rewardCnt = this.rewardCnt;
        }

        // 유저 클리어 정보 저장중 정보가 없으면 완료횟수 받아 디비불러옴
        public void CheckedQuest()
        {
            // When every quest in the list has been rewarded, DB becomes null, and isAllClear
            // reports that. For example, with a list of 5 and rewardCnt 5, DB is null.
            if (rewardCnt >= GMDBData.instance._homeSmithyLoader.smithyDataList.Count)
            {
                DB = null;
            }
            else
            {
                DB = GMDBData.instance._homeSmithyLoader.smithyDataList[rewardCnt];
            }    
        }

        public bool isAllClear
        {
            get { return DB == null; }
        }

        /// <summary>
        /// Adds cnt only when itemID is one of the quest's target items, and caps progress at the
        /// quest's required count. Nothing happens after all quests are done.
        /// </summary>
        public void QuestPlay(int itemID, int cnt)
        {
            if (!isAllClear)
            {
                bool isTarget = false;
                for (int i = 0; i < DB.itemID.Count; ++i)
                {
                    if (DB.itemID[i] == itemID)
                    {
                        isTarget = true;
                        break;
                    }
                }

                if (isTarget)
                {
                    questInfo.clearCnt = UnityEngine.Mathf.Min(DB.count, questInfo.clearCnt + cnt);
                }
            }
        }
    }

    [System.Serializable]
    public class DailyQuestClearInfo
    {
        /// <summary>
        /// Holds 0 before the first draw. After a draw it holds the exact draw time, which is later
        /// than that day's midnight, so a new draw comes only from the next day on.
        /// </summary>
        public long takeTick = 0;                           // 퀘스트 받을 시간 0이면 처음, 다를 경우 오늘 날자
        public QuestInfo[] questInfo = new QuestInfo[6];    // 오늘 하루 퀘스트 정보

        // 퀘스트 데이터
        private DailyQuestData[] DB = new DailyQuestData[6];   // 데이터 넘버순 5개, 모두 완료 보상

        public DailyQuestClearInfo()
        {
            for (int i = 0; i < questInfo.Length; ++i)
            {
                questInfo[i] = new QuestInfo();
            }
        }

        /// <summary>
        /// Only the take time and progress are copied; the target's quest rows come from its own
        /// CheckedQuest.
        /// </summary>
        public void Copy(ref DailyQuestClearInfo target)
        {
            target.takeTick = this.takeTick;
            for (int i = 0; i < questInfo.Length; ++i)
            {
                this.questInfo[i].Copy(ref target.questInfo[i]);
            }
        }

        /// <summary>
        /// Draws new quests on the first run or on a new day. Otherwise it looks up today's rows
        /// from the saved IDs, searching group i+1 for slot i, and puts the all-complete row in the
        /// last slot. For example, a draw at 10:30 on one day is followed by a reload later that
        /// day, but the next midnight is later than 10:30 that day, so a new draw happens.
        /// </summary>
        public void CheckedQuest()
        {
            System.DateTime NowDate = new System.DateTime(UnbiasedTime.Instance.Now().Year, UnbiasedTime.Instance.Now().Month, UnbiasedTime.Instance.Now().Day);

            if (takeTick == 0 || NowDate.Ticks > takeTick)
            {
                takeTick = NowDate.Ticks;
                NewQuest();
            }
            else
            {
                for (int i = 0; i < questInfo.Length - 1; ++i)
                {
                    DB[i] = GMDBData.instance._homeDailyLoader.Find(i + 1, questInfo[i].ID);
                }
				DB[questInfo.Length - 1] = GMDBData.instance._homeDailyLoader.allComp;
            }
        }

        public void TestQuest()
        {
            NewQuest();
        }

		/// <summary>
		/// Collects the quests that are always eligible, because they have no map or the map ALL,
		/// plus those whose map the player has cleared. If none qualify, the first quest is used,
		/// and one is chosen at random from the eligible list.
		/// </summary>
		private DailyQuestData GetNewQuest(DailyQuestData[] questArray)
		{
			System.Collections.Generic.List<DailyQuestData> lst = new System.Collections.Generic.List<DailyQuestData>();

			for (int i = 0; i < questArray.Length; ++i)
			{
				if (string.IsNullOrEmpty(questArray[i].Map)
				    || questArray[i].Map.ToUpper().Equals("ALL"))
				{ // 무조건 뽑히는 케이스인 경우(맵이 없거나 All)
					lst.Add(questArray[i]);       
				}
				else if (Player.Playdata.IsClear(questArray[i].Map))
				{ // 클리어한 사냥터인 경우
					lst.Add(questArray[i]);       
				}
			}

			if (lst.Count <= 0 && questArray.Length > 0)
			{ // 한개도 안들어간 경우 첫번째 퀘스트는 꼭 들어가도록
				lst.Add(questArray[0]);
			}
        
			return lst[UnityEngine.Random.Range(0, lst.Count)];
		}

        /// <summary>
        /// Progress is reset only here, when a new set of quests is drawn; CheckedQuest on the same
        /// day keeps the saved progress.
        /// </summary>
        void NewQuest()
        {
			// 데이터 뽑고
			DB[0] = GetNewQuest(GMDBData.instance._homeDailyLoader.g1.ToArray());
			DB[1] = GetNewQuest(GMDBData.instance._homeDailyLoader.g2.ToArray());
			DB[2] = GetNewQuest(GMDBData.instance._homeDailyLoader.g3.ToArray());
			DB[3] = GetNewQuest(GMDBData.instance._homeDailyLoader.g4.ToArray());
			DB[4] = GetNewQuest(GMDBData.instance._homeDailyLoader.g5.ToArray());
			DB[5] = GMDBData.instance._homeDailyLoader.allComp;
            // 클리어 초기화 (뽑을때만)
			for (int i = 0; i < DB.Length; ++i)
			{
                questInfo[i].SetData(DB[i].ID, 0);
			}

            // Records the exact draw time rather than midnight, which the day check in
            // CheckedQuest depends on.
            takeTick = UnbiasedTime.Instance.Now().Ticks;
        }

        /// <summary>
        /// A quest advances only when the type, number target, text target and job all match.
        /// Progress is capped at the quest's required count: needing 10 with 8 done, adding 5 gives
        /// 10. The last slot's progress is set to how many of the first five quests have been
        /// rewarded.
        /// </summary>
        public void QuestPlay(DailyQuestData.TYPE type, int nTarget = 0, string strTarget = "", int cnt = 1, JOB job = JOB.NONE)
        {
			int AllClearCount = 0;
			for (int i = 0; i < DB.Length - 1; ++i)
            {
                if (DB[i] != null)
                {
                    if (DB[i].type == type && DB[i].ntarget.Equals(nTarget)
                        && DB[i].strTarget.Equals(strTarget) && DB[i].job.Equals(job))
                    {
						questInfo[i].clearCnt = UnityEngine.Mathf.Min(DB[i].count, questInfo[i].clearCnt + cnt);
					}
                }

                if (questInfo[i].isReward)
                {
                    ++AllClearCount;
                }
            }
            questInfo[questInfo.Length - 1].clearCnt = AllClearCount;
        }
    }

    [System.Serializable]
    public class TradeInfo
    {
        public int toID;
        public long tradeTimeTick;
        public TradeSlotData[] slotData = new TradeSlotData[3];
        private int[] itemList = new int[] { 22201, 
                                     22301, 
                                     22401,
                                     22501 };

        public TradeInfo()
        {
            for (int i = 0; i < slotData.Length; ++i)
            {
                slotData[i] = new TradeSlotData();
            }
        }

        /// <summary>
        /// Sets the trade to expire one hour from now and picks at random the item the trade gives.
        /// That item is removed from the choices, so no slot asks for the item it gives; the slots
        /// themselves may ask for the same item.
        /// </summary>
        public void Refresh()
        {
            tradeTimeTick = UnbiasedTime.Instance.Now().AddHours(1).Ticks;

            System.Collections.Generic.List<int> toList = new System.Collections.Generic.List<int>();
            for (int i = 0; i < itemList.Length; ++i)
            {
                toList.Add(itemList[i]);
            }
            toID = toList[UnityEngine.Random.Range(0, toList.Count)];
            toList.Remove(toID);

            for (int i = 0; i < slotData.Length; ++i)
            {
                slotData[i].Refresh(toList.ToArray());
            }
        }

        /// <summary>
        /// Copies into the target's existing slot objects, so target must already have three slots;
        /// itemList is not copied.
        /// </summary>
        public void Copy(ref TradeInfo target)
        {
            target.toID = toID;
            target.tradeTimeTick = tradeTimeTick;
            for (int i = 0; i < slotData.Length; ++i)
            {
                slotData[i].Copy(ref target.slotData[i]);
            }
        }
    }

    [System.Serializable]
    public class TradeSlotData
    {
        public int fromID;
        public int fromCnt;
        public bool reward;

        public void Copy(ref TradeSlotData target)
        {
            target.fromID = fromID;
            target.fromCnt = fromCnt;
            target.reward = reward;
        }

        /// <summary>
        /// Picks at random the material to ask for. If the player owns it, the amount is 1 up to
        /// the owned count mod 500; for example, owning 1234 gives 234, so the amount is 1 to 234,
        /// and owning exactly 500 gives an amount of 1. If the player does not own it, the amount
        /// is 1 to 100.
        /// </summary>
        public void Refresh(int[] id)
        {
            fromID = id[UnityEngine.Random.Range(0, id.Length)];

            if (Player.Inven.ContainsMaterial(fromID))
            {
                fromCnt = UnityEngine.Random.Range(1, (Player.Inven.GetMaterialCount(fromID) % 500) + 1);
            }
            else
            {
                fromCnt = UnityEngine.Random.Range(1, 101);
            }

            reward = false;
        }

        /// <summary>
        /// Costs fromCnt of the material plus 1000 coins per unit, and gives fromCnt of itemID. For
        /// example, fromCnt 12 takes 12 materials and 12000 coins and gives 12 items. If either
        /// cost can't be paid, it returns false and changes nothing.
        /// </summary>
        public bool Reward(int itemID)
        {
            if(Player.Inven.GetMaterialCount(fromID) >= fromCnt
                && Player.COIN.Count >= fromCnt * 1000)
            {
                Player.Inven.UseMaterial(fromID, fromCnt);
                Player.COIN.Use(fromCnt * 1000);
                Player.TakeItem(itemID, fromCnt);
                reward = true;
                return true;
            }

            return false;
        }
    }
}
