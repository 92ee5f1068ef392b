/*
 * Holds the numeric stats of one character layer, each value kept as a MyEncrypt string behind a
 * float property, plus per-element attack and defence values. CharacterStats derives base values
 * from the dwarf table, level, tier and card bonuses; ItemStats adds equipped items' main stats
 * flat and gathers option and set bonuses as percentages. maxStats sums those two and applies
 * percentage bonuses from items, skills, party and player passives; CurrentStats copies the result
 * while keeping live health and stamina. Each layer reads the ones before it, so they are rebuilt
 * in that order, as Character.StatsRefresh does.
 */
using System;
using System.Collections.Generic;


namespace GMData
{
    public class Stats
    {
        /// <summary>
        /// Init is virtual and runs from here; C# runs field initializers before constructor
        /// bodies, so rat, rdf and a subclass's own initialized fields exist when it runs.
        /// </summary>
        public Stats()
        {
            Init();
        }

        /// <summary>
        /// Per-element attack and defence values, read by GetAttributeValue_ATT and
        /// GetAttributeValue_DEF.
        /// </summary>
        public Resistance rat = new Resistance();              //공격 속성 저항
        public Resistance rdf = new Resistance();              //방어 속성 저항


        #region 변수

        /// <summary>
        /// Each stat is an encrypted string that Init fills at construction; all access goes
        /// through the properties below.
        /// </summary>
        private string _Power = string.Empty;               //힘
        private string _Stamina = string.Empty;             //스테미너
        private string _Attack = string.Empty;              //공격력
        private string _Health = string.Empty;              //체력
        private string _minerSpeed = string.Empty;          //채집시간
        private string _wipeOut = string.Empty;             //그로기 시간
        private string _injuryTime = string.Empty;             //부상시간       

        private string _Luck = string.Empty;                //행운
        private string _Defence = string.Empty;             //방어력
        private string _Critical = string.Empty;            //크리티컬 확률
        private string _Avoid = string.Empty;               //회피율

        private string _coinDrop = string.Empty;            //코인 추가 획득
        private string _rawDropRate = string.Empty;         //원석 드랍률 보너스
        private string _gemDropRate = string.Empty;         //보석 드랍 보너스
        private string _mineralDropRate = string.Empty;     //미네랄 드랍 보너스

        #endregion

        #region Encrypt, Decrypt 프로퍼티
        /// <summary>
        /// Each get decrypts and each set encrypts, so a compound assignment such as += does both.
        /// </summary>
        public float Power
        {
            get { return MyUtil.MyEncrypt.DecryptFloat(_Power); }
            set { _Power = MyUtil.MyEncrypt.Encrypt(value); }
        }

        public float Stamina
        {
            get { return MyUtil.MyEncrypt.DecryptFloat(_Stamina); }
            set { _Stamina = MyUtil.MyEncrypt.Encrypt(value); }
        }

        public float Attack
        {
            get { return MyUtil.MyEncrypt.DecryptFloat(_Attack); }
            set { _Attack = MyUtil.MyEncrypt.Encrypt(value); }
        }

        public float Health
        {
            get { return MyUtil.MyEncrypt.DecryptFloat(_Health); }
            set { _Health = MyUtil.MyEncrypt.Encrypt(value); }
        }

        public float minerSpeed
        {
            get { return MyUtil.MyEncrypt.DecryptFloat(_minerSpeed); }
            set { _minerSpeed = MyUtil.MyEncrypt.Encrypt(value); }
        }

        public float wipeOut
        {
            get { return MyUtil.MyEncrypt.DecryptFloat(_wipeOut); }
            set { _wipeOut = MyUtil.MyEncrypt.Encrypt(value); }
        }
        public float injuryTime
        {
            get { return MyUtil.MyEncrypt.DecryptFloat(_injuryTime); }
            set { _injuryTime = MyUtil.MyEncrypt.Encrypt(value); }
        }


        public float Luck
        {
            get { return MyUtil.MyEncrypt.DecryptFloat(_Luck); }
            set { _Luck = MyUtil.MyEncrypt.Encrypt(value); }
        }

        public float Defence
        {
            get { return MyUtil.MyEncrypt.DecryptFloat(_Defence); }
            set { _Defence = MyUtil.MyEncrypt.Encrypt(value); }
        }

