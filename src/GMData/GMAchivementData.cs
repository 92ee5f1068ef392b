/*
 * Tracks progress and reward counts for each achievement type and routes gameplay events to the
 * right tracker. InitAchive binds loaded achievement definitions to one fixed tracker field per
 * type and sizes the step lists of list-based trackers. SetLoadData then restores progress from
 * GMSvData and Player state, and Play<T> forwards each event to the tracker for its type. Count
 * trackers hold a single running total, while DwarfClassLv and its subclasses hold one progress
 * value per step, capped or maximized per step. Kill trackers also forward each kill count to the
 * matching all-kill counter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GMData {
	public class GMAchivementClearInfo {
		/// <summary>
		/// Trackers bound by InitAchive, in the order their definitions appeared; SetLoadData walks
		/// this list and GetArray exposes it.
		/// </summary>
		List<ACHIVEMENT.AchiveClear> clearData = new List<ACHIVEMENT.AchiveClear> ();

		/// <summary>
		/// One tracker instance per achievement type, which GetClass maps from each type. If a type
		/// appears twice in the definition list, the same object is added twice and its DB is
		/// overwritten by the later entry.
		/// </summary>
		ACHIVEMENT.CountType godLv = new ACHIVEMENT.CountType ();
		ACHIVEMENT.CountType addParty = new ACHIVEMENT.CountType();
		ACHIVEMENT.CountType recipe_N = new ACHIVEMENT.CountType();
		ACHIVEMENT.CountType recipe_S = new ACHIVEMENT.CountType();
		ACHIVEMENT.CountType recipe_L = new ACHIVEMENT.CountType();
		ACHIVEMENT.CountType useDragon = new ACHIVEMENT.CountType();
		ACHIVEMENT.DwarfClassLv workerLV = new ACHIVEMENT.DwarfClassLv();
		ACHIVEMENT.DwarfClassLv warriorLV = new ACHIVEMENT.DwarfClassLv();
		ACHIVEMENT.DwarfClassLv chefLV = new ACHIVEMENT.DwarfClassLv();
		ACHIVEMENT.DwarfClassLv thiefLV = new ACHIVEMENT.DwarfClassLv();
		ACHIVEMENT.TIER tier10 = new ACHIVEMENT.TIER();
		ACHIVEMENT.TIER tier20 = new ACHIVEMENT.TIER();
		ACHIVEMENT.CRAFT_TIER craftTier = new ACHIVEMENT.CRAFT_TIER();
		ACHIVEMENT.GOLD_GET goldGet = new ACHIVEMENT.GOLD_GET();
		ACHIVEMENT.OPEN_CHEST openChest = new ACHIVEMENT.OPEN_CHEST();
		ACHIVEMENT.LUCK_STAGE map777 = new ACHIVEMENT.LUCK_STAGE();
		ACHIVEMENT.KILL slime = new ACHIVEMENT.KILL();
		ACHIVEMENT.KILL ant = new ACHIVEMENT.KILL();
		ACHIVEMENT.KILL goblin = new ACHIVEMENT.KILL();
		ACHIVEMENT.KILL mole = new ACHIVEMENT.KILL();
		ACHIVEMENT.KILL troll = new ACHIVEMENT.KILL();
		ACHIVEMENT.CountType slime_all = new ACHIVEMENT.CountType();
		ACHIVEMENT.CountType ant_all = new ACHIVEMENT.CountType();
		ACHIVEMENT.CountType goblin_all = new ACHIVEMENT.CountType();
		ACHIVEMENT.CountType mole_all = new ACHIVEMENT.CountType();
		ACHIVEMENT.CountType troll_all = new ACHIVEMENT.CountType();
		ACHIVEMENT.JORMUNGANDR_KILL jormungandr = new ACHIVEMENT.JORMUNGANDR_KILL();

		/// <summary>
		/// Returns a new array on each call, but the trackers in it are the same objects held here,
		/// so changes made through them affect this instance.
		/// </summary>
		public ACHIVEMENT.AchiveClear[] GetArray {
			get { return clearData.ToArray (); }
		}

		/// <summary>
		/// Call before SetLoadData, because it sets each tracker's DB and sizes the step lists that
		/// Load and Play index into. Types that GetClass does not know are skipped, and a null list
		/// leaves clearData empty.
		/// </summary>
		public void InitAchive(List<GMAchivementData> achivementList) {
			if (achivementList != null) {
				for (int i = 0; i < achivementList.Count; i++) {
					ACHIVEMENT.AchiveClear c = GetClass (achivementList [i].type);

					if (c != null) {
						c.DB = achivementList [i];
						// TIER, CRAFT_TIER, GOLD_GET, OPEN_CHEST, LUCK_STAGE, KILL and
						// JORMUNGANDR_KILL all derive from DwarfClassLv, so this cast also catches
						// them and gives each one value slot per step.
						ACHIVEMENT.DwarfClassLv dwarfLV = c as ACHIVEMENT.DwarfClassLv;

						if (dwarfLV != null) {
							dwarfLV.Init (c.DB.AchivementList.Count);
						}

						clearData.Add (c);
					}
				}
			}
		}

		/// <summary>
		/// Only trackers present in clearData are restored; each case pairs a progress source with
		/// the saved reward count from GMSvData.UserSaveData.achivementData.
		/// </summary>
		public void SetLoadData() {
			GMSvData.AchivementData achiveSV = GMSvData.UserSaveData.achivementData;

			for(int i=0; i < clearData.Count; i++) {
				ACHIVEMENT.AchiveClear c = clearData[i];

				switch(c.DB.type) {
					case GMAchivementLoader.AchivementType.GOD_LV:
						// Count-based trackers take their progress from current Player state
						// rather than from a saved play list.
						godLv.Load (Player.Playdata.LEVEL, achiveSV.GOD_LV.rewardCnt);
						break;
					case GMAchivementLoader.AchivementType.WORKER_LV:
						// List-based trackers copy their saved per-step values; the saved list
						// must not be longer than the step count that InitAchive set.
						workerLV.Load (GMSvData.UserSaveData.achivementData.WORKER_LV.playList.ToArray (), achiveSV.WORKER_LV.rewardCnt);
						break;
					case GMAchivementLoader.AchivementType.WARRIOR_LV:
						warriorLV.Load (GMSvData.UserSaveData.achivementData.WARRIOR_LV.playList.ToArray (), achiveSV.WARRIOR_LV.rewardCnt);
						break;
					case GMAchivementLoader.AchivementType.CHEF_LV:
						chefLV.Load (GMSvData.UserSaveData.achivementData.CHEF_LV.playList.ToArray (), achiveSV.CHEF_LV.rewardCnt);
						break;
					case GMAchivementLoader.AchivementType.THIEF_LV:
						thiefLV.Load (GMSvData.UserSaveData.achivementData.THIEF_LV.playList.ToArray (), achiveSV.THIEF_LV.rewardCnt);
						break;
					case GMAchivementLoader.AchivementType.ADD_PARTY:
						addParty.Load (Player.party.GetEmployDwarfCount, achiveSV.ADD_PARTY.rewardCnt);
						break;
					case GMAchivementLoader.AchivementType.TIER_10:
						tier10.Load (GMSvData.UserSaveData.achivementData.TIER_10.playList.ToArray (), achiveSV.TIER_10.rewardCnt);
						break;
					case GMAchivementLoader.AchivementType.TIER_20:
						tier20.Load (GMSvData.UserSaveData.achivementData.TIER_20.playList.ToArray (), achiveSV.TIER_20.rewardCnt);
						break;
					case GMAchivementLoader.AchivementType.N_RECIPE:
						recipe_N.Load (Player.recipe.GetGradeCount (GRADE.NORMAL), achiveSV.N_RECIPE.rewardCnt);
						break;
					case GMAchivementLoader.AchivementType.S_RECIPE:
						recipe_S.Load (Player.recipe.GetGradeCount (GRADE.SPECIAL), achiveSV.S_RECIPE.rewardCnt);
						break;
					case GMAchivementLoader.AchivementType.L_RECIPE:
						recipe_L.Load (Player.recipe.GetGradeCount (GRADE.LEGEND), achiveSV.L_RECIPE.rewardCnt);
						break;
					case GMAchivementLoader.AchivementType.CRAFT:
						craftTier.Load (GMSvData.UserSaveData.achivementData.CRAFT.playList.ToArray (), achiveSV.CRAFT.rewardCnt);
						break;
					case GMAchivementLoader.AchivementType.GOLD_GET:
						goldGet.Load(GMSvData.UserSaveData.achivementData.GOLD_GET.playList.ToArray(), achiveSV.GOLD_GET.rewardCnt);
						break;
					case GMAchivementLoader.AchivementType.DRAGON_USE:
						useDragon.Load (Player.DRAGON.UseCount, achiveSV.DRAGON_USE.rewardCnt);
						break;
					case GMAchivementLoader.AchivementType.OPEN_CHEST:
						openChest.Load (GMSvData.UserSaveData.achivementData.OPEN_CHEST.playList.ToArray (), achiveSV.OPEN_CHEST.rewardCnt);
						break;
					case GMAchivementLoader.AchivementType.LUCK_STAGE:
						map777.Load (GMSvData.UserSaveData.achivementData.LUCK_STAGE.playList.ToArray (), achiveSV.LUCK_STAGE.rewardCnt);
						break;
					case GMAchivementLoader.AchivementType.SLIME_KILL:
						slime.Load (achiveSV.SLIME_KILL.playList.ToArray (), achiveSV.SLIME_KILL.rewardCnt);
						break;
					case GMAchivementLoader.AchivementType.SLIME_ALL_KILLER:
						// AllCount sums the SLIME_KILL tracker's step values. It carries saved
						// progress only if the SLIME_KILL entry was loaded earlier in clearData,
						// whose order follows the list given to InitAchive; the same holds for
						// each ALL_KILLER case below.
						slime_all.Load (slime.AllCount, achiveSV.SLIME_ALL_KILLER.rewardCnt);
						break;
					case GMAchivementLoader.AchivementType.ANT_KILL:
						ant.Load (achiveSV.ANT_KILL.playList.ToArray (), achiveSV.ANT_KILL.rewardCnt);
						break;
					case GMAchivementLoader.AchivementType.ANT_ALL_KILLER:
						ant_all.Load (ant.AllCount, achiveSV.ANT_ALL_KILLER.rewardCnt);
						break;
					case GMAchivementLoader.AchivementType.GOBLIN_KILL:
						goblin.Load (achiveSV.GOBLIN_KILL.playList.ToArray (), achiveSV.GOBLIN_KILL.rewardCnt);
						break;
					case GMAchivementLoader.AchivementType.GOBLIN_ALL_KILLER:
						goblin_all.Load (goblin.AllCount, achiveSV.GOBLIN_ALL_KILLER.rewardCnt);
						break;
					case GMAchivementLoader.AchivementType.MOLE_KILL:
						mole.Load (achiveSV.MOLE_KILL.playList.ToArray (), achiveSV.MOLE_KILL.rewardCnt);
						break;
					case GMAchivementLoader.AchivementType.MOLE_ALL_KILLER:
						mole_all.Load (mole.AllCount, achiveSV.MOLE_ALL_KILLER.rewardCnt);
						break;
					case GMAchivementLoader.AchivementType.TROLL_KILL:
						troll.Load (achiveSV.TROLL_KILL.playList.ToArray (), achiveSV.TROLL_KILL.rewardCnt);
						break;
					case GMAchivementLoader.AchivementType.TROLL_ALL_KILLER:
						troll_all.Load (troll.AllCount, achiveSV.TROLL_ALL_KILLER.rewardCnt);
						break;
					case GMAchivementLoader.AchivementType.JORMUNGANDR_KILL:
						jormungandr.Load (achiveSV.JORMUNGANDR_KILL.playList.ToArray (), achiveSV.JORMUNGANDR_KILL.rewardCnt);
						break;
				}
			}
		}

		/// <summary>
		/// Returns the tracker field for a type, or null for any type not listed here, which
		/// InitAchive then skips.
		/// </summary>
		ACHIVEMENT.AchiveClear GetClass(GMAchivementLoader.AchivementType TYPE) {
			switch(TYPE) {
				case GMAchivementLoader.AchivementType.GOD_LV:
					return godLv;
				case GMAchivementLoader.AchivementType.WORKER_LV:
					return workerLV;
				case GMAchivementLoader.AchivementType.WARRIOR_LV:
					return warriorLV;
				case GMAchivementLoader.AchivementType.CHEF_LV:
					return chefLV;
				case GMAchivementLoader.AchivementType.THIEF_LV:
					return thiefLV;
				case GMAchivementLoader.AchivementType.ADD_PARTY:
					return addParty;
				case GMAchivementLoader.AchivementType.TIER_10:
					return tier10;
				case GMAchivementLoader.AchivementType.TIER_20:
					return tier20;
				case GMAchivementLoader.AchivementType.N_RECIPE:
					return recipe_N;
				case GMAchivementLoader.AchivementType.S_RECIPE:
					return recipe_S;
				case GMAchivementLoader.AchivementType.L_RECIPE:
					return recipe_L;
				case GMAchivementLoader.AchivementType.CRAFT:
					return craftTier;
				case GMAchivementLoader.AchivementType.GOLD_GET:
					return goldGet;
				case GMAchivementLoader.AchivementType.DRAGON_USE:
					return useDragon;
				case GMAchivementLoader.AchivementType.OPEN_CHEST:
					return openChest;
				case GMAchivementLoader.AchivementType.LUCK_STAGE:
					return map777;
				case GMAchivementLoader.AchivementType.SLIME_KILL:
					return slime;
				case GMAchivementLoader.AchivementType.SLIME_ALL_KILLER:
					return slime_all;
				case GMAchivementLoader.AchivementType.ANT_KILL:
					return ant;
				case GMAchivementLoader.AchivementType.ANT_ALL_KILLER:
					return ant_all;
				case GMAchivementLoader.AchivementType.GOBLIN_KILL:
					return goblin;
				case GMAchivementLoader.AchivementType.GOBLIN_ALL_KILLER:
					return goblin_all;
				case GMAchivementLoader.AchivementType.MOLE_KILL:
					return mole;
				case GMAchivementLoader.AchivementType.MOLE_ALL_KILLER:
					return mole_all;
				case GMAchivementLoader.AchivementType.TROLL_KILL:
					return troll;
				case GMAchivementLoader.AchivementType.TROLL_ALL_KILLER:
					return troll_all;
				case GMAchivementLoader.AchivementType.JORMUNGANDR_KILL:
					return jormungandr;
			}

			return null;
		}

		/// <summary>
		/// Forwards an event to the tracker for TYPE, and each tracker casts t to the data type it
		/// expects. The ALL_KILLER types have no case here, so they change only when KILL.Play
		/// forwards to its all-kill counter.
		/// </summary>
		public void Play<T>(GMAchivementLoader.AchivementType TYPE, T t) {
			switch(TYPE) {
				case GMAchivementLoader.AchivementType.GOD_LV:
					godLv.Play<T> (t);
					break;
				case GMAchivementLoader.AchivementType.WORKER_LV:
					workerLV.Play<T> (t);
					break;
				case GMAchivementLoader.AchivementType.WARRIOR_LV:
					warriorLV.Play<T> (t);
					break;
				case GMAchivementLoader.AchivementType.CHEF_LV:
					chefLV.Play<T> (t);
					break;
				case GMAchivementLoader.AchivementType.THIEF_LV:
					thiefLV.Play<T> (t);
					break;
				case GMAchivementLoader.AchivementType.ADD_PARTY:
					addParty.Play<T> (t);
					break;
				case GMAchivementLoader.AchivementType.TIER_10:
					tier10.Play<T> (t);
					break;
				case GMAchivementLoader.AchivementType.TIER_20:
					tier20.Play<T> (t);
					break;
				case GMAchivementLoader.AchivementType.N_RECIPE:
					recipe_N.Play<T> (t);
					break;
				case GMAchivementLoader.AchivementType.S_RECIPE:
					recipe_S.Play<T> (t);
					break;
				case GMAchivementLoader.AchivementType.L_RECIPE:
					recipe_L.Play<T> (t);
					break;
				case GMAchivementLoader.AchivementType.CRAFT:
					craftTier.Play<T> (t);
					break;
				case GMAchivementLoader.AchivementType.GOLD_GET:
					goldGet.Play<T>(t);
					break;
				case GMAchivementLoader.AchivementType.DRAGON_USE:
					useDragon.Play<T> (t);
					break;
				case GMAchivementLoader.AchivementType.OPEN_CHEST:
					openChest.Play<T> (t);
					break;
				case GMAchivementLoader.AchivementType.LUCK_STAGE:
					map777.Play<T> (t);
					break;
				case GMAchivementLoader.AchivementType.SLIME_KILL:
					slime.Play<T>(t);
					break;
				case GMAchivementLoader.AchivementType.ANT_KILL:
					ant.Play<T> (t);
					break;
				case GMAchivementLoader.AchivementType.GOBLIN_KILL:
					goblin.Play<T> (t);
					break;
				case GMAchivementLoader.AchivementType.MOLE_KILL:
					mole.Play<T>(t);
					break;
				case GMAchivementLoader.AchivementType.TROLL_KILL:
					troll.Play<T> (t);
					break;
				case GMAchivementLoader.AchivementType.JORMUNGANDR_KILL:
					jormungandr.Play<T> (t);
					break;
			}
		}

		/// <summary>
		/// Maps a per-monster kill type to its all-kill counter, and any other type gives null.
		/// MonsterKillAchivement passes only the five kill types, so MonsterInfo.CountAchive is set
		/// for every event it sends.
		/// </summary>
		public ACHIVEMENT.CountType GetAllKillAchive(GMAchivementLoader.AchivementType type) {
			switch (type) {
				case GMAchivementLoader.AchivementType.SLIME_KILL:
					return slime_all;
				case GMAchivementLoader.AchivementType.ANT_KILL:
					return ant_all;
				case GMAchivementLoader.AchivementType.GOBLIN_KILL:
					return goblin_all;
				case GMAchivementLoader.AchivementType.MOLE_KILL:
					return mole_all;
				case GMAchivementLoader.AchivementType.TROLL_KILL:
					return troll_all;
			}

			return null;
		}
	}
}


namespace ACHIVEMENT {
	/// <summary>
	/// Base for all trackers. DB holds the achievement definition, whose AchivementList holds the
	/// steps. RewardCount is the number of steps already rewarded, and subclasses use it as the
	/// index of the step still open.
	/// </summary>
	public abstract class AchiveClear {
		public GMData.GMAchivementData DB;

		/// <summary>
		/// Holds RewardCount as the string from MyUtil.MyEncrypt.Encrypt; string.Empty lasts only
		/// until the constructor sets it.
		/// </summary>
		string reward = string.Empty;

		public AchiveClear() {
			RewardCount = 0;		// 보상 완료된 총 횟수
		}

		/// <summary>
		/// Needs DB set, since the cap reads DB.AchivementList.
		/// </summary>
		public void Complete() {
			// Capped at the step count, so with 5 steps RewardCount stops at 5 once every step
			// has been rewarded.
			RewardCount = Mathf.Min (RewardCount + 1, DB.AchivementList.Count);
		}

		/// <summary>
		/// The default does nothing; each subclass overrides it to cast t and update its progress.
		/// </summary>
		public virtual void Play<T>(T t) {
		}

		/// <summary>
		/// Every get decrypts and every set re-encrypts, so the plain int exists only in locals.
		/// </summary>
		public int RewardCount {
			get { return MyUtil.MyEncrypt.DecryptInt (reward); }
			set { reward = MyUtil.MyEncrypt.Encrypt (value); }
		}
	}

	/// <summary>
	/// Tracks one running total in COUNT, which is compared against the condition of step
	/// RewardCount.
	/// </summary>
	public class CountType : AchiveClear {
		string count = string.Empty;

		public CountType() {
			COUNT = 0;			// 플레이중 달성 횟수
			RewardCount = 0;	// 보상 완료된 횟수
  		}

		public int COUNT {
			get { return MyUtil.MyEncrypt.DecryptInt (count); }
			set { count = MyUtil.MyEncrypt.Encrypt (value); }
		}

		/// <summary>
		/// Replaces both values outright, so callers pass current totals, not increments.
		/// </summary>
		public void Load(int playCnt, int rewardCnt) {
			COUNT = playCnt;
			RewardCount = rewardCnt;
		}

		/// <summary>
		/// t must be a CountTypeData, because its count is read below. With no DB bound, the count
		/// stays unchanged.
		/// </summary>
		public override void Play<T> (T t) {
			CountTypeData _data = t as CountTypeData;

			if (DB == null)
				return;

			if (RewardCount < DB.AchivementList.Count) {
				if (COUNT < DB.AchivementList [RewardCount].condition) {
					if (COUNT + _data.count >= DB.AchivementList [RewardCount].condition) {
					}
				}
			}

			// The total grows on every call, also after all steps are rewarded; for example, COUNT
			// 8 and a count of 3 give 11.
			COUNT += _data.count;
		}


		public class CountTypeData {
			public int count;
		}
	}

	/// <summary>
	/// Keeps one ClearData per step in clearDataList. Init must size it to the step count before
	/// Load or Play index into it.
	/// </summary>
	public class DwarfClassLv : AchiveClear {
		protected List<ClearData> clearDataList = new List<ClearData> ();

		public DwarfClassLv() {
		}

		public ClearData[] ClearDataAraay {
			get { return clearDataList.ToArray (); }
		}

		/// <summary>
		/// Counts characters whose LEVEL is at least lv; for example, levels 12, 25 and 5 with lv
		/// 10 give 2.
		/// </summary>
		int OverLvCount(List<GMData.Character> charactgerList, int lv) {
			int cnt = 0;

			for (int i = 0; i < charactgerList.Count; i++) {
				if (charactgerList [i].LEVEL >= lv) {
					cnt++;
				}
			}

			return cnt;
		}

		/// <summary>
		/// The passed character only selects which Player job list is scanned. Its job must be one
		/// of the four listed, because any other value leaves the list null.
		/// </summary>
		public override void Play<T> (T t) {
			GMData.Character c = t as GMData.Character;

			if (c == null)
				return;

			if (DB == null)
				return;

			List<GMData.Character> charactgerList = null;

			switch (c.job) {
				case GMData.JOB.WORKER:
					charactgerList = GMData.Player.WorkerList;
					break;
				case GMData.JOB.WARRIOR:
					charactgerList = GMData.Player.WarriorList;
					break;
				case GMData.JOB.CHEF:
					charactgerList = GMData.Player.ChefList;
					break;
				case GMData.JOB.THIEF:
					charactgerList = GMData.Player.ThiefList;
					break;
			}

			// For each step not yet rewarded, stores the highest count seen of characters at or
			// above that step's target level. Max keeps progress from dropping when the count
			// falls. For example, targets 10 and 20 with levels 12, 25 and 5 give 2 and 1.
			for (int i = RewardCount; i < DB.AchivementList.Count; i++) {
				int over = OverLvCount (charactgerList, DB.AchivementList [i].target);

				clearDataList [i].Value = Mathf.Max (clearDataList [i].Value, over);
			}

			if (RewardCount < DB.AchivementList.Count) {
				if (clearDataList [RewardCount].Value >= DB.AchivementList [RewardCount].condition) {
				}
			}
		}

		/// <summary>
		/// Indexes clearDataList directly, so svInfo may hold at most as many values as Init
		/// created.
		/// </summary>
		public void Load(int[] svInfo, int rewardCnt) {
			RewardCount = rewardCnt;

			for (int i = 0; i < svInfo.Length; i++) {
				clearDataList [i].Value = svInfo [i];
			}
		}

		/// <summary>
		/// Discards any previous progress and creates achiveMentCount slots, each starting at 0.
		/// </summary>
		public void Init(int achiveMentCount) {
			clearDataList.Clear ();

			for (int i = 0; i < achiveMentCount; i++) {
				ClearData d = new ClearData ();
				d.Value = 0;

				clearDataList.Add (d);
			}
		}
	}

	/// <summary>
	/// Follows the same per-step pattern as DwarfClassLv.Play, but each step's value is
	/// Player.party.GetTierReachCount of the step's target, and t is ignored.
	/// </summary>
	public class TIER : DwarfClassLv {
		public TIER() {
		}

		public override void Play<T> (T t) {
			if (DB == null)
				return;

			for (int i = RewardCount; i < DB.AchivementList.Count; i++) {
				int reach = GMData.Player.party.GetTierReachCount (DB.AchivementList [i].target);
				clearDataList [i].Value = Mathf.Max (clearDataList [i].Value, reach);
			}

			if (RewardCount < DB.AchivementList.Count) {
				if (clearDataList [RewardCount].Value >= DB.AchivementList [RewardCount].condition) {
				}
			}
		}
	}

	public class CRAFT_TIER : DwarfClassLv {
		public CRAFT_TIER() {
		}

		public override void Play<T> (T t) {
			if (DB == null)
				return;

			GMData.ItemData item = t as GMData.ItemData;

			// Item tiers are 1-based and map to step indexes, so a tier 1 item updates step 0.
			// Tier must lie between 1 and the step count, and the item's step is updated even when
			// it is below RewardCount.
			int tierIdx = item.Tier - 1;
			int maxLevel = DB.AchivementList [tierIdx].condition;

			// Adds one craft, capped at the step's condition; for example, with condition 5 a
			// value of 5 stays 5.
			clearDataList [tierIdx].Value = Mathf.Min (clearDataList [tierIdx].Value + 1, maxLevel);

			if (RewardCount < DB.AchivementList.Count) {
				if (clearDataList [tierIdx].Value >= maxLevel) {
				}
			}
		}
	}

	public class GOLD_GET : DwarfClassLv {
		public GOLD_GET() {
		}

		/// <summary>
		/// One shared instance is overwritten on each SetGoldGet call, so receivers must not keep a
		/// reference to it.
		/// </summary>
		static GoldData goldGetData = new GoldData();
		/// <summary>
		/// Looks up ID through the item loader and records cnt only when an item is found; unknown
		/// IDs are dropped.
		/// </summary>
		public static void SetGoldGet(int ID, int cnt) {
			goldGetData.item = GMDBData.instance._itemLoader.FindItem (ID);
			goldGetData.COUNT = cnt;

			if (goldGetData.item != null) {
				GMData.Player.Playdata.achivement.Play<GoldData> (GMAchivementLoader.AchivementType.GOLD_GET, goldGetData);
			}
		}

		private class GoldData {
			public GMData.ItemData item;
			public int COUNT;
		}

		public override void Play<T> (T t) {
			if (DB == null)
				return;

			GoldData _data = t as GoldData;

			for (int i = RewardCount; i < DB.AchivementList.Count; i++) {
				// Adds COUNT to each pending step whose target is this item's ID, capped at that
				// step's condition; for example, condition 1000, value 900 and COUNT 250 give
				// 1000.
				if (_data.item.itemID == DB.AchivementList [i].target) {
					clearDataList [i].Value = Mathf.Min (clearDataList [i].Value + _data.COUNT, DB.AchivementList [i].condition);
				}
			}

			if (RewardCount < DB.AchivementList.Count) {
				if (clearDataList [RewardCount].Value >= DB.AchivementList [RewardCount].condition) {
				}
			}
		}
	}

	public class OPEN_CHEST : DwarfClassLv {
		public OPEN_CHEST() {
		}

		public override void Play<T> (T t) {
			if (DB == null)
				return;
			
			ChestData c = t as ChestData;

			for (int i = RewardCount; i < DB.AchivementList.Count; i++) {
				// Counts one opened chest for each pending step whose target grade equals the
				// chest's GRADE, capped at the condition.
				if (c.GRADE == DB.AchivementList [i].target) {
					clearDataList [i].Value = Mathf.Min (clearDataList [i].Value + 1, DB.AchivementList [i].condition);
				}
			}

			if (RewardCount < DB.AchivementList.Count) {
				if (clearDataList [RewardCount].Value >= DB.AchivementList [RewardCount].condition) {
				}
			}
		}

		public class ChestData {
			public int GRADE;
		}
	}

	public class LUCK_STAGE : DwarfClassLv {
		public LUCK_STAGE() {
		}

		public override void Play<T> (T t) {
			if (DB == null)
				return;

			MAPData c = t as MAPData;

			// MAP is used directly as a step index, so it must lie between 0 and the step count
			// minus one; this can also update steps already rewarded.
			clearDataList [c.MAP].Value = Mathf.Min (clearDataList [c.MAP].Value + 1, DB.AchivementList [c.MAP].condition);

			if (RewardCount < DB.AchivementList.Count) {
				if (clearDataList [RewardCount].Value >= DB.AchivementList [RewardCount].condition) {
				}
			}
		}

		public class MAPData {
			public int MAP;
		}
	}

	public class KILL : DwarfClassLv {
		public KILL() {
		}

		/// <summary>
		/// Both static objects are reused by every MonsterKillAchivement call, so their fields hold
		/// only the latest kill.
		/// </summary>
		static CountType.CountTypeData countTypeData = new CountType.CountTypeData();
		static MonsterInfo monInfo = new MonsterInfo();

		/// <summary>
		/// Map numbers 1 to 5 pick the kill type for that map, and any other map number returns
		/// without recording. The matching all-kill counter is attached to monInfo so that
		/// KILL.Play can forward the count.
		/// </summary>
		public static void MonsterKillAchivement(int MAP, GMData.MonsterDB monDB, int count) {
			monInfo.monDB = monDB;
			monInfo.Count = count;

			GMAchivementLoader.AchivementType TYPE = GMAchivementLoader.AchivementType.ADD_PARTY;

			switch (MAP) {
				case 1:
					TYPE = GMAchivementLoader.AchivementType.SLIME_KILL;
					break;
				case 2:
					TYPE = GMAchivementLoader.AchivementType.ANT_KILL;
					break;
				case 3:
					TYPE = GMAchivementLoader.AchivementType.GOBLIN_KILL;
					break;
				case 4:
					TYPE = GMAchivementLoader.AchivementType.MOLE_KILL;
					break;
				case 5:
					TYPE = GMAchivementLoader.AchivementType.TROLL_KILL;
					break;
				default:
					return;
			}

			monInfo.CountAchive = GMData.Player.Playdata.achivement.GetAllKillAchive (TYPE);

			GMData.Player.Playdata.achivement.Play<MonsterInfo> (TYPE, monInfo);
		}

		public override void Play<T> (T t) {
			if (DB == null)
				return;

			MonsterInfo info = t as MonsterInfo;

			for (int i = RewardCount; i < DB.AchivementList.Count; i++) {
				if (info.monDB.ID == DB.AchivementList [i].target) {
					// Adds the kill count to each pending step whose target is this monster's ID,
					// capped at that step's condition.
					clearDataList [i].Value = Mathf.Min (clearDataList [i].Value + info.Count, DB.AchivementList [i].condition);
				}
			}

			// The all-kill counter receives the uncapped count; for example, a step at 95 of 100
			// with 10 kills ends at 100, while the all-kill COUNT rises by 10.
			countTypeData.count = info.Count;

			info.CountAchive.Play<CountType.CountTypeData> (countTypeData);

			if (RewardCount < DB.AchivementList.Count) {
				if (clearDataList [RewardCount].Value >= DB.AchivementList [RewardCount].condition) {
				}
			}
		}

		/// <summary>
		/// Sums every step's value, rewarded or not, and SetLoadData seeds the ALL_KILLER counters
		/// from it. Because step values are capped, this sum can be lower than an all-kill COUNT
		/// built up during play.
		/// </summary>
		public int AllCount {
			get {
				int cnt = 0;

				for (int i = 0; i < clearDataList.Count; i++) {
					cnt += clearDataList [i].Value;
				}

				return cnt;
			}
		}

		public class MonsterInfo {
			public GMData.MonsterDB monDB;
			public CountType CountAchive;
			public int Count;
		}
	}

	public class JORMUNGANDR_KILL : DwarfClassLv {
		public JORMUNGANDR_KILL() {
		}

		/// <summary>
		/// Ignores t and matches steps against the grade stored in
		/// Popup.GMJormungandGradePopup.Grade, so that value must be set before this runs.
		/// </summary>
		public override void Play < T > (T t) {
			if (DB == null)
				return;

			for (int i = RewardCount; i < DB.AchivementList.Count; i++) {
				if (DB.AchivementList[i].target == Popup.GMJormungandGradePopup.Grade) {
					clearDataList[i].Value = Mathf.Min(clearDataList[i].Value + 1, DB.AchivementList[i].condition);
				}
			}

			if (RewardCount < DB.AchivementList.Count) {
				if (clearDataList[RewardCount].Value >= DB.AchivementList[RewardCount].condition) {
				}
			}
		}
	}

	/// <summary>
	/// Holds one step's progress as the string from MyUtil.MyEncrypt and converts it on every
	/// access, like RewardCount.
	/// </summary>
	public class ClearData {
		string data = string.Empty;

		public int Value {
			get { return MyUtil.MyEncrypt.DecryptInt (data); }
			set { data = MyUtil.MyEncrypt.Encrypt (value); }
		}
	}
}
