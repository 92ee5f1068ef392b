/*
 * Models one dwarf in the party: its ID, level and tier, equipped items, skills, hospital timers
 * and layered stats. Level, tier, item and card changes all end in StatsRefresh, which rebuilds
 * characterStats, then itemStats, then maxStats, and finally currentStats. Update is called with a
 * frame time: it ticks the mine skill cooldown, regenerates health and stamina every ten seconds,
 * and counts down the two hospital timers, calling HospitalOut when one expires. Damage and
 * UseStamina start those timers when health or stamina reaches zero, and while either timer runs
 * the character cannot work, fight or recover.
 */
using System;
using System.Collections.Generic;

namespace GMData
{
    public class Character
    {
        /// <summary>
        /// Scene-side object for this character; HospitalOut notifies it when it is not null.
        /// </summary>
        public GMDwarf DWARF;

		public Attribute attribute;                     //속성
        /// <summary>
        /// Live health and stamina; on each refresh the other values are copied from maxStats, and
        /// health and stamina are clipped or refilled.
        /// </summary>
        public CurrentStats currentStats = new CurrentStats();            //current
        /// <summary>
        /// Combined totals rebuilt by StatsRefresh; they cap recovery and supply injuryTime and
        /// wipeOut for the hospital timers.
        /// </summary>
        public maxStats maxStats = new maxStats();                 //총 스테이터스
        public CharacterStats characterStats = new CharacterStats();          //캐릭터 기본 스테이터스
        /// <summary>
        /// Flat bonuses added by SkillStatsUp; nothing here resets them, and
        /// CharacterStats.SetStats reads them on every refresh.
        /// </summary>
        public CharacterStats cardStats = new CharacterStats();               //카드
        public ItemStats itemStats = new ItemStats();             //아이템 스텟
        public SkillStats passiveSkillStats = new SkillStats();         //패시브 스킬
        public SkillStats activeSkillStats = new SkillStats();          //엑티브 스킬(파티 스킬)
        #region 아이템 장착품
        /// <summary>
        /// Slot fields are set through the slot properties and cleared by UnEquip; an item in a
        /// slot is also in itemList.
        /// </summary>
        private Item weapon;
        private Item armor;
        private Item helm;
        private Item boots;
        private Item accessory1;
        private Item accessory2;
        #endregion


        /// <summary>
        /// Skill handlers built by Init through out parameters; they stay null until Init finds the
        /// dwarf.
        /// </summary>
        public MineSkill.Base mineSkillProc;
        public BattleSkill.Base battleSkillProc;
        public TagSkill.Base tagSkillProc;

        public string NAME = string.Empty;                   //이름
		public JOB job = JOB.ALL;                   //직업
        /// <summary>
        /// ID, level and tier are kept only as MyEncrypt strings and are read back through the
        /// properties below.
        /// </summary>
        private string _id = string.Empty;                 //ID
        private string level = string.Empty;              //레벨        
        private string tier = string.Empty;               //티어
        private const float recoveryTime = 10.0f;       //회복 시간
        public float recoveryCurTime = 0f;              //회복 가산 시간
		/// <summary>
		/// Seconds left in hospital after health hit zero; the next field does the same after
		/// stamina hits zero, and a positive value in either makes isNotWork true.
		/// </summary>
		public float hospital_HP_Time=0f;				//병원 치료시간
		public float hospital_ST_Time=0f;				//병원 치료시간

        /// <summary>
        /// Equipped items; itemStats and SetItemCount are computed from this list, not from the
        /// slot fields.
        /// </summary>
        public List<Item> itemList = new List<Item>();  //갖고 있는 아이템 정보
        public CharacterSkill[] characterSkill = new CharacterSkill[4];  //보유 스킬

        public Character()
        {
            // Tier starts at -1, so StatsRefresh skips all stat work until a tier of zero or more
            // is set.
            LEVEL = 0;
            TIER = -1;
        }

        public int ID
        {
            get { return MyUtil.MyEncrypt.DecryptInt(_id); }
            set { _id = MyUtil.MyEncrypt.Encrypt(value); }
        }

        public int LEVEL
        {
            get { return MyUtil.MyEncrypt.DecryptInt(level); }
            set { level = MyUtil.MyEncrypt.Encrypt(value); }
        }