        public float Critical
        {
            get { return MyUtil.MyEncrypt.DecryptFloat(_Critical); }
            set { _Critical = MyUtil.MyEncrypt.Encrypt(value); }
        }

        public float Avoid
        {
            get { return MyUtil.MyEncrypt.DecryptFloat(_Avoid); }
            set { _Avoid = MyUtil.MyEncrypt.Encrypt(value); }
        }

        public float CoinDrop
        {
            get { return MyUtil.MyEncrypt.DecryptFloat(_coinDrop); }
            set { _coinDrop = MyUtil.MyEncrypt.Encrypt(value); }
        }

        /// <summary>
        /// 원석 획득 보너스
        /// </summary>
        public float rawDropRate
        {
            get { return MyUtil.MyEncrypt.DecryptFloat(_rawDropRate); }
            set { _rawDropRate = MyUtil.MyEncrypt.Encrypt(value); }
        }

        /// <summary>
        /// 보석 획득 보너스
        /// </summary>
        public float gemDropRate
        {
            get { return MyUtil.MyEncrypt.DecryptFloat(_gemDropRate); }
            set { _gemDropRate = MyUtil.MyEncrypt.Encrypt(value); }
        }

        public float MineralDropRate
        {
            get { return MyUtil.MyEncrypt.DecryptFloat(_mineralDropRate); }
            set { _mineralDropRate = MyUtil.MyEncrypt.Encrypt(value); }
        }

        #endregion

        #region 스탯 설정

        /// <summary>
        /// Copies the fifteen scalar stats only; resistances stay as they are.
        /// </summary>
        public void SetStats(Stats stats)
        {
            Power = stats.Power;
            Stamina = stats.Stamina;
            Attack = stats.Attack;
            Health = stats.Health;
            minerSpeed = stats.minerSpeed;
            wipeOut = stats.wipeOut;
            Luck = stats.Luck;
            Defence = stats.Defence;
            Critical = stats.Critical;
            Avoid = stats.Avoid;
            injuryTime = stats.injuryTime;

            CoinDrop = stats.CoinDrop;
            rawDropRate = stats.rawDropRate;
            gemDropRate = stats.gemDropRate;
            MineralDropRate = stats.MineralDropRate;
        }

        public static void SetTypeToValue(StateType stateType, float val, Stats stats)
        {
            // Adds val to the field matching the type; unlisted types are ignored, and no type
            // reaches injuryTime.
            switch (stateType)
            {
                case StateType.POWER: stats.Power += val; break;
                case StateType.STAMINA: stats.Stamina += val; break;
                case StateType.MINE_SPEED: stats.minerSpeed += val; break;
                case StateType.TIRED_TIME: stats.wipeOut += val; break;

                case StateType.LUCK: stats.Luck += val; break;
                case StateType.ATTACK: stats.Attack += val; break;
                case StateType.HP: stats.Health += val; break;
                case StateType.DEF: stats.Defence += val; break;
                case StateType.CRI: stats.Critical += val; break;
                case StateType.DODGE: stats.Avoid += val; break;

                case StateType.COIN: stats.CoinDrop += val; break;
                case StateType.RAW_DROP: stats.rawDropRate += val; break;
                case StateType.GEM_DROP: stats.gemDropRate += val; break;
                case StateType.MINERAL: stats.MineralDropRate += val; break;
                default: break;
            }
        }
        #endregion

        #region ( + ) 연산자 오버로딩
        public static Stats operator +(Stats s1, Stats s2)
        {
            // Returns a new object with each scalar summed; its resistances stay zero and neither
            // operand changes, so += rebinds the variable to a new object.
            Stats s3 = new Stats();

            s3.Power = s1.Power + s2.Power;
            s3.Stamina = s1.Stamina + s2.Stamina;
            s3.Attack = s1.Attack + s2.Attack;
            s3.Health = s1.Health + s2.Health;
            s3.minerSpeed = s1.minerSpeed + s2.minerSpeed;
            s3.wipeOut = s1.wipeOut + s2.wipeOut;
            s3.injuryTime = s1.injuryTime + s2.injuryTime;
            s3.Luck = s1.Luck + s2.Luck;
            s3.Defence = s1.Defence + s2.Defence;
            s3.Critical = s1.Critical + s2.Critical;
            s3.Avoid = s1.Avoid + s2.Avoid;
            s3.CoinDrop = s1.CoinDrop + s2.CoinDrop;
            s3.rawDropRate = s1.rawDropRate + s2.rawDropRate;
            s3.gemDropRate = s1.gemDropRate + s2.gemDropRate;
            s3.MineralDropRate = s1.MineralDropRate + s2.MineralDropRate;

            return s3;
        }
        #endregion

