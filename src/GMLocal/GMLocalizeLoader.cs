/*
 * Loads localisation tables from CSV resources, one GMLocalizeLoader per text group, and answers
 * lookups by ID. Localize.SetLocal replaces the UI, item and skill loaders when the language
 * changes. Each new loader copies its rows into localData through LoadLocal, and Init turns those
 * rows into the dictionary that FindText reads. Text, TextItem, TextSkill and TextTalk return an
 * empty string while their loader is null.
 */
using UnityEngine;
using System.Collections.Generic;
using GMData;

public class GMLocalizeLoader : ScriptableObject
{
	// Localize 파일이름
	public const string Localize_UI_FileName = "Localize_UI";
	public const string Localize_Item_FileName = "Localize_Item";
	public const string Localize_Talk_FileName = "Localize_Talk";
	public const string Localize_Skill_FileName = "Localize_Skill";

	public List<GMLocal.LocalData> localData = new List<GMLocal.LocalData>();
	private Dictionary<string, string> dicData = new Dictionary<string, string>();

	// 검색용 데이터 초기화
	public void Init()
	{
		// The dictionary is rebuilt from localData on every call, and a duplicate ID keeps its
		// last text. Lookups find nothing until Init has run.
		dicData.Clear();
		for(int count=0; count<localData.Count; count++)
		{
			dicData[localData[count].ID] = localData[count].TEXT;
		}
	}

	// CSV 데이터를 읽어들임
	public void LoadLocal(List<Dictionary<string, object>> data)
	{
		// The static Localize.LoadLocal calls this only on a freshly created instance, so
		// appending starts from an empty list.
		foreach(Dictionary<string, object> item in data)
		{
			GMLocal.LocalData newData = new GMLocal.LocalData();
			newData.ID = item["ID"].ToString();
			newData.TEXT = item["Text"].ToString();
			localData.Add(newData);
		}
	}

	// ID로 문자 찾기 - 없으면 ID 반환
	public static string FindText(GMLocalizeLoader loader, string ID)
	{
		string text = null;
		if(loader.dicData.TryGetValue(ID, out text))
		{
			return text;
		}
		return ID;
	}
}

namespace GMLocal
{
	public static class Localize
	{
		// 현재 언어 타입
		static LANGUAGE_TYPE selectType = LANGUAGE_TYPE.NONE;
		public static LANGUAGE_TYPE LanguageType
		{
			get { return selectType; }
		}
		
		// Localize 파일
		static GMLocalizeLoader loader_UI = null;
		static GMLocalizeLoader loader_ITEM = null;
		static GMLocalizeLoader loader_TALK = null;
		static GMLocalizeLoader loader_SKILL = null;

		public static void SetLocal(LANGUAGE_TYPE type)
		{
			// UI Localize 로딩
			if(loader_UI == null || selectType != type)
			{
				LoadLocal(ref loader_UI, LocalFileName_UI(type), type);
			}

			// ITEM Localize 로딩
			if(loader_ITEM == null || selectType != type)
			{
				LoadLocal(ref loader_ITEM, LocalFileName_ITEM(type), type);
			}

			// SKILL Localize 로딩
			if(loader_SKILL == null || selectType != type)
			{
				LoadLocal(ref loader_SKILL, LocalFileName_SKILL(type), type);
			}

			// 언어 변경시 Local 데이터를 초기화 해준다.
			if(selectType != type)
			{
				if(loader_UI != null)
				{
					loader_UI.Init();
				}

				if(loader_ITEM != null)
				{
					loader_ITEM.Init();
				}

				if(loader_SKILL != null)
				{
					loader_SKILL.Init();
				}
			}

			selectType = type;
		}

		static void LoadLocal(ref GMLocalizeLoader loader, string fileName, LANGUAGE_TYPE type)
		{
			// An empty file name, which the name helpers return for any language other than KOR
			// and ENG, leaves the loader as it was.
			if(!string.IsNullOrEmpty(fileName))
			{
				if(loader != null)
				{
					Resources.UnloadAsset(loader);
					loader = null;
				}

				loader = ScriptableObject.CreateInstance<GMLocalizeLoader>();
				// Example: KOR for the UI group loads the resource path "Localize/Localize_UIKOR".
				loader.LoadLocal(ZKCSV.Read(Resources.Load<TextAsset>("Localize/"+fileName)));
			}
		}

		// UI 파일이름
		static string LocalFileName_UI(LANGUAGE_TYPE type)
		{
			switch(type)
			{
			case LANGUAGE_TYPE.KOR: return GMLocalizeLoader.Localize_UI_FileName + "KOR";
			case LANGUAGE_TYPE.ENG: return GMLocalizeLoader.Localize_UI_FileName + "ENG";
			}

			return string.Empty;
		}
		
		// ITEM 파일이름
		static string LocalFileName_ITEM(LANGUAGE_TYPE type)
		{
			switch(type)
			{
			case LANGUAGE_TYPE.KOR: return GMLocalizeLoader.Localize_Item_FileName + "KOR";
			case LANGUAGE_TYPE.ENG: return GMLocalizeLoader.Localize_Item_FileName + "ENG";
			}
			
			return string.Empty;
		}
		
		// TALK 파일이름
		static string LocalFileName_TALK(LANGUAGE_TYPE type)
		{
			switch(type)
			{
			case LANGUAGE_TYPE.KOR: return GMLocalizeLoader.Localize_Talk_FileName + "KOR";
			case LANGUAGE_TYPE.ENG: return GMLocalizeLoader.Localize_Talk_FileName + "ENG";
			}
			
			return string.Empty;
		}
		
		// SKILL 파일이름
		static string LocalFileName_SKILL(LANGUAGE_TYPE type)
		{
			switch(type)
			{
			case LANGUAGE_TYPE.KOR: return GMLocalizeLoader.Localize_Skill_FileName + "KOR";
			case LANGUAGE_TYPE.ENG: return GMLocalizeLoader.Localize_Skill_FileName + "ENG";
			}
			
			return string.Empty;
		}

		public static string Text(string ID)
		{
			// While no UI table is loaded, this returns an empty string rather than the ID.
			if(loader_UI == null)
			{
				return string.Empty;
			}

			return GMLocalizeLoader.FindText(loader_UI, ID);
		}

		public static string TextItem(string ID)
		{
			if(loader_ITEM == null)
			{
				return string.Empty;
			}
			
			return GMLocalizeLoader.FindText(loader_ITEM, ID);
		}
		
		public static string TextSkill(string ID)
		{
			if(loader_SKILL == null)
			{
				return string.Empty;
			}
			
			return GMLocalizeLoader.FindText(loader_SKILL, ID);
		}
		
		public static string TextTalk(string ID)
		{
			if(loader_TALK == null)
			{
				return string.Empty;
			}
			
			return GMLocalizeLoader.FindText(loader_TALK, ID);
		}
	}
}
