/*
 * Builds monster records from CSV rows. Each record gets an animator controller looked up by its
 * ID, an attribute from a two-letter code, up to three sub-monster IDs and five drop tables.
 * LoadData only appends to the serialized list, and FindItem reads the private dictionary that
 * Init builds once from that list. Init must therefore run after loading, or lookups return null.
 * MonsterDrop turns a '#'-separated ID string and a percent string into a rate and a candidate
 * list that are used for random drops.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CSVLoader;
using GMData;
using MyUtil;

public class GMMonsterLoader : ScriptableObject
{
	public List<MonsterDB> _monsterDbList = new List<MonsterDB> ();
	/// <summary>
	/// The dictionary is private and not marked for serialization, so Unity does not save it; Init
	/// rebuilds it from the serialized list.
	/// </summary>
	private Dictionary<int,MonsterDB> dicList = new Dictionary<int, MonsterDB>();
	public void Init()
	{
		// The dictionary is filled only while it is empty, so monsters added to the list after the
		// first Init are never found by FindItem.
		if (dicList.Count <= 0) 
		{
			for(int i=0;i<_monsterDbList.Count;i++)
			{
				// Indexer assignment means a duplicate ID keeps the last record instead of
				// throwing.
				dicList[_monsterDbList[i].ID] = (_monsterDbList[i]);
			}
		}
	}

    /// <summary>
    /// The list is not cleared, so loading twice leaves each monster in it twice.
    /// </summary>
    public void LoadData(TextAsset textAsset, Dictionary<int, RuntimeAnimatorController> monsterAnimator)
    {	
		List<Dictionary<string, object>> csvData = ZKCSV.Read (textAsset);        
        foreach (Dictionary<string, object> listData in csvData) 
        {
			MonsterDB monsterData = new MonsterDB();

			monsterData.Name			= listData ["name"].ToString();            
			monsterData.ID				= int.Parse(listData ["Id"].ToString());

			// With no animator registered for this ID, TryGetValue leaves controller null.
			monsterAnimator.TryGetValue (monsterData.ID, out monsterData.controller);

			// A type of "B" in any letter case marks a boss.
			monsterData.isBoss		= listData ["type"].ToString().ToUpper().Equals("B");
			// Codes other than the five listed leave attribute at NONE, the value the constructor
			// set.
			switch (listData ["ATTR"].ToString ().ToUpper ()) {
			case "WA":
				monsterData.attribute = GMData.Attribute.WATER;
				break;
			case "NO":
				monsterData.attribute = GMData.Attribute.NONE;
				break;
			case "FR":
				monsterData.attribute = GMData.Attribute.FIRE;
				break;
			case "WD":
				monsterData.attribute = GMData.Attribute.WIND;
				break;
			case "TR":
				monsterData.attribute = GMData.Attribute.TREE;
				break;
			}
			monsterData.Attack		= float.Parse(listData ["attack"].ToString(), System.Globalization.CultureInfo.InvariantCulture);            
			monsterData.Health		= float.Parse(listData ["health"].ToString(), System.Globalization.CultureInfo.InvariantCulture);  

			string	rateStr			= listData ["rate"].ToString();
			rateStr = rateStr.Replace("%", string.Empty);

			// Empty monster cells are skipped, so the list can hold zero to three sub IDs.
			if(!string.IsNullOrEmpty(  listData ["monster1"].ToString()))
				monsterData.monster_subID.Add(MyObject.StringToint(listData ["monster1"].ToString()));
			if(!string.IsNullOrEmpty(  listData ["monster2"].ToString()))
				monsterData.monster_subID.Add(MyObject.StringToint(listData ["monster2"].ToString()));
			if(!string.IsNullOrEmpty(  listData ["monster3"].ToString()))
				monsterData.monster_subID.Add(MyObject.StringToint(listData ["monster3"].ToString()));
			// The item drop takes its rate from the "rate" column.
			monsterData.item.Set(listData ["item"].ToString(), listData ["rate"].ToString());            
			monsterData.card.Set(listData["skill_Card"].ToString(), listData["sc_rate"].ToString());

			monsterData.gem.Set(listData["jewel"].ToString(), listData["j_rate"].ToString());
			// Material gets an empty rate, so its rate is 0 and GetRateChekcedItemID never yields
			// a material; GetRandomItemID still picks from its IDs.
			monsterData.material.Set(listData["material"].ToString(), string.Empty);
			// The coin_amount cell is split on '#' like the ID cells, so the values go into idList
			// and a random pick returns one of them.
			monsterData.coin.Set(listData["coin_amount"].ToString(), listData["coin_rate"].ToString());

			_monsterDbList.Add (monsterData);						
        }
    }

	/// <summary>
	/// Returns null for an unknown ID, and also for every ID when Init has not filled the
	/// dictionary.
	/// </summary>
	public MonsterDB FindItem(int  ID)
	{		
		MonsterDB returnData = null;

		if (dicList.TryGetValue (ID, out returnData))
		{
			return returnData;
		}

		return null;
	}
}  
namespace GMData
{
	[Serializable]
	public class MonsterDB
	{
		public int              ID;
		public bool 			isBoss;
		public Attribute		attribute;
		public float            Attack;
		public float            Health;
		public List<int>        monster_subID = new List<int>();
		public RuntimeAnimatorController controller;

		/// <summary>
		/// HideInInspector only hides the field in the Inspector; Unity still serializes it.
		/// </summary>
		[HideInInspector]
		public int              selectedMonsterID;
		public string           Name = string.Empty;
		[HideInInspector]
		public int              Lv;

		public int              GetRandomCardID;
		public int              GetRandomMaterialID;
		public float            MAX_Health;

		public MonsterDrop item = new MonsterDrop();
		public MonsterDrop card = new MonsterDrop();
		public MonsterDrop gem = new MonsterDrop();
		public MonsterDrop material = new MonsterDrop ();
		public MonsterDrop coin = new MonsterDrop ();

		public MonsterDB()
		{
			Name = string.Empty;
			ID = 0;
			isBoss = false;
			attribute = Attribute.NONE;
			Attack = 0;
			Health = 0;

			monster_subID.Clear();

			controller = null;
			selectedMonsterID = 0;
			Lv = 0;

			MAX_Health = 0;
		}

		/// <summary>
		/// Copies the values into an existing target. MonsterDrop.Copy appends to the target's
		/// idList without clearing it, so a fresh target, such as the one made by Copy(out), ends
		/// with exactly this record's drop IDs.
		/// </summary>
		public void Copy(MonsterDB target)
		{
			target.Name					= Name;
			target.ID					= ID;
			target.isBoss				= isBoss;
			target.attribute			= attribute;
			target.Attack				= Attack;
			target.Health				= Health;
			target.controller			= controller;
			target.Lv					= Lv;

			target.MAX_Health = MAX_Health;

			item.Copy(target.item);
			card.Copy(target.card);
			gem.Copy(target.gem);
			material.Copy(target.material);
			coin.Copy(target.coin);

			// The target's list is cleared and refilled element by element, so the two records do
			// not share one list.
			target.monster_subID.Clear();
			for (int i = 0; i < monster_subID.Count; i++) 
			{
				target.monster_subID.Add(monster_subID[i]);
			}
			target.selectedMonsterID	= selectedMonsterID;
		}
		
		/// <summary>
		/// Creates a new record and fills it through the overload above.
		/// </summary>
		public void Copy (out MonsterDB target)
		{
			target = new MonsterDB();
			this.Copy (target);
		}

		public int GetRandomMonsterID
		{
			get
			{
				// Bosses and monsters with no sub IDs give 1; otherwise one ID is picked at
				// random. For example, with {5, 7}, Range(0, 2) gives 0 or 1, which selects 5 or
				// 7.
				if (monster_subID == null || monster_subID.Count <= 0 || isBoss)
					return 1;
				return  monster_subID[ UnityEngine.Random.Range(0, monster_subID.Count)];
			}
		}
	}

	[Serializable]
	public class MonsterDrop
	{
		public float rate;
		public List<int> idList = new List<int>();

		public MonsterDrop(){
		}

		public int GetRateChekcedItemID
		{
			get
			{
				// Random.Range(0,100) gives an integer from 0 to 99 and the test uses <. A rate
				// of 0 therefore never succeeds, while a rate
				// of 100 or more always succeeds.
				return (UnityEngine.Random.Range(0, 100) < rate) ? GetRandomItemID : 0;  
			}
		}

		/// <summary>
		/// Returns a random candidate, or 0 when the list is empty.
		/// </summary>
		public int GetRandomItemID
		{
			get
			{
				if (idList.Count > 0)
				{
					return idList[ UnityEngine.Random.Range(0, idList.Count)];
				}
				return 0;
			}
		}


		/// <summary>
		/// Adds to the target's existing IDs instead of replacing them.
		/// </summary>
		public void Copy(MonsterDrop target)
		{
			target.rate					= rate;
			for (int i = 0; i < idList.Count; i++) 
			{
				target.idList.Add(idList[i]);
			}
		}

		public void Set(string itemStr, string itemRate)
		{
			// "25%" becomes 25 and an empty cell becomes 0; text that is neither throws
			// FormatException.
			string rateStr			= itemRate.Replace("%", string.Empty);
			if (!string.IsNullOrEmpty(rateStr))
			{
				rate = float.Parse(rateStr, System.Globalization.CultureInfo.InvariantCulture);
			} 
			else 
			{
				rate = 0;
			}
			// "101#102##103" gives 101, 102 and 103, because empty segments are skipped; a segment
			// that is not a number throws FormatException.
			string[] idItems 	= itemStr.Split('#');
			idList.Clear();
			for (int i = 0; i < idItems.Length; i++)
			{
				if (!string.IsNullOrEmpty(idItems[i])) 
				{
					idList.Add(int.Parse(idItems[i]));
				}
			}
		}
	}

}
