/*
 * Reads three CSVs into two skill lists. Each cash skill row becomes a PlayerSkillData grouped
 * under its "type" text. The coin cost table is read next: each of its rows adds one integer per
 * Play_skill_coin column to that ID's list. Each coin skill row then becomes a PlayerCoinSkill,
 * mapped to a PLAYER_SKILL value from its ID and given a copy of that ID's cost list. Callers then
 * fetch cash groups by position and coin skills by enum value.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CSVLoader;
using GMData;

public class GMPlayerSkillLoader : ScriptableObject
{	

    public List<PlayerCashSKill> _playerSkillCashList = new List<PlayerCashSKill>();

    public List<PlayerCoinSkill> _playerSkillCoinList = new List<PlayerCoinSkill>();

    /// <summary>
    /// The cost table must be read before the coin skill rows, because each coin skill copies its
    /// money list from that table.
    /// </summary>
    public void LoadData(TextAsset CashSkill, TextAsset coinSkill, TextAsset coinSkillCoin)
    {

        // The cash list is not cleared, so a second load adds every row again to the existing
        // groups.
        List<Dictionary<string, object>> csvData = ZKCSV.Read (CashSkill);
		foreach (Dictionary<string, object> listData in csvData)
        {

	        PlayerSkillData skillItem = new PlayerSkillData();
	
	        skillItem.skill_ID		= listData["skill_ID"].ToString();
	        skillItem.openLevel		= int.Parse(listData["openLevel"].ToString());
	        skillItem.skill_name	= listData["skill_name"].ToString();
	        // Header names must match exactly, including the "(s)" suffix, or the lookup throws
	        // KeyNotFoundException.
	        skillItem.conti_time	= int.Parse(listData["conti_time(s)"].ToString());
	        skillItem.Refresh_time	= int.Parse(listData["Refresh_time(s)"].ToString());
	        skillItem.amount		= int.Parse(listData["amount"].ToString());
	        skillItem.Text			= listData["textID"].ToString();

			string subtype			= listData["type"].ToString();
			// "CASH1" in any letter case gives PLAYER_SKILL value 1 and any other type gives 2,
			// cast by number.
			skillItem.skillType		= (PLAYER_SKILL)((listData["type"].ToString().ToUpper().Equals ("CASH1")) ? 1 : 2);

	        // Grouping uses a case-sensitive string match on the raw type, while the test above
	        // ignores case, so "cash1" and "CASH1" form separate groups with the same skillType.
	        PlayerCashSKill cashItem = this._playerSkillCashList.Find(x => x.subtype.Equals(subtype));
	        if (cashItem == null)
	        {
				cashItem = new PlayerCashSKill ();
				cashItem.subtype = subtype;
				cashItem.skilldata.Add (skillItem);

				this._playerSkillCashList.Add (cashItem);
	        }
	        else
	        {
	            cashItem.skilldata.Add (skillItem);
	        }
        }

		// A temporary map from coin skill ID to its cost list that exists only during this load.
		Dictionary<string, CoinList> dicCoinList = new Dictionary<string, CoinList> ();

		List<Dictionary<string, object>> csvDataCoin = ZKCSV.Read(coinSkillCoin);	
		foreach (Dictionary<string, object> listData in csvDataCoin) 
		{
			// Every row needs all 28 columns with integer text, because SetCoin parses each cell
			// with int.Parse and an empty cell throws FormatException.
			SetCoin(ref dicCoinList, "Play_skill_coin_001", listData["Play_skill_coin_001"].ToString());
			SetCoin(ref dicCoinList, "Play_skill_coin_002", listData["Play_skill_coin_002"].ToString());
			SetCoin(ref dicCoinList, "Play_skill_coin_003", listData["Play_skill_coin_003"].ToString());
			SetCoin(ref dicCoinList, "Play_skill_coin_004", listData["Play_skill_coin_004"].ToString());
			SetCoin(ref dicCoinList, "Play_skill_coin_005", listData["Play_skill_coin_005"].ToString());
			SetCoin(ref dicCoinList, "Play_skill_coin_006", listData["Play_skill_coin_006"].ToString());
			SetCoin(ref dicCoinList, "Play_skill_coin_007", listData["Play_skill_coin_007"].ToString());
			SetCoin(ref dicCoinList, "Play_skill_coin_008", listData["Play_skill_coin_008"].ToString());
			SetCoin(ref dicCoinList, "Play_skill_coin_009", listData["Play_skill_coin_009"].ToString());
			SetCoin(ref dicCoinList, "Play_skill_coin_010", listData["Play_skill_coin_010"].ToString());
			SetCoin(ref dicCoinList, "Play_skill_coin_011", listData["Play_skill_coin_011"].ToString());
			SetCoin(ref dicCoinList, "Play_skill_coin_012", listData["Play_skill_coin_012"].ToString());
			SetCoin(ref dicCoinList, "Play_skill_coin_013", listData["Play_skill_coin_013"].ToString());
			SetCoin(ref dicCoinList, "Play_skill_coin_014", listData["Play_skill_coin_014"].ToString());
			SetCoin(ref dicCoinList, "Play_skill_coin_015", listData["Play_skill_coin_015"].ToString());
			SetCoin(ref dicCoinList, "Play_skill_coin_016", listData["Play_skill_coin_016"].ToString());
			SetCoin(ref dicCoinList, "Play_skill_coin_017", listData["Play_skill_coin_017"].ToString());
			SetCoin(ref dicCoinList, "Play_skill_coin_018", listData["Play_skill_coin_018"].ToString());
			SetCoin(ref dicCoinList, "Play_skill_coin_019", listData["Play_skill_coin_019"].ToString());
			SetCoin(ref dicCoinList, "Play_skill_coin_020", listData["Play_skill_coin_020"].ToString());
			SetCoin(ref dicCoinList, "Play_skill_coin_021", listData["Play_skill_coin_021"].ToString());
			SetCoin(ref dicCoinList, "Play_skill_coin_022", listData["Play_skill_coin_022"].ToString());
			SetCoin(ref dicCoinList, "Play_skill_coin_023", listData["Play_skill_coin_023"].ToString());
			SetCoin(ref dicCoinList, "Play_skill_coin_024", listData["Play_skill_coin_024"].ToString());
			SetCoin(ref dicCoinList, "Play_skill_coin_025", listData["Play_skill_coin_025"].ToString());
			SetCoin(ref dicCoinList, "Play_skill_coin_026", listData["Play_skill_coin_026"].ToString());
			SetCoin(ref dicCoinList, "Play_skill_coin_027", listData["Play_skill_coin_027"].ToString());
			SetCoin(ref dicCoinList, "Play_skill_coin_028", listData["Play_skill_coin_028"].ToString());
		}

		List<Dictionary<string, object>> csvDataSkill = ZKCSV.Read(coinSkill);	
		foreach (Dictionary<string, object> listData in csvDataSkill) 
		{
			string skill_id = listData ["skill_ID"].ToString();
			PlayerCoinSkill coinItem = this._playerSkillCoinList.Find(x => x.skill_ID.Equals(skill_id));
			// A skill ID seen before reuses its object, which is added to the list only once.
			bool isNew = coinItem == null;
			if(coinItem == null)
				coinItem = new PlayerCoinSkill();
			
			coinItem.skill_ID		= skill_id;
			// IDs outside the 28 known ones map to NONE.
			coinItem.skillType		= MakePlayerSkill(coinItem.skill_ID);
			coinItem.openLevel		= int.Parse (listData ["openLevel"].ToString ());
			coinItem.skill_name		= listData ["skill_name"].ToString ();
			coinItem.textID			= listData["textID"].ToString();
			coinItem.maxLevel		= int.Parse (listData["maxLevel"].ToString());
			// "1.5%" becomes 1.5 and is parsed with the invariant culture.
			coinItem.incValue		= float.Parse (listData ["incValue"].ToString ().Replace ("%", string.Empty), System.Globalization.CultureInfo.InvariantCulture);

			CoinList list = null;
			// Clearing before refilling means a repeated skill ID ends with its cost list once,
			// not twice.
			coinItem.money.Clear();
			// An ID with no column in the cost table ends with an empty money list.
			if(dicCoinList.TryGetValue(skill_id, out list))
			{
				for (int i = 0; i < list.money.Count; i++) {
					coinItem.money.Add (list.money [i]);
				}
			}
		

			if (isNew)
				this._playerSkillCoinList.Add (coinItem);			
		}
    }

	/// <summary>
	/// Wraps the list so the dictionary can hold and grow it in place.
	/// </summary>
	private class CoinList
	{
		public List<int> money = new List<int>();
	}
	/// <summary>
	/// Values are added in row order; for example, cells 100 then 250 under one column give money
	/// [100, 250]. The first value for an ID creates its list.
	/// </summary>
	void SetCoin(ref Dictionary<string, CoinList> dic, string ID, string data)
	{
		CoinList list = null;
		if (!dic.TryGetValue (ID, out list))
		{
			list = new CoinList ();
			list.money.Add (int.Parse (data));
			dic.Add (ID, list);
		}
		else
			dic [ID].money.Add (int.Parse (data));
	}

    /// <summary>
    /// Matches are exact and case-sensitive.
    /// </summary>
    private PLAYER_SKILL MakePlayerSkill (string ID)
    {
		if (ID.Equals ("Play_skill_coin_001"))
			return PLAYER_SKILL.GOD_FINGER;
		if (ID.Equals ("Play_skill_coin_002"))
			return PLAYER_SKILL.GOD_BLESS_COIN;
		if (ID.Equals ("Play_skill_coin_003"))
			return PLAYER_SKILL.GOD_STAMINA;
		if (ID.Equals ("Play_skill_coin_004"))
			return PLAYER_SKILL.GOD_BLESS_MINERAL;
		if (ID.Equals ("Play_skill_coin_005"))
			return PLAYER_SKILL.GOD_BLESS_GEM;
		if (ID.Equals ("Play_skill_coin_006"))
			return PLAYER_SKILL.GOD_BLESS_MATERIAL;
		if (ID.Equals ("Play_skill_coin_007"))
			return PLAYER_SKILL.WORKER_POWER;
		if (ID.Equals ("Play_skill_coin_008"))
			return PLAYER_SKILL.WORKER_STAMINA;
		if (ID.Equals ("Play_skill_coin_009"))
			return PLAYER_SKILL.WORKER_ATTACK;
		if (ID.Equals ("Play_skill_coin_010"))
			return PLAYER_SKILL.WORKER_HEALTH;
		
		if (ID.Equals ("Play_skill_coin_011"))
			return PLAYER_SKILL.WARRIOR_POWER;
		if (ID.Equals ("Play_skill_coin_012"))
			return PLAYER_SKILL.WARRIOR_STAMINA;
		if (ID.Equals ("Play_skill_coin_013"))
			return PLAYER_SKILL.WARRIOR_ATTACK;
		if (ID.Equals ("Play_skill_coin_014"))
			return PLAYER_SKILL.WARRIOR_HEALTH;

		if (ID.Equals ("Play_skill_coin_015"))
			return PLAYER_SKILL.CHEF_POWER;
		if (ID.Equals ("Play_skill_coin_016"))
			return PLAYER_SKILL.CHEF_STAMINA;
		if (ID.Equals ("Play_skill_coin_017"))
			return PLAYER_SKILL.CHEF_ATTACK;
		if (ID.Equals ("Play_skill_coin_018"))
			return PLAYER_SKILL.CHEF_HEALTH;
		
		if (ID.Equals ("Play_skill_coin_019"))
			return PLAYER_SKILL.THIEF_POWER;
		if (ID.Equals ("Play_skill_coin_020"))
			return PLAYER_SKILL.THIEF_STAMINA;
		if (ID.Equals ("Play_skill_coin_021"))
			return PLAYER_SKILL.THIEF_ATTACK;
		if (ID.Equals ("Play_skill_coin_022"))
			return PLAYER_SKILL.THIEF_HEALTH;

		if (ID.Equals ("Play_skill_coin_023"))
			return PLAYER_SKILL.POWER;
		if (ID.Equals ("Play_skill_coin_024"))
			return PLAYER_SKILL.STAMINA;
		if (ID.Equals ("Play_skill_coin_025"))
			return PLAYER_SKILL.ATTACK;
		if (ID.Equals ("Play_skill_coin_026"))
			return PLAYER_SKILL.HEALTH;

		if (ID.Equals ("Play_skill_coin_027"))
			return PLAYER_SKILL.BATTLE_GOD_ATTACK;
		if (ID.Equals ("Play_skill_coin_028"))
			return PLAYER_SKILL.EXHAUSTED;
		
		return PLAYER_SKILL.NONE;
	
    }

    /// <summary>
    /// Selection is by position: AUTO_CLICK returns the first group and GAME_SPEED_UP the second,
    /// in the order each type first appears in the cash CSV. Other types return null, and a missing
    /// group throws ArgumentOutOfRangeException.
    /// </summary>
    public PlayerCashSKill GetPlayerCashSkill(PLAYER_SKILL skillType)
    {
		switch (skillType)
		{
		case PLAYER_SKILL.AUTO_CLICK:
			return this._playerSkillCashList[0];

		case PLAYER_SKILL.GAME_SPEED_UP:
			return this._playerSkillCashList [1];
		}

		return null;
    }


	public PlayerCoinSkill[] GetPlayerCoinSkill()
	{
		// A new array is returned, but its elements are the same skill objects as in the list.
		return this._playerSkillCoinList.ToArray();
	}

	public PlayerCoinSkill FindCoinSkill(PLAYER_SKILL skillType)
	{
		// Returns the first coin skill with that type, or null when there is none.
		return _playerSkillCoinList.Find(x => x.skillType == skillType);
	}
}  


namespace GMData
{
	[Serializable]
	public class PlayerCashSKill
	{
		public string subtype = string.Empty;
		public List<PlayerSkillData> skilldata = new List<PlayerSkillData>();
	}

	[Serializable]
	public class PlayerSkillData
	{
		public PLAYER_SKILL skillType;

		public int openLevel;

		/// <summary>
		/// Filled from whole seconds parsed as int, so the fraction is always zero after loading.
		/// </summary>
		public float conti_time;
		public float Refresh_time;
		public int amount;
		public string skill_ID = string.Empty;
		public string skill_name = string.Empty;
		public string Text = string.Empty;
	}

	[Serializable]
	public class PlayerCoinSkill
	{	
		public int openLevel;
		public PLAYER_SKILL skillType;

		public string skill_ID = string.Empty;
		public string skill_name = string.Empty;
		public string textID = string.Empty;


		public int		minLevel;
		public int		maxLevel;
		public float	incValue;
		public float	maxVaue;

		public List<int> money = new List<int>();
	}
}
