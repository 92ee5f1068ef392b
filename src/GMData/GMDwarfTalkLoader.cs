/*
 * Loads dwarf dialogue from a CSV into talks of one or more lines, splits them by talk type, and
 * keeps a pool of talks that fit the current party so one can be picked at random. LoadData fills
 * _textList first. Init then copies each talk into one per-type list. RefreshData rebuilds
 * _sortTextList from those lists and the party over several frames, then runs its callback.
 * RandomText and FindBossTalkData only read the lists, so they see whatever the last Init and
 * refresh left there.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GMData;

public class GMDwarfTalkLoader: ScriptableObject
{
	// 전체목록
	public List<DwarfTalk> _textList = new List<DwarfTalk>();
	
	// Sort 목록 - 캐릭터 정보에서 바로 사용하는 리스트
	private List<DwarfTalk> _selfTextList = new List<DwarfTalk>();
	private List<DwarfTalk> _commonTextList = new List<DwarfTalk>();
	private List<DwarfTalk> _linkTextList = new List<DwarfTalk>();
	private List<DwarfTalk> _bossStartTextList = new List<DwarfTalk>();
	private List<DwarfTalk> _bossEndTextList = new List<DwarfTalk>();
	
	// 출력빈도 높은 순서대로 정리 리스트
	private List<DwarfTalk> _sortTextList = new List<DwarfTalk>();
		
	// CSV파일을 읽어들임
	public void LoadData(TextAsset textAsset)
	{
		List<Dictionary<string,object>> tempList = ZKCSV.Read(textAsset);
		foreach(Dictionary<string,object> item in tempList)
		{
			// Rows whose Seq cell is blank are skipped entirely, so they neither start a talk nor
			// add a line to one.
			if(string.IsNullOrEmpty(item["Seq"].ToString()))
				continue;
			
			DwarfText newText = new DwarfText();
			newText.text = item["Text"].ToString();
			newText.talkID = GetTargetdID(item["char"].ToString());
			newText.targetID = GetTargetdID(item["targetChar"].ToString());

			// A Seq of 1 or less starts a new talk that takes its Type from that row. A higher Seq
			// appends the line to the most recently added talk, so a continuation row must follow
			// a starting row or the index Count-1 is -1 and throws. Example: rows with Seq 1, 2,
			// 3, 1 give two talks, of three lines and one line.
			int seq = int.Parse(item["Seq"].ToString());
			if(seq > 1)
			{
				_textList[_textList.Count-1]._textList.Add(newText);
			}
			else
			{
				DwarfTalk newTalk = new DwarfTalk();
				newTalk.talkType = GetTalkType(item["Type"].ToString());
				newTalk._textList.Add(newText);
				_textList.Add(newTalk);
			}
		}
	}
	
	// CSV용 문자로 변환
	private int GetTargetdID(string str)
	{				
		// The two marker strings become distinct negative IDs, a blank cell gives 0, and anything
		// else must parse as an int or int.Parse throws.
		if(str.ToString().Equals("!"))
		{
			return -9999;
		}
		else if(str.Equals("?"))
		{
			return -8888;
		}
		else if(string.IsNullOrEmpty(str))
		{
			return 0;
		}
		else
		{
			return int.Parse(str);
		}
	}

	// Type 구별
	private DwarfTalk.TYPE GetTalkType(string str)
	{
		if(str.Equals("common"))
		{
			return DwarfTalk.TYPE.Common;
		}
		else if(str.Equals("self"))
		{
			return DwarfTalk.TYPE.Self;
		}
		else if(str.Equals("link"))
		{
			return DwarfTalk.TYPE.Link;
		}
		// 보스
		else if (str.Equals("bossS"))
		{
			return DwarfTalk.TYPE.Boss_Start;
		}
		else if (str.Equals("bossE"))
		{
			return DwarfTalk.TYPE.Boss_End;
		}
		else
		{
			// Any unrecognised Type, including a blank one, falls back to Self.
			return DwarfTalk.TYPE.Self;
		}
	}
	
	// 데이터 정렬	
	public void Init()
	{	
		// 리스트 초기화 - 한번만 정렬되면 되므로 호출해야 다시 정렬이 됨
		_sortTextList.Clear();
		_selfTextList.Clear();
		_commonTextList.Clear();
		_linkTextList.Clear();
		_bossStartTextList.Clear();
		_bossEndTextList.Clear();
		
		// 타입 순서대로 분류
		for(int count=0; count<_textList.Count; count++)
		{
			// Every talk goes into exactly one bucket and keeps its CSV order. Init must run after
			// LoadData and before RefreshData, because the refresh reads only these buckets.
			switch(_textList[count].talkType)
			{
			case DwarfTalk.TYPE.Common:
				_commonTextList.Add(_textList[count]);
				break;

			case DwarfTalk.TYPE.Link:
				_linkTextList.Add(_textList[count]);
				break;

			case DwarfTalk.TYPE.Self:
				_selfTextList.Add(_textList[count]);
				break;
                
			// 보스
			case DwarfTalk.TYPE.Boss_Start:
				_bossStartTextList.Add(_textList[count]);
				break;

			case DwarfTalk.TYPE.Boss_End:
				_bossEndTextList.Add(_textList[count]);
				break;
			}
		}
	}
	
	// 데이터 갱신
	public void RefreshData(Action nextFunc)
	{
		// 갱신된 리스트 반환
		GMMapMaker.Instance.StopCoroutine(RefreshDataCoroutine(nextFunc));
		// The coroutine runs on the GMMapMaker instance because a ScriptableObject has no
		// StartCoroutine of its own.
		GMMapMaker.Instance.StartCoroutine(RefreshDataCoroutine(nextFunc));
	}

	// 보스 대사 검색
	public DwarfTalk FindBossTalkData(bool start, int bossID, int talkID, int dwarfCount)
	{
		// The talkID argument is compared with the speaker or the target of each talk's first
		// line. The first match in CSV order is returned, and null when nothing matches.
		List< DwarfTalk > bossTalkList = start ? _bossStartTextList : _bossEndTextList;

		for (int i = 0; i < bossTalkList.Count; ++i)
		{
			if (bossTalkList[i] != null && bossTalkList[i]._textList.Count > 0 && bossTalkList[i]._textList[0] != null)
			{
				if(bossTalkList[i]._textList[0].talkID == talkID || bossTalkList[i]._textList[0].targetID == talkID )
				{
					return bossTalkList[i];
				}
			}
		}

		return null;
	}

	// 랜덤한 대사 가지고 오기
	public DwarfTalk RandomText
	{
		get
		{
			if(_sortTextList.Count > 0)
			{
				// Random.Range with int bounds excludes the upper bound, so the index stays within
				// 0..Count-1 and every pooled talk is equally likely.
				return _sortTextList[UnityEngine.Random.Range(0, _sortTextList.Count)];
			}
			return null;
		}
	}	

	private IEnumerator RefreshDataCoroutine(Action nextFunc)
	{
		// 리스트 초기화
		_sortTextList.Clear();

		// 있는 드워프만 표시
		for(int count=0; count<_selfTextList.Count; count++)
		{
			// A self talk is kept when its first line's speaker ID belongs to any occupied slot
			// with a dwarf. Unlike link talks, this does not check isNotWork.
			for(int partyCount=0; partyCount<GMData.Player.party.GetPartyList.Length; partyCount++)
			{
				if(GMData.Player.party.GetPartyList[partyCount] != null
					&& GMData.Player.party.GetPartyList[partyCount].DWARF != null
					&& GMData.Player.party.GetPartyList[partyCount].ID == _selfTextList[count]._textList[0].talkID)
				{
					_sortTextList.Add(_selfTextList[count]);
					break;
				}
			}
		}
		

		// 프레임 한번 쏘기
		yield return null;

		// 캐릭터 숫자 카운트
		int dwarfCount = 0;
		// The count includes members flagged isNotWork, so a non-working dwarf still counts toward
		// enabling common and link talks.
		for(int count=0; count<GMData.Player.party.GetPartyList.Length; count++)
		{
			if(GMData.Player.party.GetPartyList[count] != null
				&& GMData.Player.party.GetPartyList[count].DWARF != null)
			{
				dwarfCount++;
			}
		}

		// 2명 이상일때는 대화 출력
		if(dwarfCount > 1)
		{
			// 공통 대화 추가
			for(int count=0; count<_commonTextList.Count; count++)
			{
				_sortTextList.Add(_commonTextList[count]);
			}

			for(int count=0; count<_linkTextList.Count; count++)
			{
				bool hasTalker = false;
				bool hasTarget = false;
				for(int partyCount=0; partyCount<GMData.Player.party.GetPartyList.Length; partyCount++)
				{
					// A negative talkID or targetID acts as a wildcard, so "!" or "?" matches any
					// member; otherwise some working member must match each ID.
					if(GMData.Player.party.GetPartyList[partyCount] != null
						&& GMData.Player.party.GetPartyList[partyCount].DWARF != null
						&& !GMData.Player.party.GetPartyList[partyCount].isNotWork)
					{
						if(GMData.Player.party.GetPartyList[partyCount].ID == _linkTextList[count]._textList[0].talkID
							|| _linkTextList[count]._textList[0].talkID < 0)
							hasTalker = true;
						if(GMData.Player.party.GetPartyList[partyCount].ID == _linkTextList[count]._textList[0].targetID
							|| _linkTextList[count]._textList[0].targetID < 0)
							hasTarget = true;
					}
				}
				// Example: a talk with talkID 3 and targetID -8888 is added when a working dwarf
				// with ID 3 is in the party, because that same member also satisfies the negative
				// target.
				if(hasTalker && hasTarget)
				{
					_sortTextList.Add(_linkTextList[count]);
				}

				// 프레임 한번 쏘기
				yield return null;
			}
		}

		// 자리에 앉았을때 처리
		if(nextFunc != null)
		{
			// Runs only after every link talk has been checked, so the callback sees the finished
			// pool.
			nextFunc();
		}
	}
}

namespace GMData
{
	[System.Serializable]
	public class DwarfText
	{
		public int talkID;
		public int targetID;
		public string text = string.Empty;
	}

	[System.Serializable]
	public class DwarfTalk
	{
		public TYPE talkType;
		/// <summary>
		/// LoadData always adds at least one line, and the lookups read index 0 as the talk's
		/// speaker and target.
		/// </summary>
		public List<DwarfText> _textList = new List<DwarfText>();

		public enum TYPE
		{
			Common,
			Self,
			Link,
			Boss_Start,
			Boss_End,
		}
	}
}