        /// <summary>
        /// 자료형 초기화
        /// </summary>
        public virtual void Init()
        {
            // Zeroes every scalar and both resistance sets.
            Power = 0;
            Stamina = 0;
            Attack = 0;
            Health = 0;
            minerSpeed = 0;
            wipeOut = 0f;
            injuryTime = 0f;

            Luck = 0;
            Defence = 0;
            Critical = 0;
            Avoid = 0;

            CoinDrop = 0;
            rawDropRate = 0;
            gemDropRate = 0;
            MineralDropRate = 0;

            rat.Init();
            rdf.Init();
        }

        /// <summary>
        /// 속성에 대한 공격력 수치 확인
        /// </summary>
		public float GetAttributeValue_ATT(Attribute attribute)
		{
			// Element lookup on rat, and the DEF method below does the same on rdf; any other
			// attribute gives 0.
			switch (attribute)
			{
				case Attribute.FIRE:
                    return rat.FIRE;
				case Attribute.TREE:
                    return rat.TREE;
				case Attribute.WATER:
                    return rat.WATER;
				case Attribute.WIND:
                    return rat.WIND;
				default:
					return 0;
			}
		}

        /// <summary>
        /// 속성에 대한 방어력 수치 확인
        /// </summary>
		public float GetAttributeValue_DEF(Attribute attribute)
		{
			switch (attribute)
			{
				case Attribute.FIRE:
                    return rdf.FIRE;
				case Attribute.TREE:
                    return rdf.TREE;
				case Attribute.WATER:
                    return rdf.WATER;
				case Attribute.WIND:
                    return rdf.WIND;
				default:
					return 0;
			}
		}


    }

    public class CharacterStats : Stats
    {
        public CharacterStats()
        {
        }

        /// <summary>
        /// 캐릭터 스탯 세팅
        /// </summary>
        public void SetStats(DwarfStats dwarfStats, int lv, int tier, CharacterStats cardStats)
        {
            // Growth stats add a per-level increment times level plus the maxLv entry for the
            // tier, so tier must index maxLv. Example: base Attack 10, increment 2, level 3 and
            // maxLv[tier] 20 give 10 + 2 * 23 = 56.
            Attack = dwarfStats.Attack + dwarfStats.Lv_incAttack * (lv + GMDBData.instance.maxLv[tier]); 
            Power = dwarfStats.Power + dwarfStats.Lv_incPower * (lv + GMDBData.instance.maxLv[tier]);
            Health = dwarfStats.Health + dwarfStats.Lv_incHealth * (lv + GMDBData.instance.maxLv[tier]);
            Stamina = dwarfStats.Stamina + dwarfStats.Lv_incStemina * (lv + GMDBData.instance.maxLv[tier]);
            // These four scale only with tier as base * (1 + tier): base Luck 5 at tier 2 gives
            // 15, tier 0 keeps the base.
            Luck = dwarfStats.Luck + dwarfStats.Luck * tier;
            Defence = dwarfStats.Defence + dwarfStats.Defence * tier;
            Critical = dwarfStats.Critical + dwarfStats.Critical * tier;
            Avoid = dwarfStats.Avoid + dwarfStats.Avoid * tier;
            // Timers, mining speed and resistances come straight from the table row.
            wipeOut = dwarfStats.wipeOut;
            injuryTime = dwarfStats.injuryTime ;

            minerSpeed = dwarfStats.minerSpeed;

            rat.FIRE = dwarfStats.rat_fr;        // 공격 속성 불
            rat.WATER = dwarfStats.rat_wa;      // 공격 속성 물
            rat.TREE = dwarfStats.rat_tr;        // 공격 속성 나무
            rat.WIND = dwarfStats.rat_wd;        // 공격 속성 바람

            rdf.FIRE = dwarfStats.reg_fr;       // 방어 속성 불 
            rdf.WATER = dwarfStats.reg_wa;      // 방어 속성 물
            rdf.TREE = dwarfStats.reg_tr;       // 방어 속성 나무 
            rdf.WIND = dwarfStats.reg_wd;       // 방어 속성 바람            


            // Card bonuses are added flat after the table values for these eight fields.
            Attack += cardStats.Attack;
            Power += cardStats.Power;
            Health += cardStats.Health;
            Stamina += cardStats.Stamina;
            Luck += cardStats.Luck;
            Defence += cardStats.Defence;
            Critical += cardStats.Critical;
            Avoid += cardStats.Avoid;
        }
    }