        public int TIER
        {
            get { return MyUtil.MyEncrypt.DecryptInt(tier); }
            set { tier = MyUtil.MyEncrypt.Encrypt(value); }
        }

        /// <summary>
        /// Evolve and LevelUP pass the negation of this to StatsRefresh, so a character in hospital
        /// is only clipped, not refilled.
        /// </summary>
        public bool isNotWork
        {
            get
            {
                return hospital_HP_Time > 0 || hospital_ST_Time > 0;
            }
        }
        public bool isNotBattle
        {
            get
            {
                return isNotWork || currentStats.Health <=0;
            }
        }
        public bool IsNotMineSkill
        {
            get
            {
                return isNotWork || mineSkillProc == null || mineSkillProc.CoolTime > 0f;
            }
        }
        #region public function

        /// <summary>
        /// 드워프 초기화
        /// </summary>
        public void Init()
        {
            // Loads the table row for ID, so ID must be set first; if no row exists it returns
            // before touching name or skills. Otherwise each of the four slots gets a new
            // CharacterSkill, with its index cast to SKILL_TYPE, and the three active kinds also
            // build their handler field; the passive slot only records its ID.
            DwarfStats dwarf = GMDBData.instance._dwarfStatsLoader.FindDwarf(this.ID);

			if(dwarf==null)
				return;
			

            NAME = dwarf.Name;                  //캐릭터 이름
            attribute = dwarf.attribute;        //속성
            job = dwarf.Job;                    //직업

            for (int i = 0; i < characterSkill.Length; i++)
            {
                characterSkill[i] = new CharacterSkill();

                switch ((GMData.SKILL_TYPE)i)
                {
                    case GMData.SKILL_TYPE.Active_M:
                        {
                            characterSkill[i].ID = dwarf.mine_skill;
                            characterSkill[i].NewActiveMine(out mineSkillProc, this);
                        }
                        break;
                    case GMData.SKILL_TYPE.Active_B:
                        {
                            characterSkill[i].ID = dwarf.battle_skill;
                            characterSkill[i].NewActiveBattle(out battleSkillProc, this);
                        }
                        break;
                    case GMData.SKILL_TYPE.Tag:
                        {
                            characterSkill[i].ID = dwarf.tag_skill;
                            characterSkill[i].NewActiveTag(out tagSkillProc, this);

                        }
                        break;
                    case GMData.SKILL_TYPE.Passive:
                        characterSkill[i].ID = dwarf.passive_skill;
                        break;
                }
            }
        }
        //진화 시킨다.
        public void Evolve()
        {            
            // Level resets to 1 and tier rises by one before base stats are recomputed for the new
            // tier; health and stamina are then refilled unless in hospital. Both tier
            // achievements receive this character.
            LEVEL = 1;
            TIER++;
            DwarfStats dwarf = GMDBData.instance._dwarfStatsLoader.FindDwarf(this.ID);
			
            characterStats.SetStats(dwarf, LEVEL, TIER, cardStats);
            StatsRefresh(!isNotWork);

            //업적
            Player.Playdata.achivement.Play<Character>(GMAchivementLoader.AchivementType.TIER_10, this);
            Player.Playdata.achivement.Play<Character>(GMAchivementLoader.AchivementType.TIER_20, this);
        }

        //레벨업 시킨다.
        public void LevelUP()
        {
            //강화시키면서 레벨업
            LEVEL = UnityEngine.Mathf.Min(Player.Playdata.LEVEL, LEVEL + 1); //최대 레벨 제한
            // The level set above is capped at the player's level (player 10, character 10 stays
            // 10), yet stats, the job achievement and the level help message still run.
            DwarfStats dwarf = GMDBData.instance._dwarfStatsLoader.FindDwarf(this.ID);
            characterStats.SetStats(dwarf, LEVEL, TIER, cardStats);
            StatsRefresh(!isNotWork);

            LevelUpAchive(job);
            Player.helpMessageData.SetClear(HelpMessageData.TYPE.LEVEL);
        }

