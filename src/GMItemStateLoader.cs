/*
 * Builds stat data for each item from a CSV in which each row adds one stat line to an item, so
 * rows with the same itemNo merge into one ItemData in dicData. Each row also writes the item's
 * tier, set ID and attribute percentage, plus attribute, part, job and division when those cells
 * match. For an item with several rows, the last row decides these values. GMItemLoader.LoadData
 * accepts such a dictionary and reuses its objects.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GMData;

public class GMItemStateLoader
{
	public Dictionary<int, ItemData> dicData = new Dictionary<int, ItemData>();

	public GMItemStateLoader(TextAsset textAsset)
	{
		List<Dictionary<string,object>> tempList = ZKCSV.Read(textAsset);
		foreach(Dictionary<string,object> item in tempList)
		{
			// 기본 아이템 정보 저장
			int newNo = int.Parse(item["itemNo"].ToString());
			
			// 나누기에 올릴 데이터인지 구분
			ItemData data = null;
			// From here on, data and dicData[newNo] are the same object.
			if(!dicData.TryGetValue(newNo, out data))
			{
				data = new ItemData();
				dicData[newNo] = data;
			}
			
			// 속성
			switch(item["attr"].ToString().ToUpper())
			{
			// An unmatched attribute leaves the current value.
			case "NO": dicData[newNo].attribute = GMData.Attribute.NONE;break;
			case "WA": dicData[newNo].attribute = GMData.Attribute.WATER; break;
			case "TR": dicData[newNo].attribute = GMData.Attribute.TREE; break;
			case "WD": dicData[newNo].attribute = GMData.Attribute.WIND; break;
			case "FR": dicData[newNo].attribute = GMData.Attribute.FIRE; break;
			}

			// 카드 종류
			switch(item["part"].ToString())
			{
			// Several equipment part names collapse into the Weapon and Accessory parts, and an
			// unmatched name leaves the part unchanged.
			case "镐":
			case "斧":
			case "锅":
			case "爪": dicData[newNo].part = GMData.ITEM_PART.Weapon; break;

			case "头盔": dicData[newNo].part = GMData.ITEM_PART.Helm; break;
				
			case "护甲": dicData[newNo].part = GMData.ITEM_PART.Armor; break;

			case "鞋子": dicData[newNo].part = GMData.ITEM_PART.Boots; break;

			case "戒指":
			case "项链":
			case "手链": dicData[newNo].part = GMData.ITEM_PART.Accessory; break;
			}
			
			// 직업
			switch(item["Job"].ToString())
			{
			case "矿工":dicData[newNo].job = GMData.JOB.WORKER; break;
			case "战士":dicData[newNo].job = GMData.JOB.WARRIOR; break;
			case "厨师":dicData[newNo].job = GMData.JOB.CHEF; break;
			case "盗墓人":dicData[newNo].job = GMData.JOB.THIEF; break;
			}

			// 티어
			string tier = item["Tier"].ToString().ToUpper();
			tier = tier.Replace("TIER", string.Empty);
			// Example: "tier2" is upper-cased to "TIER2", trimmed to "2" and stored as 2. Unlike
			// GMItemLoader, a blank cell here still reaches int.Parse and throws.
			dicData[newNo].Tier = int.Parse(tier);
			
			// 옵션
			string option = item["option"].ToString();
			ItemStateData stateData = null;
			
			/////////////////////////////////
			// 스테이터스 옵션 정보 저장
			stateData = new ItemStateData();
			
			stateData.Type = GetStateTypeToString(option);
			
			// 값
			string valueStr = item["value"].ToString();
			// Parsing uses the invariant culture, so "1.5" reads as 1.5 on any device locale.
			stateData.Value = (float)double.Parse(valueStr, System.Globalization.CultureInfo.InvariantCulture);
			
			// 단위
			stateData.unit = item["unit"].ToString();
			// Example: value 5 with unit "-%" is stored as -5 with unit "%".
			if(stateData.unit.Equals("-%"))
			{
				stateData.Value = -stateData.Value;
				stateData.unit = "%";
			}

			
			// 스테이터스 종류 구별
			switch(option)
			{
			case "MINE":
			case "STEMINA":
			case "ATTACK":
			case "HEALTH":
			case "DEFENCE":
				dicData[newNo].MainState.Add(stateData); break;
				
			default:
				dicData[newNo].OptionState.Add(stateData); break;
			}
			/////////////////////////////////
			
			///////////////////////////////
			// 세트 아이템 등급 별 옵션
			data.SetID = int.Parse(item["setID"].ToString());
			data.attrPer = float.Parse(item["attrPer"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
			
			switch(item["grade"].ToString())
			{
			case "下": data.division = GMData.DIVISION_TYPE.Low; break;
			case "中": data.division = GMData.DIVISION_TYPE.Middle; break;
			case "上": data.division = GMData.DIVISION_TYPE.Greater; break;
			case "特": data.division = GMData.DIVISION_TYPE.Express; break;
			}
		}
	}
	
	public static StateType GetStateTypeToString(string OPTION)
	{
		switch(OPTION)
		{
		case "pow":
		case "MINE": return GMData.StateType.POWER;
			
		case "ste":
		case "STEMINA": return GMData.StateType.STAMINA;
			
		case "att":
		case "ATTACK": return GMData.StateType.ATTACK;
			
		case "hea":
		case "HEALTH": return GMData.StateType.HP;

		case "def":
		case "DEFENCE": return GMData.StateType.DEF;
		
		case "msp": return GMData.StateType.MINE_SPEED;

		case "tir":
			return GMData.StateType.TIRED_TIME;
			
		case "luk":
			return GMData.StateType.LUCK;

		case "cri":
			return GMData.StateType.CRI;
			
		case "avo":
			return GMData.StateType.DODGE;
			
		case "coin":
			return GMData.StateType.COIN;
			
		case "drop":
			return GMData.StateType.RAW_DROP;
			
		case "gem":
			return GMData.StateType.GEM_DROP;
			
		case "mira":
			return GMData.StateType.MINERAL;
		}
		
		// Matching is case-sensitive, and any unrecognised option, including a blank one, is
		// treated as ATTACK.
		return GMData.StateType.ATTACK;
	}
}