    public class ItemStats : Stats
    {

        /// <summary>
        /// Number of equipped items per set ID; _setID lists the same IDs in first-seen order for
        /// iteration.
        /// </summary>
        private Dictionary<int, int> setItemCount = new Dictionary<int, int>();

        private List<int> _setID = new List<int>();

        /// <summary>
        /// Option and set bonuses stored as whole percents; maxStats applies them as multipliers.
        /// </summary>
        public Stats optionStats = new Stats();

        public ItemStats()
        {
        }

        /// <summary>
        /// Also clears option stats and set counts so SetStats rebuilds from scratch.
        /// </summary>
        public override void Init()
        {
            base.Init();

            optionStats.Power = 0;
            optionStats.Stamina = 0;
            optionStats.Attack = 0;
            optionStats.Health = 0;
            optionStats.minerSpeed = 0;
            optionStats.wipeOut = 0;
            optionStats.Luck = 0;
            optionStats.Defence = 0;
            optionStats.Critical = 0;
            optionStats.Avoid = 0;

            setItemCount.Clear();
            _setID.Clear();
        }

        /// <summary>
        /// 무기 속성 추가 기능
        /// </summary>
		private void SetResistance_Weapon(Attribute attribute, float val)
		{
			// A weapon's attribute percentage is subtracted from the matching attack value.
			switch (attribute)
			{
				case Attribute.FIRE:
                    rat.FIRE -= val;
					break;
				case Attribute.TREE:
                    rat.TREE -= val;
					break;
				case Attribute.WATER:
                    rat.WATER -= val;
					break;
				case Attribute.WIND:
                    rat.WIND -= val;
					break;
			}
		}

        /// <summary>
        /// 갑옷 속성 추가 기능
        /// </summary>
		private void SetResistance_Armor(Attribute attribute, float val)
		{
			// Every non-weapon item, accessories included, adds its percentage to the matching
			// defence value.
			switch (attribute)
			{
				case Attribute.FIRE:
                    rdf.FIRE += val;
					break;
				case Attribute.TREE:
                    rdf.TREE += val;
					break;
				case Attribute.WATER:
                    rdf.WATER += val;
					break;
				case Attribute.WIND:
                    rdf.WIND += val;
					break;
			}
		}

        /// <summary>
        /// 아이템 스탯 세팅
        /// </summary>
        /// <param name="itemList">아이템 리스트</param>
        public void SetStats(List<Item> itemList)
        {
            // Rebuilds from the list: main stats add flat to this object, option values times 100
            // go into optionStats (0.05 becomes 5, later read as 5%), and set membership is
            // counted. Each item needs a table entry.
            Init();

            for (int i = 0; i < itemList.Count; i++)
			{
                ItemData itemdata = GMDBData.instance._itemLoader.FindItem(itemList[i].ID);
                //무기 속성 설정
				if (itemdata.part == ITEM_PART.Weapon)
				{
					SetResistance_Weapon(itemdata.attribute, itemdata.attrPer);
				}
				else //갑옷 속성 설정
				{
					SetResistance_Armor(itemdata.attribute, itemdata.attrPer);
				}

                for (int j = 0; j < itemdata.MainState.Count; j++)
                {
                    SetTypeToValue(itemdata.MainState[j].Type, itemdata.MainState[j].Value, this);
                }
                
                for (int k = 0; k < itemdata.OptionState.Count; k++)
                {
                    SetTypeToValue(itemdata.OptionState[k].Type, itemdata.OptionState[k].Value * 100, optionStats);
                }

                if (setItemCount.ContainsKey(itemdata.SetID))
                    setItemCount[itemdata.SetID]++;
                else
                {
                    setItemCount.Add(itemdata.SetID, 1);
                    _setID.Add(itemdata.SetID);
                }
			}

            // Every set row whose required count is at most the number worn applies, so rows
            // stack: three items of a set with 2- and 4-piece rows apply only the 2-piece row.
            for (int i = 0; i < _setID.Count; i++)
			{
                int count = SetItemCount(_setID[i]);
                if (count > 0)
				{
                    SetItemData[] setItem = GMDBData.instance._setItemLoader.Find(_setID[i]);
					for (int j = 0; j < setItem.Length; j++)
					{
						if (setItem[j].Cnt <= count)
						{
							SetTypeToValue(setItem[j].stateData.Type, setItem[j].stateData.Value * 100, optionStats);
						}
					}
				}
			}

        }

       
        //전체 아이템 중 속한 셋팅 아이템 갯수를 구한다.
        public int SetItemCount(int setID)
        {
            // Returns 0 for a set ID absent from the last SetStats call.
            if(setItemCount.ContainsKey(setID))
                return setItemCount[setID];

            return 0;
        }
    }

