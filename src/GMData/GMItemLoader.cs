/*
 * Builds the item catalogue from a CSV, reusing any ItemData already present in the given state
 * dictionary for the same item number. It fills in card or material type, job, attribute, part,
 * grade, prices, names, tier and sprite. Init then indexes itemList by ID for FindItem, and
 * GetRandomItem draws the ID of a normal-grade item of a given type and tier.
 */
using UnityEngine;
using System.Collections.Generic;
using GMData;

public class GMItemLoader : ScriptableObject 
{
	public List<ItemData> itemList = new List<ItemData>();

	private Dictionary<int, ItemData> itemDic = new Dictionary<int, ItemData>();
	private List<int> returnItemList = new List<int>();
	
	public void Init()
	{
		// The lookup is filled only while it is empty, so once it holds entries, items from a
		// later LoadData are not added to it; a duplicate itemID keeps the last entry.
		if(itemDic.Count <= 0)
		{
			for(int count=0; count<itemList.Count; count++)
			{
				itemDic[itemList[count].itemID] = itemList[count];
			}
		}
	}
	
	// 아이템 리스트 불러오기
	public void LoadData(TextAsset itemListTextAsset, Dictionary<int, ItemData> ItemStateDic)
	{
		List<Dictionary<string, object>> tempList = ZKCSV.Read(itemListTextAsset);
		itemList.Clear();
	
		foreach(Dictionary<string,object> item in tempList) 
		{
			// 판매 아이템만 볼수 있도록 한다.
			int itemNewNo = int.Parse(item["itemNo"].ToString());
			ItemData data = null;
			// An item found in ItemStateDic skips the type, job, attribute and part parsing below
			// and only has the later fields overwritten. The object is shared, so those changes
			// also show through the dictionary.
			if(!ItemStateDic.TryGetValue(itemNewNo, out data))
			{
				data = new ItemData();
				
				// 아이템 종류
				if(item["type"].Equals("卡牌"))
				{
					data.type = GMData.TYPE.Card;

					// 직업
					string job = item["Job"].ToString();
					// An unmatched job leaves the default ALL.
					switch(job)
					{
					case "矿工":data.job = GMData.JOB.WORKER; break;
					case "战士":data.job = GMData.JOB.WARRIOR; break;
					case "厨师":data.job = GMData.JOB.CHEF; break;
					case "盗墓人":data.job = GMData.JOB.THIEF; break;	
					}
				}
				else
				{
					data.type = GMData.TYPE.Material;
				}
				
				// 속성
				switch(item["attr"].ToString().ToUpper())
				{
				case "FR":data.attribute = GMData.Attribute.FIRE; break;
				case "TR":data.attribute = GMData.Attribute.TREE; break;
				case "WA":data.attribute = GMData.Attribute.WATER; break;
				case "WD":data.attribute = GMData.Attribute.WIND; break;
				default:data.attribute = GMData.Attribute.NONE; break;
				}
				
				// 타이틀 아이템 종류 구분
				string part = item["part"].ToString();
				if(part.Equals("矿"))
				{
					data.part = GMData.ITEM_PART.ORE;
				}
				else if(part.Equals("锭"))
				{
					data.part = GMData.ITEM_PART.INGOT;
				}
				else if(part.Equals("合金石"))
				{
					data.part = GMData.ITEM_PART.ALLOY;
				}
				else if(part.Equals("特殊材料"))
				{
					data.part = GMData.ITEM_PART.S_MATERIAL;
				}
				else if(part.Equals("宝石"))
				{
					data.part = GMData.ITEM_PART.GEM;
				}
			}
			
			// 카드 등급
			string mainType = item["mainType"].ToString();
			// An unmatched grade leaves the current grade, which for a new ItemData is the enum's
			// default value.
			switch(mainType)
			{
			case "normal":data.grade = GMData.GRADE.NORMAL; break;
			case "special":data.grade = GMData.GRADE.SPECIAL; break;
			case "legend":data.grade = GMData.GRADE.LEGEND; break;
			}
			
			// 판매 금액
			string sellPrice = item["sellPrice"].ToString();
			// A blank price cell keeps the current value instead of reaching int.Parse.
			if(!string.IsNullOrEmpty(sellPrice))
			{
				data.price = int.Parse(sellPrice);
			}

			// 제작 금액
			string makePrice = item["makePrice"].ToString();
			if(!string.IsNullOrEmpty(makePrice))
			{
				data.makePrice = int.Parse(makePrice);
			}
			
			// ID
			data.itemID = itemNewNo;			
			
			data.itemLocaldesc = item["itemLocaldesc"].ToString();
			// 이름
			data.itemLocalID = item["itemLocalID"].ToString();
			data.ItemName = item["itemText"].ToString();
			
			// 티어
			string tier = item["tier"].ToString();
			if(!string.IsNullOrEmpty(tier))
			{
				// Example: "Tier3" becomes "3" and then 3. The replace is case-sensitive, and a
				// blank tier keeps the current Tier, which is 1 for a new ItemData.
				tier = tier.Replace("Tier", string.Empty);
				data.Tier = int.Parse(tier);
			}
			
			// 이미지
			string image = item["Image"].ToString();
			if(!string.IsNullOrEmpty(image))
			{
				data.spriteName = image;
			}
			
			// 한줄의 정보를 추가/////////////////////////////////////////
			itemList.Add(data);
		}
	}
	
	// ID로 아이템 정보 찾기!
	public ItemData FindItem(int ID)
	{
		ItemData data = null;
		if(itemDic.TryGetValue(ID, out data))
		{
			return data;
		}
		return null;
	}
	
	// 전체 아이템 찾기!
	public ItemData[] GetAllItem()
	{
		return itemList.ToArray();
	}
	
	// Type에 맞는 아이템 찾기
	public int GetRandomItem(TYPE type, int tier)
	{
		returnItemList.Clear();
		
		for (int count=0; count<itemList.Count; count++)
		{
			if(itemList[count].type == type 
			   && itemList[count].Tier == tier
			   && itemList[count].grade == GRADE.NORMAL)
			{
				returnItemList.Add(itemList[count].itemID);
			}
		}
		
		// At least one item must match. With none, Random.Range(0, 0) returns 0 and indexing the
		// empty list throws.
		return returnItemList[Random.Range(0,returnItemList.Count)];
	}
}

namespace GMData
{
	[System.Serializable]
	public class ItemData
	{
		public int itemID;
		public TYPE type;
		public GRADE grade;
		public DIVISION_TYPE division;
		public ITEM_PART part;
		public Attribute attribute;
		public float attrPer;
		public int SetID;
		public int price;
		public int makePrice;
		public string ItemName = string.Empty;
		public string itemLocalID = string.Empty;
		public string itemLocaldesc = string.Empty;
		public JOB job = JOB.ALL;
		/// <summary>
		/// These defaults remain when no CSV sets the tier or job.
		/// </summary>
		public int Tier = 1;
		public List<ItemStateData> MainState = new List<ItemStateData>();
		public List<ItemStateData> OptionState = new List<ItemStateData>();
		public string spriteName = string.Empty;
	}
}