        void LevelUpAchive(JOB job)
        {
            switch (job)
            {
                case JOB.WORKER:
                    Player.Playdata.achivement.Play<Character>(GMAchivementLoader.AchivementType.WORKER_LV, this);
                    break;
                case JOB.WARRIOR:
                    Player.Playdata.achivement.Play<Character>(GMAchivementLoader.AchivementType.WARRIOR_LV, this);
                    break;
                case JOB.CHEF:
                    Player.Playdata.achivement.Play<Character>(GMAchivementLoader.AchivementType.CHEF_LV, this);
                    break;
                case JOB.THIEF:
                    Player.Playdata.achivement.Play<Character>(GMAchivementLoader.AchivementType.THIEF_LV, this);
                    break;
            }
        }

        //다음 진화 데이터
        public DwarfEvolveData NextEvloveData
        {
            get
            {
                return GMDBData.instance._dwarfEvolveLoader.GetData(job, TIER + 1);
            }
        }

        //진화 가능여부
        public bool IsEvolve
        {
            // Evolution is allowed once level reaches the upgrade table's maximum level for the
            // current tier.
            get { return LEVEL >= GMDBData.instance._dwarfUpgradeLoader.MaxLevel(TIER); }
        }
        
        //강화 비용
        public int GetLevelUpCoin
        {
            get
            {
                // Both indexes are clamped at zero: the starting tier -1 and level 0 read row (0,
                // 0), and level 5 at tier 2 reads (2, 4).
                return GMDBData.instance._dwarfUpgradeLoader.GetUpgradeCoin(UnityEngine.Mathf.Max(0, TIER), UnityEngine.Mathf.Max(0, LEVEL - 1));
            }
        }

        //최대 티어
        public int GetTierMax
        {
            get { return GMDBData.instance._dwarfEvolveLoader.GetMaxTier(job); }
        }

        /// <summary>
        /// 아이템 장착한다.
        /// </summary>
        private void Equip(Item item, ref Item target)
        {
			// Shared body of the slot setters: adds the item to itemList, stamps it with this
			// character's ID and writes it into the slot passed by reference. StatsRefresh(false)
			// then clips health and stamina to the new maximum rather than refilling them. The old
			// slot item must be unequipped first, as the setters do, or it would stay in itemList.
			Player.helpMessageData.SetClear(HelpMessageData.TYPE.EQUIP);

			this.itemList.Add(item);
            item.EquipTarget = ID;
            target = item;
            this.itemStats.SetStats(itemList);

            StatsRefresh(false);
        }

        /// <summary>
        /// 아이템 장착
        /// </summary>
        public void Equip(Item item, ItemData itemDB)
        {
            // Routes by table part through the slot properties, so each slot's previous item is
            // unequipped first; a second accessory goes to slot two only while slot one is filled.
            switch (itemDB.part)
            {
                case ITEM_PART.Weapon:
                    Weapon = item;
                    break;
                case ITEM_PART.Armor:
                    Armor = item;
                    break;
                case ITEM_PART.Boots:
                    Boots = item;
                    break;
                case ITEM_PART.Helm:
                    Helm = item;
                    break;
                case ITEM_PART.Accessory:
                    {
                        if (Accessory1 == null)
                            Accessory1 = item;
                        else
                            Accessory2 = item;
                    }
                    break;
            }
        }

        /// <summary>
        /// 아이템 장착 해제
        /// </summary>
        public void UnEquip(Item item)
        {
            //해당 아이템이 리스트에 존재 하면
            if (item != null && this.itemList.Contains(item))
            {
                // Does nothing for null or an item not in itemList, which lets the setters call it
                // on an empty slot. Slots are cleared through the backing fields, because the
                // property setters would equip again.
                ItemData itemDB = GMDBData.instance._itemLoader.FindItem(item.ID);

                switch (itemDB.part)
                {
                    case ITEM_PART.Weapon:
                        weapon = null;
                        break;
                    case ITEM_PART.Helm:
                        helm = null;
                        break;
                    case ITEM_PART.Armor:
                        armor = null;
                        break;
                    case ITEM_PART.Boots:
                        boots = null;
                        break;
                    case ITEM_PART.Accessory:
                        {
                            if (item == accessory1)
                                accessory1 = null;
                            else if (item == accessory2)
                                accessory2 = null;
                        }
                        break;
                }

                item.EquipTarget = 0;
                this.itemList.Remove(item);
                this.itemStats.SetStats(this.itemList);
                StatsRefresh(false);
            }
        }