    /// <summary>
    /// 스킬1, 스킬2, 패시브 스킬, 액티브 스킬, 파티 스킬 등으로 오는 스탯들
    /// </summary>
    public class SkillStats : Stats
    {
        public SkillStats()
        {
        }
    }

    /// <summary>
    /// 캐릭터가 갖춰진 스탯들의 최대치
    /// </summary>
    public class maxStats : Stats
    {
        public maxStats()
        {
        }

        /// <summary>
        /// Other jobs add nothing; because + returns a new object, the ref parameter is what passes
        /// that object back.
        /// </summary>
        void AddPlayerPassiveSkill(JOB job, ref Stats stats)
        {
            switch (job)
            {
                case JOB.WORKER:
                    stats += Player.Playdata.PassiveSkill.workerStats;
                    break;
                case JOB.WARRIOR:
                    stats += Player.Playdata.PassiveSkill.warriorStats;
                    break;
                case JOB.CHEF:
                    stats += Player.Playdata.PassiveSkill.chefStats;
                    break;
                case JOB.THIEF:
                    stats += Player.Playdata.PassiveSkill.thiefStats;
                    break;
            }
        }

        public void SetStats(JOB job, CharacterStats characterStats, ItemStats itemStats, SkillStats passiveSkillStats, SkillStats activeSkillStats)
        {
            // Flat character plus item totals are copied first; the sum carries no resistances, so
            // those are set at the end.
            Stats prevStats = characterStats + itemStats;

            Power = prevStats.Power;
            Stamina = prevStats.Stamina;
            Attack = prevStats.Attack;
            Health = prevStats.Health;
            minerSpeed = prevStats.minerSpeed;
            wipeOut = prevStats.wipeOut;
            injuryTime = prevStats.injuryTime;
            
            Luck = prevStats.Luck;
            Defence = prevStats.Defence;
            Critical = prevStats.Critical;
            Avoid = prevStats.Avoid;

            // Percent pool from item options, passive skills, party buff, all-job passives and the
            // job's passives. Each stat becomes value * (1 + p / 100): flat Attack 56 with
            // p.Attack 10 gives 61.6.
            Stats p = itemStats.optionStats + passiveSkillStats + Player.party.partyBuff + Player.Playdata.PassiveSkill.allStats;
            
            AddPlayerPassiveSkill(job, ref p);


            Power = Power + (Power * p.Power * 0.01f);
            Stamina = Stamina + (Stamina * p.Stamina * 0.01f);
            Attack = Attack + (Attack * p.Attack * 0.01f);
            Health = Health + (Health * p.Health * 0.01f);
            minerSpeed = minerSpeed + (minerSpeed * p.minerSpeed * 0.01f);
            wipeOut = wipeOut + (wipeOut * p.wipeOut * 0.01f);
            injuryTime = injuryTime + (injuryTime * p.injuryTime * 0.01f);

            Luck = Luck + (Luck * p.Luck * 0.01f);
            Defence = Defence + (Defence * p.Defence * 0.01f);
            Critical = Critical + (Critical * p.Critical * 0.01f);
            Avoid = Avoid + (Avoid * p.Avoid * 0.01f);

            
            // Drop bonuses come from items alone and get no percentage scaling.
            CoinDrop = itemStats.CoinDrop;
            rawDropRate = itemStats.rawDropRate;
            gemDropRate = itemStats.gemDropRate;            
            MineralDropRate = itemStats.MineralDropRate;

            // Active skill and party skill percentages compound after the first pool: 61.6 with
            // s.Attack 20 gives 73.92. injuryTime is not scaled here.
            Stats s = activeSkillStats + Player.party.activePartySkillStats;

            Power = Power + (Power * s.Power * 0.01f);
            Stamina = Stamina + (Stamina * s.Stamina * 0.01f);
            Attack = Attack + (Attack * s.Attack * 0.01f);
            Health = Health + (Health * s.Health * 0.01f);
            minerSpeed = minerSpeed + (minerSpeed * s.minerSpeed * 0.01f);
            wipeOut = wipeOut + (wipeOut * s.wipeOut * 0.01f);

            Luck = Luck + (Luck * s.Luck * 0.01f);
            Defence = Defence + (Defence * s.Defence * 0.01f);
            Critical = Critical + (Critical * s.Critical * 0.01f);
            Avoid = Avoid + (Avoid * s.Avoid * 0.01f);

            // 속성별 공방
            rat.FIRE = characterStats.rat.FIRE + itemStats.rat.FIRE;
            // Resistances are plain sums of character and item values, with no percentage bonus.
            rat.WATER = characterStats.rat.WATER + itemStats.rat.WATER;
            rat.WIND = characterStats.rat.WIND + itemStats.rat.WIND;
            rat.TREE = characterStats.rat.TREE + itemStats.rat.TREE;

            rdf.FIRE = characterStats.rdf.FIRE + itemStats.rdf.FIRE;
            rdf.WATER = characterStats.rdf.WATER + itemStats.rdf.WATER;
            rdf.WIND = characterStats.rdf.WIND + itemStats.rdf.WIND;
            rdf.TREE = characterStats.rdf.TREE + itemStats.rdf.TREE;
        }
    }
    /// <summary>
    /// 캐릭터의 실제 유효 값
    /// </summary>
    public class CurrentStats : Stats
    {
        public CurrentStats()
        {
        }

