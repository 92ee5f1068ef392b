/*
 * Runs a one-on-one battle between the front party dwarf and the front monster, with waiting
 * slots, tagging, skills, buffs and loot. OnBattle resets through Init, copies the party, builds a
 * scaled MonsterDB per monster and fills the UI, then InitCharacter places one fighter per side
 * and picks who strikes first. The BattleReady coroutine waits until both fighters are idle and
 * calls TurnStart, and ChangeAttackCharacter swaps roles and restarts BattleReady, so the two
 * sides take turns. TagMonster brings in the next monster or opens the win popup, and TagDwarf
 * swaps dwarves or opens the lose popup when none can fight. BattleUI draws the slots, BattleTag
 * decides when tagging opens, and SkillInfoUI tracks skill cooldowns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GMSceneManager;
using GMData;
using GMDBDataLoader;
using GMLocal;
using GMTutorial;
using System;
using Popup;
using GMSvData;
using AIOweb;
using CommonFormula;

namespace GMBattle
{
	[System.Serializable]
	public class BattleManager
	{
		public BattleTag tagManager = new BattleTag();
		public SkillInfoUI skillInfoUI = new SkillInfoUI();

		public GameObject[] _battleObject;
		/// <summary>
		/// Each side swaps between two scene objects: InitCharacter, SwapDwarf and TagMonster flip
		/// between index 0 and 1, so both arrays need at least two entries.
		/// </summary>
		public GMBattleCharacter[] _player;
		public GMBattleCharacter[] _monster;

		[HideInInspector]
		public GMBattleCharacter currentMonster;
		[HideInInspector]
		public GMBattleCharacter currentPlayer;

		//선공 방시닉 정해지는 캐릭터.
		[HideInInspector]
		public GMBattleCharacter _attacker;
		[HideInInspector]
		public GMBattleCharacter _defender;
		[HideInInspector]
		public List<MonsterDB> _monsterList = new List<MonsterDB> ();
		[HideInInspector]
		public Character[] dwarfPartyList = new Character[5];
		/// <summary>
		/// Scratch queue used only by DieDwarf to rebuild the order.
		/// </summary>
		private Queue<Character> _sortDieDwarfQueue = new Queue<Character> ();
		[HideInInspector]
		public List<ConditionData> conditionDatalist = new List<ConditionData> ();

		public Transform _tagSelectedEffect;

		/// <summary>
		/// Drops collected during the battle and handed to the win popup. Coins are kept apart in
		/// takeCoin and appended only once, when the last monster falls.
		/// </summary>
		public List<Popup.TakeItemData> takeItemList = new List<Popup.TakeItemData> ();
		private Popup.TakeItemData takeCoin = new Popup.TakeItemData ();

		//======================================
		public BattleUI _ui;
		
		
		/// <summary>
		/// The dwarfPartyList index queued to tag in on the next player turn. The setter shows the
		/// selection effect only above 0, so -1 (nothing queued) and 0 (the front dwarf) both hide
		/// it.
		/// </summary>
		public int tagWaitIndex
		{
			get{ return _tagIndex;}
			set{
				_tagIndex = value;
				_tagSelectedEffect.gameObject.SetActive(_tagIndex > 0);
			}
		}
		private int _tagIndex = 0;

		/// <summary>
		/// Returns every battle piece to a blank state: hides battle objects, parks each fighter
		/// slot 50 units off its side, clears all condition slots, resets tag counting and empties
		/// the loot and coin totals.
		/// </summary>
		public void Init()
		{
			for (int i = 0; i < _battleObject.Length; i++)
				_battleObject[i].SetActive(false);
			
			for (int i = 0; i < _player.Length; i++)
				_player[i].Init(Vector3.left * 50);
			
			for (int i = 0; i < _monster.Length; i++)
				_monster[i].Init(Vector3.right * 50);

			for(int i =0; i < conditionDatalist.Count; i++)
			{
				conditionDatalist[i].val = 0;
				conditionDatalist[i].turn= 0;
				conditionDatalist[i].type = ConditionData.TYPE.NONE;
			}

			tagManager.Init ();
			takeCoin.ID = 26001;
			takeCoin.Cnt = 0;
			takeItemList.Clear ();
		}

		/// <summary>
		/// Picks the stage's spawn entry for the ID. If both entries share it, the integer Range(0,
		/// 2) gives 0 or 1 for a coin flip. If neither matches, monster2 is returned.
		/// </summary>
		private MonsterData GetMonster(int ID)
		{
			if (GMMapMaker.CurrentBlockData.stageData.monster1.MonsterID == ID && GMMapMaker.CurrentBlockData.stageData.monster2.MonsterID == ID) {
				return UnityEngine.Random.Range (0, 2) > 0 ? GMMapMaker.CurrentBlockData.stageData.monster1 : GMMapMaker.CurrentBlockData.stageData.monster2;
			}

			return GMMapMaker.CurrentBlockData.stageData.monster1.MonsterID == ID ? GMMapMaker.CurrentBlockData.stageData.monster1 : GMMapMaker.CurrentBlockData.stageData.monster2;
		}

		/// <summary>
		/// 배틀 시작.
		/// </summary>
		/// <param name="MonsterID">몬스터 ID.</param>
		/// <param name="MonsterCnt">몬스터 마릿수.</param>
		public void OnBattle(int MonsterID, int MonsterCnt)
		{
			// Init runs first because it hides the battle objects that are switched back on right
			// below.
			Init ();

			//배틀에 쓰이는 오브젝트가 켜줌.
			for (int i = 0; i < _battleObject.Length; i++)
				_battleObject[i].SetActive(true);
			
			//파티 배열.
			for (int i = 0; i < Player.party.GetPartyList.Length; i++)
				dwarfPartyList[i] = Player.party.GetPartyList[i];
			
			
			_monsterList.Clear ();
			// One loaded entry serves as the template; each loop pass makes its own copy and
			// adjusts it for the battle type.
			MonsterDB newMonDB = GMDBData.instance._monsterLoader.FindItem(MonsterID);
			
			for(int i = 0; i < MonsterCnt; i++)
			{
				MonsterDB monDB = null;
				newMonDB.Copy(out monDB);
				// Raid: fixed level 100. MAX_Health takes the base health before Health is
				// replaced, so a boss resumes from the saved HP only when HP remains and the play
				// count is positive.
				if(GMSceneManager.SceneMgr.BattleScene.isRaid)
				{
					monDB.Lv = 100;
					monDB.selectedMonsterID = 0;
					monDB.MAX_Health = monDB.Health;
					if(UserSaveData.UIData.dailyData.bossLastHP > 0 && UserSaveData.UIData.dailyData.PlayCnt > 0 )
					{
						monDB.Health = UserSaveData.UIData.dailyData.bossLastHP;
					}
					monDB.controller = GMSceneManager.SceneMgr.BattleScene._JormungandAnimator;
				}
				else
				{
					// Boss: level comes from the stage's boss data, and attack and health are
					// scaled by stage percentages, so monAttack 150 gives 1.5 times attack.
					if(newMonDB.isBoss)
					{
						monDB.Lv = GMMapMaker.CurrentBlockData.stageData.boss.bossLv;
						monDB.Attack = monDB.Attack * (GMMapMaker.CurrentBlockData.stageData.monAttack * 0.01f);
						monDB.MAX_Health = monDB.Health = monDB.Health * (GMMapMaker.CurrentBlockData.stageData.monHealth * 0.01f);
						monDB.selectedMonsterID = 1;
					}
					else
					{
						MonsterData linkData = GetMonster(MonsterID);
						// Integer Range excludes its upper bound, hence maxLv+1, so the level
						// falls anywhere from minLv to maxLv inclusive.
						int monLv = UnityEngine.Random.Range(linkData.minLv, (linkData.maxLv+1));
						monDB.Lv = monLv;
						monDB.Attack = monDB.Attack * (GMMapMaker.CurrentBlockData.stageData.monAttack * 0.01f);
						monDB.Health = monDB.Health * (GMMapMaker.CurrentBlockData.stageData.monHealth * 0.01f);

						// Level bonus of at most 10%. For example, minLv 3, maxLv 7 and level 5
						// give lvMax 4 and current 2, so factor = 2/40 = 0.05 and attack and
						// health rise 5%. When minLv equals maxLv, lvMax is clamped to 1 and the
						// factor is 0.
						float lvMax = Mathf.Max(1, linkData.maxLv - linkData.minLv);
						float current =  monLv - linkData.minLv ;
						float factor = current / (lvMax * 10);

						monDB.Attack = monDB.Attack + (monDB.Attack * factor);
						monDB.MAX_Health = monDB.Health = monDB.Health + (monDB.Health * factor);

						monDB.selectedMonsterID = monDB.GetRandomMonsterID;

						// 최초 튜토리얼 체크
						if(GMTutorialManager.TutoriaSaveID < 7 && i == 1)
						{
							monDB.MAX_Health = monDB.Health = 15;
						}
					}
				}
				
				_monsterList.Add(monDB);
			}

			// The UI is filled before InitCharacter, which loads the same lists into the fighter
			// slots.
			_ui.Init (dwarfPartyList, _monsterList);
			//캐릭터 배틀씬에 띄움.
			InitCharacter ();

			// TagTurn starts at 0 so BattleTag measures turns from battle start, and -1 clears any
			// queued tag and its effect.
			tagManager.TagTurn = 0;
			tagWaitIndex = -1;
		}

		/// <summary>
		/// 배틀상황에 맞게 캐릭터를 세팅.
		/// </summary>
		private void InitCharacter()
		{
			// Slot 0 of each side always opens the battle. Only the first two slots are visited;
			// the active player slot gets the party's first character and the active monster slot
			// gets _monsterList[0].
			currentMonster = _monster[0];
			currentPlayer = _player [0];
			
			for(int i = 0; i < 2; i++)
			{
				if( _player[i] == currentPlayer)
				{
					_player[i].gameObject.SetActive(true);
					_player[i].Init(Vector3.left * 15);
					(_player[i] as GMBattleCharacter_Dwarf).SetDwarf( Player.party.FirstCharacter);
				}
				else
					_player[i].gameObject.SetActive(false);
				
				if(_monster[i] == currentMonster)
				{
					_monster[i].gameObject.SetActive(true );
					_monster[i].Init(Vector3.right * 15);
					(_monster[i] as GMBattleCharacter_Monster).SetMonster(_monsterList[i]);
				}
				else
					_monster[i].gameObject.SetActive(false);
			}
			
			currentMonster.SetState(GMBattleCharacter.BATTLE_STATE.IDLE);
			currentPlayer.SetState(GMBattleCharacter.BATTLE_STATE.IDLE);
			
			// A warrior at the front strikes first; any other job lets the monster open.
			if((currentPlayer as GMBattleCharacter_Dwarf)._link_player.job == JOB.WARRIOR)
			{
				_attacker = currentPlayer;
				_defender = currentMonster;
			}
			else
			{
				_attacker = currentMonster;
				_defender = currentPlayer;
			}

			skillInfoUI.Init ();
			skillInfoUI.SetDwarf (currentPlayer as GMBattleCharacter_Dwarf);

			// Outside the intro scene the start popup always plays. Inside it, a raid shows the
			// daily tutorial first and starts via its callback, a normal battle starts only past
			// save ID 6, and otherwise nothing starts here.
			if(!GMIntro.isIntroSceneStart)
			{			
				GMAnimationPopup.OnBattleStart();
			}
			else
			{
				if(GMSceneManager.SceneMgr.BattleScene.isRaid)
				{
					GMTutorialManager.OnOpenTermsTutorial(GMTutorialManager.TutorialTermsType.DAILY_IN,  GMDBData.instance._tutorialLoader.DAILY_IN, GMAnimationPopup.OnBattleStart);
				}
				else if(GMTutorialManager.TutoriaSaveID > 6)
				{
					GMAnimationPopup.OnBattleStart();
				}
			}
		}
		
		/// <summary>
		/// 배틀이 끝났을 때 : 맵이동으로 간다, 토벌을 연출로 보여준다.
		/// </summary>
		/// <param name="monDB">Mon DB.</param>
		public void BattleEnd(MonsterDB monDB)
		{
			// Callback of the win and lose popups. It hands the monster to the scene, then records
			// a map kill achievement with the monster count, or the raid kill achievement in a
			// raid.
			GMSceneManager.SceneMgr.BattleScene.OnBattleEnd (monDB);

			if(GMSceneManager.SceneMgr.BattleScene.isRaid == false)
			{
				ACHIVEMENT.KILL.MonsterKillAchivement(Player.Playdata.MAP, monDB, GMSceneManager.SceneMgr.BattleScene.BattleMonsterCount);
			}
			else
			{
				Player.Playdata.achivement.Play(GMAchivementLoader.AchivementType.JORMUNGANDR_KILL, monDB);
			}
		}

		/// <summary>
		/// 배틀 끝, 보스몹 도망간상태.
		/// </summary>
		/// <param name="monDB">Mon DB.</param>
		public void BattleBossLoseEnd(MonsterDB monDB)
		{
			// Used for a lost boss or raid battle. Only the scene's boss-lose handler runs, and
			// monDB goes unused.
			GMSceneManager.SceneMgr.BattleScene.OnBattleEnd_BossLose ();
		}

		//=============================================
		/// <summary>
		/// 배틀 씬에서 준비 코루틴.
		/// </summary>
		/// <param name="waitTime">Wait time.</param>
		public IEnumerator BattleReady(float waitTime)
		{
			// After the delay it polls every frame until both fighters report IDLE, so a turn
			// never starts mid-animation.
			yield return new WaitForSeconds(waitTime);

			while (_attacker.STATE != AnimationType.IDLE  ||
			       _defender.STATE != AnimationType.IDLE)
			{
				yield return new WaitForEndOfFrame();
			}

			if(GMTutorialManager.IsTutorialPlay == false)
			{
				TurnStart();
			}
			else
			{
				// Before tutorial save ID 6, only a monster turn starts here. The player's turn is
				// left for the tutorial flow to begin.
				if(GMTutorialManager.TutoriaSaveID < 6)
				{
					if(_attacker != currentPlayer)
					{
						TurnStart();
					}
				}
				else 
				{
					TurnStart();
				}
			}
		}
		
		/// <summary>
		/// 턴 시작.
		/// </summary>
		public void TurnStart()
		{
			// NextTurn runs before any action so the tag indicator and cooldowns are current. The
			// front dwarf is passed in so it is not counted as a tag partner.
			tagManager.NextTurn (dwarfPartyList, (currentPlayer as GMBattleCharacter_Dwarf)._link_player);

			if( _attacker != null)
			{
				//cur player Attack
				if(_attacker == currentPlayer)
				{
					//TAG Wait
					if(tagWaitIndex > 0 && tagManager.isTag)
					{
						TagDwarf(tagWaitIndex);
					}
					else
					{
						//skill
						if(_attacker == currentPlayer && skillInfoUI.isSkill)
						{
							// The skill runs in place of a dash, and the flag is cleared so the
							// next turn falls back to a normal attack unless reselected.
							_attacker.SetState(GMBattleCharacter.BATTLE_STATE.SKILL);
							skillInfoUI.Play();
							skillInfoUI.isSkill = false;
						}
						else
						{
							_attacker.SetState(GMBattleCharacter.BATTLE_STATE.DASH);
						}
					}
				}
				else
				{
					//Monster Attack;
					_ui.RefreshMonster();
					// Monster turn: the waiting monster slots are refreshed before the dash.
					_attacker.SetState(GMBattleCharacter.BATTLE_STATE.DASH);
				}
			}

			if( _defender != null)
			{
				_defender.SetState(GMBattleCharacter.BATTLE_STATE.IDLE);
			}

			// A queued tag does not survive a turn in which tagging is closed.
			if(tagManager.isTag == false)
			{
				tagWaitIndex = -1;
			}
		}

		/// <summary>
		/// 공격자와 수비자를 바꿈.
		/// </summary>
		public void ChangeAttackCharacter()
		{
			//선공 바꿈
			_attacker = currentPlayer == _attacker ? currentMonster : currentPlayer; 
			//후공 바꿈
			_defender = currentPlayer == _attacker ? currentMonster : currentPlayer;
			//코루틴 종료
			GMSceneManager.SceneMgr.BattleScene.StopAllCoroutines();
			//배틀 레디가 호출되고 0.4초후 턴 시작~
			GMSceneManager.SceneMgr.BattleScene.StartCoroutine(BattleReady(0.4f));
		}
		
		/// <summary>
		/// 공격함수
		/// </summary>
		/// <param name="dmg">Dmg.</param>
		public float Attack(int dmg)
		{
			// Returns the damage after modifiers but before the minimum-1 clamp applied to the
			// defender, so the returned value can fall below 1.
			float att = dmg;

			//죽은 캐릭터는 처리하지 않음(몬스터가 다 여기여 상태에서 스킬 발동시 생김).
			if(_defender == null) return att;

			GMBattleCharacter_Dwarf playerMonster = currentPlayer as GMBattleCharacter_Dwarf;
			GMBattleCharacter_Monster monster = currentMonster as GMBattleCharacter_Monster;
			bool crit = false;
			
			if(currentPlayer == _attacker)
			{
				// Player attack: ADD_* slots add a flat val, while ATT_UP and DEF_UP add val times
				// the base. For example, dmg 100 with ADD_FIRE 10 and ATT_UP 0.2 gives 130, which
				// the attribute factor then scales.
				for(int i =0; i < conditionDatalist.Count; i++)
				{
					switch(conditionDatalist[i].type)
					{
					case ConditionData.TYPE.ADD_FIRE:
					case ConditionData.TYPE.ADD_WIND:
					case ConditionData.TYPE.ADD_TREE:
					case ConditionData.TYPE.ADD_NONE:
					case ConditionData.TYPE.ADD_WATER:
						att += conditionDatalist[i].val;
						break;
					case ConditionData.TYPE.ATT_UP:
					case ConditionData.TYPE.DEF_UP:
						att += dmg * conditionDatalist[i].val;
						break;
					}
				}
				
				att *= 1 - playerMonster._link_player.maxStats.GetAttributeValue_ATT(monster._link_monster.attribute);
				
				if(GMTutorialManager.TutoriaSaveID > 7)
				{
					// Critical hits are rolled only past tutorial save ID 7, succeeding when a 0
					// to 99 roll is below the Critical stat.
					crit = UnityEngine.Random.Range(0, 100) < ((GMBattleCharacter_Dwarf)currentPlayer)._link_player.maxStats.Critical;
				}
				
			}
			else
			{
				// GetConditionData can return an empty NONE slot, so the type is checked again
				// before use.
				ConditionData condi = GetConditionData(ConditionData.TYPE.ATT_DOWN);
				if(condi != null && condi.type == ConditionData.TYPE.ATT_DOWN)
				{
					att = (int)(att * condi.val);
				}
				
				// Monster attack: ATT_DOWN scales and truncates, then Defence is subtracted and
				// the defence attribute factor applied. For example, 50 with ATT_DOWN 0.8 gives
				// 40, minus Defence 15 gives 25, and a factor of 0.2 leaves 20.
				att = (att - playerMonster._link_player.maxStats.Defence) * (1 - playerMonster._link_player.maxStats.GetAttributeValue_DEF(monster._link_monster.attribute)); 
			}
			
			_defender.Damage(Mathf.Max(1, att), crit);

			return att;
		}

		//더블 몬스터 인경우.
		public void DoubleEnemyAttack(Character dwarfCharacter, float dmg)
		{
			// Hits at most the first two monsters in the list, each reduced by the dwarf's
			// attribute factor against that monster.
			float resultDmg = 0;
			for(int i = 0; i < 2; i++)
			{
				if(i < _monsterList.Count)
				{
					resultDmg = dmg * (1f - dwarfCharacter.maxStats.GetAttributeValue_ATT(_monsterList[i].attribute));
					_monsterList[i].Health -= resultDmg;  
				}
			}

			// The label shows resultDmg from the last monster hit in the loop.
			GMBattleDamageLabel intDamageNumber = GMSpawn.GetSpawn<GMBattleDamageLabel> ("Damage Number");
			intDamageNumber.Play(currentMonster.transform, (int)resultDmg);
			
			GMBattleCharacter_Monster battleDwarf = (GMBattleCharacter_Monster)SceneMgr.BattleScene._battleManager.currentMonster;
			
			// The backward scan keeps indices valid while entries are removed. The fighting
			// monster goes through TagMonster for drops and replacement; others are removed
			// directly.
			for(int i = _monsterList.Count -1; i >= 0; i--)
			{
				// The int cast truncates, so health such as 0.6 counts as defeated here.
				if((int)_monsterList[i].Health <= 0)
				{
					if(battleDwarf._link_monster == _monsterList[i])
					{
						TagMonster(battleDwarf._link_monster);
					}
					else
					{
						_monsterList.RemoveAt(i);
					}
				}
			}
			
			if(_monsterList.Count > 0)
			{
				_ui.RefreshMonster();
			}
		}

		/// <summary>
		/// 몬스터의 모든 원소가 동일시 함수
		/// </summary>
		/// <param name="dwarfCharacter">Dwarf character.</param>
		/// <param name="dmg">Dmg.</param>
		public void AllEnemyAttack(Character dwarfCharacter, float dmg)
		{
			// Damages every monster in the list, each by its own attribute factor.
			for(int i = 0; i < _monsterList.Count; i++)
			{
				float resultDmg = dmg * (1f - dwarfCharacter.maxStats.GetAttributeValue_ATT(_monsterList[i].attribute));
				_monsterList[i].Health -= resultDmg;  
			}
			
			GMBattleCharacter_Monster battleDwarf = (GMBattleCharacter_Monster)SceneMgr.BattleScene._battleManager.currentMonster;
			
			for(int i = _monsterList.Count -1; i >= 0; i--)
			{
				// Compares the float health directly, so a value such as 0.6 survives here.
				if(_monsterList[i].Health <= 0)
				{
					if(battleDwarf._link_monster == _monsterList[i])
					{
						TagMonster(battleDwarf._link_monster);
					}
					else
					{
						//몬스터 삭제.
						 _monsterList.RemoveAt(i);
					}
				}
			}
			
			if(_monsterList.Count > 0)
			{
				_ui.RefreshMonster();
			}
		}

		/// <summary>
		/// Returns the slot already holding this type, otherwise the first free NONE slot, or null
		/// when neither exists.
		/// </summary>
		private ConditionData GetConditionData(ConditionData.TYPE type)
		{			
			ConditionData cd = conditionDatalist.Find( x =>x.type == type);
			return cd != null ? cd : conditionDatalist.Find( x =>x.type == ConditionData.TYPE.NONE);
		}
		
		/// <summary>
		/// 필드 몬스터의 디버프.
		/// </summary>
		/// <param name="useTurn">Use turn.</param>
		/// <param name="Type">Type.</param> 
		/// <param name="applyValue">Apply value.</param>
		public void EnemyDebuff(int useTurn,ConditionData.TYPE Type, float applyValue)
		{
			// Writes the debuff into the shared condition pool, then redraws the monster slots to
			// show it.
			SetCondition (useTurn, Type, applyValue);
			_ui.RefreshMonster ();
		}
		
		/// <summary>
		/// 필드 난장이에 버프.
		/// </summary>
		/// <param name="useTurn">Use turn.</param>
		/// <param name="Type">버프명.</param>
		/// <param name="applyValue">Apply value.</param>
		public void PlayerBuff(int useTurn, ConditionData.TYPE Type, float applyValue)
		{
			// Writes the buff into the shared pool, then redraws the dwarf slots to show it.
			SetCondition (useTurn, Type, applyValue);
			_ui.RefreshDwarfPos ((currentPlayer as GMBattleCharacter_Dwarf)._link_player);
		}

		/// <summary>
		/// An existing slot of the same type is overwritten, so reapplying refreshes val and turn
		/// instead of stacking. With the pool full and no match, nothing is stored.
		/// </summary>
		private void SetCondition(int useTurn, ConditionData.TYPE Type, float applyValue)
		{
			ConditionData condition = GetConditionData(Type);

			if(condition != null) 
			{
				condition.type = Type;
				condition.val = applyValue;
				condition.turn = useTurn;
			}
		}

		/// <summary>
		/// Treats the defeated monster as entry 0 of _monsterList. Drops are rolled before removal;
		/// the other monster slot then takes the next entry, and ChangeAttackCharacter flips the
		/// roles.
		/// </summary>
		public void TagMonster(MonsterDB monDB)
		{     
			currentMonster.gameObject.SetActive(false);

			TakeItem (monDB);

			//몬스터 삭제.
			_monsterList.RemoveAt (0);
			
			if(_monsterList.Count > 0)
			{
				currentMonster = (currentMonster == _monster[0]) ? _monster[1] : _monster[0];
				currentMonster.Init(Vector3.right * 15);
				(currentMonster as GMBattleCharacter_Monster).SetMonster(_monsterList[0]);
				currentMonster.SetState(GMBattleCharacter.BATTLE_STATE.RETURN);
				
				//몬스터 웨이팅 바꿈.
				_ui.RefreshMonster ();
				
				ChangeAttackCharacter();
			}
			else
			{
				// No monsters remain: the camera is reset and the win popup receives BattleEnd as
				// its callback along with the collected drops.
				GMSceneManager.SceneMgr.PlayScene.OrthographicSizeCameraInit();

				//코인이 쌓여있으면 아이템 보상에 추가.
				if(takeCoin.Cnt > 0)
				{
					// Coins are appended once, only when some were gathered.
					takeItemList.Add(takeCoin);
				}

				GMAnimationPopup.OnBattleWInPopup(BattleEnd, monDB, takeItemList.ToArray());
			}
		}

		/// <summary>
		/// Four independent rolls. Item, card and gem results are IDs added to takeItemList, while
		/// the coin result is added to takeCoin as an amount. A result of 0 or less means no drop.
		/// </summary>
		private void TakeItem(MonsterDB monDB)
		{
			//특정 아이템 획득.
			int itemID = monDB.item.GetRateChekcedItemID;
			if(itemID > 0)
			{
				TakeItem(itemID, 1);
			}

			//특정 카드 획득.
			int cardID = monDB.card.GetRateChekcedItemID;
			if(cardID > 0)
			{
				TakeItem(cardID, 1);
			}


			//코인 획득.
			int coinID = monDB.coin.GetRateChekcedItemID;
			if(coinID > 0)
			{
				takeCoin.Cnt +=  coinID;
			}


			//잼 획득.
			int gemID = monDB.gem.GetRateChekcedItemID; 
			if(gemID > 0)
			{
				TakeItem(gemID, 1);
			}          
		}

		/// <summary>
		/// Moves the given dwarf to the end and keeps everyone else in their order, nulls included.
		/// For example, [A,B,C,D,E] with C fallen becomes [A,B,D,E,C].
		/// </summary>
		public void DieDwarf(Character dwarf)
		{
			_sortDieDwarfQueue.Clear();
			
			for(int i = 0; i < dwarfPartyList.Length; i++)
			{
				if(dwarfPartyList[i] != dwarf)
				{
					_sortDieDwarfQueue.Enqueue(dwarfPartyList[i]);
				}
			}
			
			_sortDieDwarfQueue.Enqueue(dwarf);
			
			for(int i = 0; i < dwarfPartyList.Length; i++)
			{
				dwarfPartyList[i] = _sortDieDwarfQueue.Dequeue();
			}
		}
		
		//---
		public void TagWaitDwarf(Transform slotTRS, int index)
		{
			// Queuing a tag clears a pending skill, so only one of the two waits at a time.
			tagWaitIndex = index;
			_tagSelectedEffect.position = slotTRS.position;
			skillInfoUI.isSkill = false;
		}
		
		public void SkillWaitDwarf()
		{
			// The reverse of TagWaitDwarf: choosing the skill drops any queued tag.
			tagWaitIndex = -1;
			skillInfoUI.isSkill = true;
		}
		
		/// <summary>
		/// 배틀씬응 난장이 바꾸는 코드.
		/// </summary>
		/// <param name="index">Index.</param>
		public void TagDwarf(int index = -1)
		{
			GMBattleCharacter_Dwarf currentDwarf = (GMBattleCharacter_Dwarf)currentPlayer;
			Character tagDwarf = null;
			
			//대기자가 없는 경우 태그 아웃
			if(index < 0)
			{
				currentPlayer.gameObject.SetActive(false);
				
				for(int i = 0; i < dwarfPartyList.Length; i++)
				{
					if(dwarfPartyList[i] != null && dwarfPartyList[i] != currentDwarf._link_player && !dwarfPartyList[i].isNotBattle)
					{
						tagDwarf = dwarfPartyList[i];
						break;
					}
				}
				
				if(tagDwarf != null)
				{	
					SwapDwarf(tagDwarf, AnimationType.IDLE);
				}
				else //모두 다 죽은경우
				{
					GMBattleCharacter_Monster battleMonster = (currentMonster as GMBattleCharacter_Monster);
					
					if(battleMonster != null)
					{
						GMSceneManager.SceneMgr.PlayScene.OrthographicSizeCameraInit();
						
						if(battleMonster._link_monster.isBoss || GMSceneManager.SceneMgr.BattleScene.isRaid)
						{
							GMAnimationPopup.OnBattleLosePopup(BattleBossLoseEnd, battleMonster._link_monster);
						}
						else
						{
							GMAnimationPopup.OnBattleLosePopup(BattleEnd, battleMonster._link_monster);
						}
					}					
				}
			}
			else if(dwarfPartyList[index] != null && tagManager.isTag && !dwarfPartyList[index].isNotWork)
			{
				// Voluntary tag: the chosen dwarf trades places with entry 0 so it becomes the
				// front of the order. This needs tagging open and the dwarf not flagged isNotWork.
				tagDwarf = dwarfPartyList[0];
				dwarfPartyList[0] = dwarfPartyList[index];
				dwarfPartyList[index] = tagDwarf;
				
				currentPlayer.gameObject.SetActive(false);
				SwapDwarf(dwarfPartyList[0], AnimationType.TAG_IN);
				// Tag resets BattleTag's turn count, so the next tag window is counted from here.
				tagManager.Tag();

				//튜토리얼..
				if(GMTutorialManager.IsTutorialPlay && GMTutorialManager.TutoriaSaveID < 6)
				{
					GMTutorialManager.OnPlaySceneTutorial ();
				}
			}
		}

		/// <summary>
		/// Alternates between the two player slots so the outgoing and incoming dwarves use
		/// separate objects. The AnimationType is converted to a state by its underlying value.
		/// </summary>
		private void SwapDwarf(Character nextDwarf, AnimationType aniType)
		{
			if(nextDwarf != null)
			{
				currentPlayer = currentPlayer == _player [0] ? _player [1] : _player [0];
				currentPlayer.Init(Vector3.left * 15);
				(currentPlayer as GMBattleCharacter_Dwarf).SetDwarf(nextDwarf);
				currentPlayer.SetState((GMBattleCharacter.BATTLE_STATE)aniType);
				_ui.RefreshDwarfPos (nextDwarf);
				
				// currentPlayer has already changed, so it cannot equal the old attacker, and
				// ChangeAttackCharacter always makes the incoming dwarf the next attacker.
				ChangeAttackCharacter();

				skillInfoUI.SetDwarf (currentPlayer as GMBattleCharacter_Dwarf);
			}
		}
		//----------------------------------------------------------------

		//스틸 ==============================================================================
		/// <summary>
		/// 랜덤 스틸.
		/// </summary>
		/// <param name="isSteal">If set to <c>true</c> is steal.</param>
		public void StealMonsterItem_Random(bool isSteal)
		{
			// The integer range gives 0 to 3, one case for each steal kind.
			int randomSteal = UnityEngine.Random.Range (0, 4);

			switch(randomSteal)
			{
			case 0:
				StealMonsterItem_Mineral(isSteal);
				break;
			case 1:
				StealMonsterItem_Gem (isSteal);
				break;
			case 2:
				StealMonsterItem_Material (isSteal);
				break;
			case 3:
				StealMonsterItem_Coin (isSteal);
				break;
			}
		}

		/// <summary>
		/// 광물 스틸.
		/// </summary>
		/// <param name="isSteal">If set to <c>true</c> is steal.</param>
		public void StealMonsterItem_Mineral(bool isSteal)
		{
			// A failed steal passes ID 0, which OpenStealItem shows as a failure message.
			int stealItemID = isSteal ? (currentMonster as GMBattleCharacter_Monster)._link_monster.material.GetRandomItemID : 0; 
			OpenStealItem (stealItemID, 1);
		}

		/// <summary>
		/// 잼스틸
		/// </summary>
		/// <param name="isSteal">If set to <c>true</c> is steal.</param>
		public void StealMonsterItem_Gem(bool isSteal)
		{
			int stealItemID = isSteal ? (currentMonster as GMBattleCharacter_Monster)._link_monster.gem.GetRandomItemID : 0; 
			OpenStealItem (stealItemID, 1);
		}

		/// <summary>
		/// 모듬 스틸.
		/// </summary>
		/// <param name="isSteal">If set to <c>true</c> is steal.</param>
		public void StealMonsterItem_Material(bool isSteal)
		{
			int stealItemID = isSteal ? (currentMonster as GMBattleCharacter_Monster)._link_monster.item.GetRandomItemID : 0; 
			OpenStealItem (stealItemID, 1);
		}

		/// <summary>
		/// 코인 스틸.
		/// </summary>
		/// <param name="isSteal">If set to <c>true</c> is steal.</param>
		public void StealMonsterItem_Coin(bool isSteal)
		{
			if(isSteal)
			{
				// The coin table's roll is used as a coin amount, added to takeCoin rather than
				// takeItemList.
				int coinCnt = (currentMonster as GMBattleCharacter_Monster)._link_monster.coin.GetRandomItemID;
				_ui.stealMsg.Play("코인", coinCnt);
				takeCoin.Cnt += coinCnt;
			}
			else
			{
				_ui.stealMsg.PlayFail();
			}
		}

		/// <summary>
		/// 공통된 아이템 스틸.
		/// </summary>
		/// <param name="ID">Identifier.</param>
		/// <param name="cnt">Count.</param>
		private void OpenStealItem(int ID, int cnt)
		{
			// The item is recorded before the lookup, so a stolen ID missing from the item table
			// is still kept but shows no message.
			if(ID > 0)
			{
				TakeItem(ID, cnt);

				ItemData item = GMDBData.instance._itemLoader.FindItem(ID);
				
				if( item != null )
				{
					string localName = GMLocal.Localize.TextItem( item.itemLocalID );
					_ui.stealMsg.Play(localName, cnt);
				}
			}
			else
			{
				_ui.stealMsg.PlayFail();
			}
		}

		//=============================================================================================

		/// <summary>
		/// 공통된 테이크 아이템.
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <param name="cnt">Count.</param>
		public void TakeItem(int id, int cnt)
		{
			// Merges by ID so repeated drops of one item raise a single entry's count. IDs of 0 or
			// less are ignored.
			if(id > 0)
			{
				TakeItemData itemData = takeItemList.Find( x => x.ID == id);
				
				if(itemData == null)
				{
					itemData = new TakeItemData();
					itemData.Cnt = cnt;
					itemData.ID = id;
					takeItemList.Add(itemData);
				}
				else
				{
					itemData.Cnt += cnt;
				}
			}
		}
	}
	
	/// <summary>
	/// Shows the fighting dwarf and monster in the battler slots and the rest in waiting slots.
	/// </summary>
	[System.Serializable]
	public class BattleUI
	{
		public Transform uiTRS;
		public GMBattleCharacterSlot[] awaiterPlayer;
		public GMBattleCharacterSlot[] awaiterMonster;
		public GMBattleCharacterSlot Battler_P;
		public GMBattleCharacterSlot Battler_M;
		public UILabel _nextMonster;
		public Character[] _dwarfPartyList;
		
		public GMBattleStealMsg stealMsg;
		
		public void Init(Character[] dwarfList, List<MonsterDB> monsterList)
		{
			// The manager's array is stored by reference, so reorders from DieDwarf or TagDwarf
			// show up on the next refresh.
			_dwarfPartyList = dwarfList;
			RefreshDwarfPos(Player.party.FirstCharacter);
			InitMonsterPos (monsterList);
		}
		
		//대기자 갱신
		public void RefreshDwarfPos(Character battleDwarf)
		{
			//초기화.
			for(int i = 0; i < awaiterPlayer.Length; i++)
			{
				// Every waiting slot is hidden first, then filled in party order, skipping nulls
				// and the fighting dwarf, so awaiterPlayer needs room for the rest of the party.
				awaiterPlayer[i]._character = null;
				awaiterPlayer[i].gameObject.SetActive(false);
			}

			Battler_P.SetBattler_P (battleDwarf);
			
			int index = 0;
			
			for(int i = 0; i < _dwarfPartyList.Length; i++)
			{
				if(_dwarfPartyList[i] != null && battleDwarf != _dwarfPartyList[i])
				{
					awaiterPlayer[index].gameObject.SetActive(true);
					awaiterPlayer[index].SetPlayer(_dwarfPartyList[i]);
					index++;
				}
			}
		}
		
		//몬스터 대기자 갱신.
		public void RefreshMonster()
		{
			// Always redraws from the manager's live monster list.
			InitMonsterPos(GMSceneManager.SceneMgr.BattleScene._battleManager._monsterList);
		}
		
		private void InitMonsterPos(List<MonsterDB> monsterList)
		{
			// Entry 0 goes to the battler slot and the next entries to waiting slots, with any
			// overflow shown as a count. For example, 3 waiting slots and 6 monsters give the
			// label "+2". An empty list leaves Battler_M unchanged.
			if(monsterList.Count > awaiterMonster.Length + 1)
			{
				_nextMonster.text = "+" + (monsterList.Count - (awaiterMonster.Length+1));
				_nextMonster.cachedTransform.parent.gameObject.SetActive(true);
			}else
			{
				_nextMonster.cachedTransform.parent.gameObject.SetActive(false);
			}
			
			for(int i = 0; i < awaiterMonster.Length; i++)
			{
				awaiterMonster[i].gameObject.SetActive(false);
			}
			
			for(int i = 0; i < monsterList.Count; i++)
			{
				//2마리 동시에 싸울 경우 대기자1 자리에 2번 몹이 아니라 1번째 몹이 들어간다.
				if(i == 0)
				{
					Battler_M.SetBattler_M(monsterList[i]);
				}
				else if(i - 1 < awaiterMonster.Length)
				{              
					awaiterMonster[i - 1].SetMonster(monsterList[i]);
					awaiterMonster[i - 1].gameObject.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// 배틀 안에서 태그 매니저.
	/// </summary>
	[Serializable]
	public class BattleTag
	{
		/// <summary>
		/// Counts NextTurn calls; Turn rises on every second call, one round per attacker and
		/// defender pair.
		/// </summary>
		private int TurnCounter;
		private int Turn = 1;  
		public int TagTurn = 1; 
		public GameObject _tagUIObject;
		public UISprite _tagIconSPrite;

		public void Init()
		{
			TurnCounter = 0;
			Turn = 1;
			_tagUIObject.SetActive (false);
			_tagIconSPrite.spriteName = "UI_ICON_TAG_OFF";
		}

		/// <summary>
		/// The count of dwarves able to tag in excludes nulls, the dead, the fighting dwarf and
		/// those flagged isNotWork.
		/// </summary>
		public void NextTurn(Character[] party, Character character)
		{
			int canWorkDwarfCount = 0;

			if(party != null)
			{
				for(int i = 0; i < party.Length; i++)
				{
					if(party[i] != null &&
					   party[i].currentStats.Health > 0 && 
					   character != party[i] &&
					   party[i].isNotWork == false)
					{
						++canWorkDwarfCount;
					}
				}
			}


			if(++TurnCounter % 2 == 0)
			{
				Turn ++;
				SceneMgr.BattleScene._battleManager.skillInfoUI.NextTurn ();
			}

			// While tagging is open, TagTurn follows Turn, so Tag() leaves the count restarting
			// from the tag's turn. Otherwise the window opens when Turn - TagTurn is a positive
			// multiple of 3; with TagTurn 0, Turn reaches 3 on the fourth call.
			if(_tagUIObject.activeSelf)
			{
				TagTurn = Turn;
			}
			else
			{
				int curTurn = Turn - TagTurn;
				_tagUIObject.SetActive(curTurn % 3 == 0 && curTurn > 0 && canWorkDwarfCount > 0);
				if(_tagUIObject.activeSelf)
				{
					_tagIconSPrite.spriteName = "UI_ICON_TAG_ON";
				}
			}
		}      

		public void Tag()
		{
			Turn = TagTurn;
			_tagUIObject.SetActive (false);
			_tagIconSPrite.spriteName = "UI_ICON_TAG_OFF";
		}

		/// <summary>
		/// True while the tag indicator is shown; with no indicator object assigned, tagging is
		/// never open.
		/// </summary>
		public bool isTag
		{

			get{ 
				if(_tagUIObject == null) return false;
				return _tagUIObject.activeSelf;}
		}
	}

	/// <summary>
	/// 배틀안에서 스킬 액억션 매니저.
	/// </summary>
	[Serializable]
	public class SkillInfoUI
	{
		/// <summary>
		/// The setter keeps the selection effect in step with the flag.
		/// </summary>
		public bool isSkill
		{
			get{ return _isSkill;}
			set{
				_isSkill = value;
				_skillSelectedEffect.SetActive(_isSkill);
			}
		}

		public BoxCollider buttonCollider;
		public UISprite iconSprite;
		public UISprite emptySprite;
		public UISprite coolTurnSprite;
		public UILabel coolTurnLabel;

		public GameObject _skillSelectedEffect;
		private Character _character;
		private GMBattleCharacter_Dwarf _dwarf;
		private  bool _isSkill = false;

		/// <summary>
		/// Clears the shown dwarf and sets every party member's skill cooldown to 0, so all skills
		/// start the battle ready.
		/// </summary>
		public void Init()
		{			
			_dwarf = null;
			_character = null;
			isSkill = false;
			SetIcon (string.Empty, false);
			for(int i = 0; i < Player.party.GetPartyList.Length; i++)
			{
				if(Player.party.GetPartyList[i] != null)
				{
					Player.party.GetPartyList[i].battleSkillProc.CoolTime = 0;
				}
			}
		}

		/// <summary>
		/// Skill slot 1 is the battle skill. Its float cooldown is truncated to whole turns, and a
		/// missing skill entry leaves the cooldown unchanged.
		/// </summary>
		public void Play()
		{
			if(_character != null && _character.battleSkillProc.CoolTime <= 0)
			{
				DwarfSkillData skillData = GMDBData.instance._dwarfSkillLoader.FindItem(_character.characterSkill[1].ID);
				if(skillData != null)
				{
					isSkill = true;
					_character.battleSkillProc.CoolTime = (int)skillData.coolTime;
				}
				RefreshCoolTime();
			}
		}
		
		/// <summary>
		/// Every party member with a learned slot-1 skill ticks down, benched ones included. Values
		/// below 0 still count as ready in Play.
		/// </summary>
		public void NextTurn()
		{
			for(int i = 0; i < Player.party.GetPartyList.Length; i++)
			{
				if(Player.party.GetPartyList[i] != null)
				{
					if(Player.party.GetPartyList[i].characterSkill[1].LEVEL > 0)
						Player.party.GetPartyList[i].battleSkillProc.CoolTime--;
				}
			}

			RefreshCoolTime ();
		}
		
		/// <summary>
		/// The slot-1 skill ID doubles as the icon sprite name; an unlearned skill leaves the empty
		/// icon.
		/// </summary>
		public void SetDwarf(GMBattleCharacter_Dwarf dwarf)
		{
			_dwarf = dwarf;
			SetIcon(string.Empty, false);

			if(_dwarf != null)
			{
				_character = _dwarf._link_player;
				
				if(_character.characterSkill[1].LEVEL > 0)
				{
					SetIcon (_character.characterSkill[1].ID, true);
					RefreshCoolTime();
				}
			}
		}
		
		private void SetIcon(string spriteName, bool isActive)
		{
			// The collider follows the icon, so an empty skill slot cannot be pressed.
			buttonCollider.enabled = isActive;
			iconSprite.cachedGameObject.SetActive (isActive);
			
			if(isActive)
				iconSprite.spriteName = spriteName;
			
			emptySprite.cachedGameObject.SetActive(!isActive);
		}
		
		private void RefreshCoolTime()
		{
			if(_character != null && _character.characterSkill[1].LEVEL > 0)
			{
				// The cooldown sprite and number appear only while turns remain.
				coolTurnSprite.cachedGameObject.SetActive(_character.battleSkillProc.CoolTime > 0);
				coolTurnLabel.cachedGameObject.SetActive(_character.battleSkillProc.CoolTime > 0);
				coolTurnLabel.text = _character.battleSkillProc.CoolTime.ToString ();
			}

		}
	}
}