        /// <summary>
        /// 스탯 새로 고침
        /// </summary>
        public void StatsRefresh(bool isFull = false)
        {
            // The order matters: maxStats reads the freshly set characterStats and itemStats, and
            // currentStats reads maxStats. isFull true refills health and stamina; false only
            // lowers them to the new maximum.
            DwarfStats dwarfStats = GMDBData.instance._dwarfStatsLoader.FindDwarf(this.ID);

            if (TIER >= 0)
            {
                characterStats.SetStats(dwarfStats, LEVEL, TIER, cardStats);
                itemStats.SetStats(this.itemList);
                this.maxStats.SetStats(job, this.characterStats, this.itemStats, this.passiveSkillStats, this.activeSkillStats);
                this.currentStats.SetStats(this.maxStats, isFull);
            }
        }

        /// <summary>
        /// Both recovery methods cap at the maximum and do nothing in hospital; 45 health with max
        /// 50 plus 10 gives 50.
        /// </summary>
        public void RecoveryStamina(float val)
        {
            if (!isNotWork)
                currentStats.Stamina = UnityEngine.Mathf.Min(currentStats.Stamina + val, maxStats.Stamina);
        }

        public void RecoveryHealth(float val)
        {
            if (!isNotWork)
                currentStats.Health = UnityEngine.Mathf.Min(currentStats.Health + val, maxStats.Health);
        }

        //데미지 입기
        public bool Damage(float dmg)
        {
            // Health is clamped at zero; at zero the hospital timer starts at injuryTime minus the
            // passive time bonus (60 and 10 give 50 seconds) and true is returned.
            float newHp = currentStats.Health - dmg;
            currentStats.Health = UnityEngine.Mathf.Max(0f, newHp);

            if (currentStats.Health <= 0)
            {
                hospital_HP_Time = maxStats.injuryTime - Player.Playdata.PassiveSkill.Timebonus;
                return true;
            }
            return false;
        }

        //스테미너 사용
        public void UseStamina(float st)
        {
            // At zero stamina during the intro tired tutorial the tutorial opens instead of the
            // rest timer; otherwise the timer starts at wipeOut minus the time bonus and hotkeys
            // refresh.
            currentStats.Stamina = UnityEngine.Mathf.Max(0f, currentStats.Stamina - st);            

            if (currentStats.Stamina <= 0 && GMIntro.isIntroSceneStart && GMTutorialManager.IsTiredTutorial == true)
            {
                GMTutorialManager.OnOpenTermsTutorial(
                    GMTutorialManager.TutorialTermsType.TIRED, 
                    GMDBData.instance._tutorialLoader.TIRED, 
                    EndTiredTutorial);
            }
            else if(currentStats.Stamina <= 0)
            {
                hospital_ST_Time = maxStats.wipeOut - Player.Playdata.PassiveSkill.Timebonus;      // 기력 회복시간
                GMSceneManager.SceneMgr.UiScene.HotkeyRefresh();
            }



        }

        void EndTiredTutorial()
        {
            Player.party.SetWork(true);
        }

        /// <summary>
        /// 프레임 갱신
        /// </summary>
        /// <param name="deltaTime"></param>
        public void Update(float deltaTime)
        {
            //캐릭터 스킬 시간 갱신
            if (mineSkillProc != null && mineSkillProc.CoolTime > 0f)
                mineSkillProc.CoolTime -= deltaTime;

            // Cooldown ticks even in hospital. While working, every ten seconds gives 1 health and
            // 1 plus the passive stamina percent of stamina: a passive value of 20 gives 1.2.
            if (!isNotWork)
            {
                recoveryCurTime += UnityEngine.Time.deltaTime;
                if (recoveryCurTime >= recoveryTime)
                {
                    recoveryCurTime = 0f;
                    RecoveryHealth(1.0f);
                    RecoveryStamina(1.0f + (1.0f * Player.Playdata.PassiveSkill.Stamina * 0.01f));
                }
            }

			if(hospital_HP_Time>0.0f)
			{
				hospital_HP_Time-=UnityEngine.Time.deltaTime;

				if(hospital_HP_Time<=0)
                {
                    HospitalOut(false, maxStats.Health);
                }
			}

			if(hospital_ST_Time>0.0f)
			{
				hospital_ST_Time-= UnityEngine.Time.deltaTime;
				if(hospital_ST_Time<=0)
                {
                    HospitalOut(true, maxStats.Stamina);
                }
			}            
        }