        /// <summary>
        /// Mining speed is scaled by the party animation speed. With isFull false, health and
        /// stamina only drop to the new maximum: 30 with max 50 stays 30, with max 20 becomes 20. A
        /// new object starts at 0, so it needs one full refill.
        /// </summary>
        public void SetStats(Stats stats, bool isFull)
        {
            Power = stats.Power;
            Attack = stats.Attack;
            minerSpeed = stats.minerSpeed * Player.party.partyAnimationSpd;
            wipeOut = stats.wipeOut;
            Luck = stats.Luck;
            Defence = stats.Defence;
            Critical = stats.Critical;
            Avoid = stats.Avoid;

			if(!isFull)
			{
            Stamina = UnityEngine.Mathf.Min(Stamina, stats.Stamina);
            Health = UnityEngine.Mathf.Min(Health, stats.Health);
			}
			else
			{
				Stamina = stats.Stamina;
				Health = stats.Health;
			}
        }
    }

    // 속성 저항 
    public class Resistance
    {
		#region Fields
        // 속성 아이템 추가
        private string fire = string.Empty;                   // 화
        /// <summary>
        /// Element values kept as MyEncrypt strings of the float's text and zeroed by Init at
        /// construction.
        /// </summary>
        private string water = string.Empty;                  // 수
        private string wind = string.Empty;                   // 풍
        private string tree = string.Empty;                   // 목
		#endregion

        public Resistance()
        {
            Init();
        }

        public void Init()
        {
            FIRE = 0;
            WATER = 0;
            WIND = 0;
            TREE = 0;
        }

		#region Properties
        public float FIRE
        {
            get { return MyUtil.MyEncrypt.DecryptFloat(fire); }
            set { fire = MyUtil.MyEncrypt.Encrypt(value.ToString()); }
        }

        public float WATER
        {
            get { return MyUtil.MyEncrypt.DecryptFloat(water); }
            set { water = MyUtil.MyEncrypt.Encrypt(value.ToString()); }
        }

        public float WIND
        {
            get { return MyUtil.MyEncrypt.DecryptFloat(wind); }
            set { wind = MyUtil.MyEncrypt.Encrypt(value.ToString()); }
        }

        public float TREE
        {
            get { return MyUtil.MyEncrypt.DecryptFloat(tree); }
            set { tree = MyUtil.MyEncrypt.Encrypt(value.ToString()); }
        }
		#endregion
    }
}