        /// <summary>
        /// The chosen timer is zeroed before recovery, because recovery is refused while a timer is
        /// positive; if the other timer still runs, nothing is restored. The message key sent to
        /// the notice depends on which timer ended.
        /// </summary>
        public void HospitalOut(bool isExhausted, float recoveryVal)
        {
            string msg = string.Empty;

            if (isExhausted)
            {
                hospital_ST_Time = 0f;
                msg = "UI_MESSAGE_EXHAUSTED";
                RecoveryStamina(recoveryVal);                
            }
            else
            {
                hospital_HP_Time = 0f;
                msg = "UI_MESSAGE_HOSPITAL";
                RecoveryHealth(recoveryVal);                
            }

            GMSceneManager.SceneMgr.UiScene._hospitalUI.Out(this);

            if (GMSceneManager.SceneMgr.UiScene._notifyUI != null)
            {
                GMSceneManager.SceneMgr.UiScene._notifyUI.OnOpenRecovery(msg, this.TIER, this.ID);
            }

            if (DWARF != null)
                DWARF.HospitalOut();
        }


        #endregion

        #region 아이템 변수

        /// <summary>
        /// Each setter unequips the current item before equipping the new one; assigning the same
        /// item removes and re-adds it.
        /// </summary>
        public Item Weapon
        {
            get { return weapon; }
            set
            {
                UnEquip(weapon);
                Equip(value, ref weapon);
            }
        }
        public Item Helm
        {
            get { return helm; }
            set
            {
                UnEquip(helm);
                Equip(value, ref helm);
            }
        }
        public Item Armor
        {
            get { return armor; }
            set
            {
                UnEquip(armor);
                Equip(value, ref armor);
            }
        }
        public Item Boots
        {
            get { return boots; }
            set
            {
                UnEquip(boots);
                Equip(value, ref boots);
            }
        }
        public Item Accessory1
        {
            get { return accessory1; }
            set
            {
                UnEquip(accessory1);
                Equip(value, ref accessory1);
            }
        }
        public Item Accessory2
        {
            get { return accessory2; }
            set
            {
                UnEquip(accessory2);
                Equip(value, ref accessory2);
            }
        }
        #endregion

        #region 스킬 만드는  함수

        /// <summary>
        /// Linear search by ID over the four slots; returns null when none matches.
        /// </summary>
        public CharacterSkill FindSkill(string skill_id)
        {
            for(int i=0 ; i  < characterSkill.Length; i++)
            {
                if (characterSkill[i].ID.Equals(skill_id))
                    return characterSkill[i];
            }

            return null;
        }

        //세트 아이템 갯수 갱신
        public int SetItemCount(int setID)
        {
            // Counts equipped items whose table entry has the given set ID, skipping null entries.
            int j = 0;
            for (int l = 0; l < itemList.Count; l++)
            {
                if (itemList[l] != null)
                {
                    ItemData itemdata = GMDBData.instance._itemLoader.FindItem(itemList[l].ID);
                    if (itemdata.SetID == setID)
                        j++;
                }
            }

            return j;
        }

        /// <summary>
        /// Adds a card's value to one flat cardStats field by type; other types change nothing.
        /// Repeated calls stack, and the refresh runs even for a null card.
        /// </summary>
        public void SkillStatsUp(GMDwarfSkillCardData card)
        {
            if (card != null)
            {
                switch ((StateType)card.type)
                {
                    case StateType.POWER: cardStats.Power += card.value; break;
                    case StateType.STAMINA: cardStats.Stamina += card.value; break;
                    case StateType.MINE_SPEED: cardStats.minerSpeed += card.value; break;
                    case StateType.TIRED_TIME: cardStats.wipeOut += card.value; break;

                    case StateType.LUCK: cardStats.Luck += card.value; break;
                    case StateType.ATTACK: cardStats.Attack += card.value; break;
                    case StateType.HP: cardStats.Health += card.value; break;
                    case StateType.DEF: cardStats.Defence += card.value; break;
                    case StateType.CRI: cardStats.Critical += card.value; break;
                    case StateType.DODGE: cardStats.Avoid += card.value; break;
                    default: break;
                }
            }

            StatsRefresh(false);
        }
        #endregion
    }
}
