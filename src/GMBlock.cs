/*
 * Runs one map tile. Init takes its HP and grade from GMMapMaker.CurrentBlockData and spawns any
 * mineral, gem, chest or monster object under the tile. Dwarfs attach through SetLink and strike
 * the tile through Mining. Mining lowers HP, and RefreshHP swaps the damage sprite and pays coins
 * when that sprite changes. CompleteMine grants the rewards, releases linked dwarfs and passes the
 * tile to GMMapMaker.BlockDelete, while monster tiles skip HP and send linked dwarfs into battle
 * instead. DeleteBlock detaches every dwarf before destroying the GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class GMBlock : MonoBehaviour 
{
	public SpriteRenderer _spriteRenderer;
	public GMPatternData.BLOCK_TYPE _blockType;
	public MyUtil.GMConst.BLOCK_IMAGE_TYPE BLOCK_IMAGE_TYPE;
	private SpriteRenderer _objectSpriteRenderer;
	[HideInInspector]public GMMonster _monster;
	GMData.Attribute attribute;
	public Transform _thisTRS;
	List<GMDwarf> linkDwarfList = new List<GMDwarf>();
	/// <summary>
	/// HP, max HP and grade are stored only as strings from MyEncrypt.Encrypt. The properties below
	/// encrypt on set and decrypt on get, so always read and write them through the properties.
	/// </summary>
	string _maxHp = string.Empty;
	string _hp = string.Empty;
	string _grade = string.Empty;
	
	public float MaxHP
	{ 
		set{
			_maxHp = MyUtil.MyEncrypt.Encrypt(value);
		}
		get{
			return MyUtil.MyEncrypt.DecryptFloat(_maxHp);
		}
	}
	
	public float HP
	{ 
		get{
			return MyUtil.MyEncrypt.DecryptFloat(_hp);
		}
		set{
			_hp = MyUtil.MyEncrypt.Encrypt(value);
		}
	}
	
	public int GRADE
	{ 
		get{
			return MyUtil.MyEncrypt.DecryptInt(_grade);
		}
		set{
			_grade = MyUtil.MyEncrypt.Encrypt(value);
		}
	}

	// Use this for initialization
	void Awake () 
	{
		// Seeds all three values through the properties before Init or Mining reads them.
		HP = 0.0f;
		MaxHP = 0.0f;
		GRADE = 0;
		_thisTRS = transform;
	}
	
	public void DeleteBlock()
	{
		// Unity destroys children together with their parent. Every dwarf parented to this block
		// is detached first: linked dwarfs, any GMDwarf in the hierarchy, and each party member's
		// dwarf.
		for (int i = 0; i < linkDwarfList.Count; ++i) {
			if(linkDwarfList[i] != null)
			{
				if(linkDwarfList[i]._thisTRS.parent == this.transform)
				{
					linkDwarfList[i]._thisTRS.parent = null;
				}
			}
		}
		linkDwarfList.Clear();
		
		GMDwarf [] onBlockDwarfs = _thisTRS.GetComponentsInChildren<GMDwarf>();
		
		if(onBlockDwarfs != null)
		{
			for(int i = 0; i < onBlockDwarfs.Length; ++i)
			{
				onBlockDwarfs[i]._thisTRS.parent = null;
			}
		}
		
		GMData.Character [] parties = GMData.Player.party.GetPartyList;
		
		for (int i = 0; i < parties.Length; ++i) {
			
			if(parties[i] != null)
			if(parties[i].DWARF != null)
			{
				if(parties[i].DWARF._thisTRS.parent == _thisTRS)
				{
					parties[i].DWARF._thisTRS.parent = null;
				}
			}
		}
		
		Destroy(gameObject);
	}
	
	// Use this for initialization
	public void Init (GMPatternData.BLOCK_TYPE blockType)
	{
		_blockType = blockType;
		
		// Only plain BLOCK tiles keep their own sprite; every other type clears it and shows a
		// spawned child object instead.
		if(_blockType != GMPatternData.BLOCK_TYPE.BLOCK)
		{
			_spriteRenderer.sprite = null;
		}

		switch(_blockType)
		{
		case GMPatternData.BLOCK_TYPE.BLOCK:
			// This local HP is in scope for the whole switch, so the MINERAL, GEMSTONE and
			// TREASURE_CHEST cases assign it too. The property is reached through this.HP.
			float HP = GMMapMaker.CurrentBlockData.HP;
			MaxHP = HP;
			this.HP = HP;
			
			BLOCK_IMAGE_TYPE = MyUtil.GMConst.GMConstData.RandomBlockImageType;
			attribute =GMMapMaker.CurrentBlockData.attribute[0];
			RefreshHP();
			break;
		case GMPatternData.BLOCK_TYPE.MINERAL:
			HP = GMMapMaker.CurrentBlockData.HP;
			MaxHP = HP;
			this.HP = HP;
			_objectSpriteRenderer = MyUtil.UnityResources.Instantiate<SpriteRenderer>(GMMapMaker.Instance._mineralPrefab, _thisTRS, Vector3.down * 5.8f);
			// The grade is picked before SetGradeObjectMineral, which reads it to choose the
			// sprite.
			GRADE = GMMapMaker.CurrentBlockData.GetRandomMineralGrade;
			SetGradeObjectMineral(GRADE);
			break;
		case GMPatternData.BLOCK_TYPE.GEMSTONE:
			HP = GMMapMaker.CurrentBlockData.HP;
			MaxHP = HP;
			this.HP = HP;
			_objectSpriteRenderer = MyUtil.UnityResources.Instantiate<SpriteRenderer>(GMMapMaker.Instance._gemStonePrefab, _thisTRS, Vector3.down * 5.8f);
			GRADE = GMMapMaker.CurrentBlockData.GetRandomGemGrade;
			SetGradeObjectGemStone(GRADE);
			break;
		case GMPatternData.BLOCK_TYPE.TREASURE_CHEST:
			HP = 1;
			MaxHP = HP;
			this.HP = HP;
			// A chest gets a fixed 1 HP, so any hit of at least 1 damage completes it. The spawned
			// chest object is not kept in a field.
			MyUtil.UnityResources.Instantiate<GMMonster>(GMMapMaker.Instance._chestPrefab, _thisTRS, Vector3.down * 5.9f);
			GRADE = GMMapMaker.CurrentBlockData.GetRandomChestGrade;
			break;
		case GMPatternData.BLOCK_TYPE.MONSTER:
			// Monster tiles get no HP and are resolved in Mining. SetMonsterID must run afterwards
			// to choose the monster.
			_monster = MyUtil.UnityResources.Instantiate<GMMonster>(GMMapMaker.Instance._monsterPrefab, _thisTRS, Vector3.down * 5.9f);
			break;
			
		case GMPatternData.BLOCK_TYPE.MONSTER_HIGH:
			_monster = MyUtil.UnityResources.Instantiate<GMMonster>(GMMapMaker.Instance._highMonsterPrefab, _thisTRS, Vector3.down * 5.9f);
			break;
		}
	}
	
	public void SetGradeObjectMineral(int grade)
	{
		// On tiles that never spawned the object sprite, this does nothing and GRADE stays
		// unchanged.
		if(_objectSpriteRenderer != null)
		{
			GRADE = grade;
			// Sprite keys are built from GRADE + 1, so grade 0 uses the first image. A key missing
			// from the dictionary makes the indexer throw KeyNotFoundException.
			string spriteKeyName = MyUtil.GMConst.GMConstData.GetMineral(GRADE + 1);
			_objectSpriteRenderer.sprite = GMDBData.instance._spriteLoader.GetListToDictionaryData()[spriteKeyName];
		}
	}
	
	public void SetGradeObjectGemStone(int grade)
	{
		if(_objectSpriteRenderer != null)
		{
			GRADE = grade;
			string spriteKeyName = MyUtil.GMConst.GMConstData.GetGemStone(GRADE + 1);
			_objectSpriteRenderer.sprite = GMDBData.instance._spriteLoader.GetListToDictionaryData()[spriteKeyName];
		}
	}
	
	public void SetMonsterID(int ID)
	{
		if(_monster != null)
		{
			_monster.Init(ID);
		}
	}
	
	public void Mining(GMData.Character character, float dmg, bool useStamina = true)
	{
		
		// Hits are ignored outside the work scene, while an action is running and while the
		// tutorial is open.
		if(GMSceneManager.SceneMgr.isWorkScene == false ||GMSceneManager.SceneMgr.isAction || GMData.Player.isTutorialOpen)
			return;
		
		// Monster tiles ignore damage: party work stops, each linked dwarf starts a battle, and
		// the tile is removed.
		if(_blockType == GMPatternData.BLOCK_TYPE.MONSTER || _blockType == GMPatternData.BLOCK_TYPE.MONSTER_HIGH)
		{
			GMData.Player.party.SetWork(false);
		
			GMData.BlockData currBlockData = GMMapMaker.CurrentBlockData;
			
			for(int i = 0; i < linkDwarfList.Count; ++i)
			{
			
				if(linkDwarfList[i] != null)
				{
					// Random.Range with ints excludes its upper bound, so the + 1 makes
					// stageData.Max reachable. _monster must already be set by Init.
					linkDwarfList[i].Battle(_monster.ID, Random.Range(currBlockData.stageData.Min, currBlockData.stageData.Max + 1));
				}
			}
			// The list is cleared before BlockDelete so no dwarf stays linked to a removed tile.
			linkDwarfList.Clear();
			GMMapMaker.BlockDelete(this);
		}
		else
		{
			// With no character, or with useStamina false, stamina is untouched and dmg lands
			// unscaled.
			if(character != null && useStamina)
			{
				
				// A positive compare result costs 1 stamina, a negative one costs 3, and a tie
				// costs 1.5.
				int attributeIndex = MyUtil.GMConst.GMConstData.AttributeStrongCompare(character.attribute, attribute);
				
				float staminaCnt = 0.0f;
				if(attributeIndex > 0)
				{
					staminaCnt = 1.0f;
				}
				else if(attributeIndex < 0)
				{
					staminaCnt = 3.0f;
				}
				else
				{
					staminaCnt = 1.5f;
				}
				
				character.UseStamina(staminaCnt);
				
				float attributeValue = character.maxStats.GetAttributeValue_ATT(attribute);
				
				// Example: dmg 10 with an attribute value of 0.2 becomes 10 * 0.8 = 8.
				dmg = dmg * (1.0f - attributeValue);
			}
			
			
			HP -= dmg;
			
		
			
			RefreshHP(false, character);
			
			// HP may go below zero; reaching zero or less completes the tile.
			if(HP <= 0)
			{
				CompleteMine(character);
			}
		}
	}

	public void RefreshHP(bool isLoad = false, GMData.Character character = null)
	{

		// Only BLOCK tiles refresh here, including the positions of their linked dwarfs; other
		// types return without changes.
		if(_blockType == GMPatternData.BLOCK_TYPE.BLOCK)
		{

			string spriteKeyName = MyUtil.GMConst.GMConstData.GetBlockImage(GMData.Player.Playdata.MAP, MaxHP, HP, BLOCK_IMAGE_TYPE);

		
			Dictionary<string, Sprite> datas = GMDBData.instance._spriteLoader.GetListToDictionaryData();

		
			if(datas != null)
			{
				Sprite sprite = null;
				if(datas.TryGetValue(spriteKeyName, out sprite))
				{
					// Coins drop each time damage moves the block to a new sprite, except at full
					// HP and during a load. Because of the integer casts, HP 99.6 of 100 already
					// counts as damaged, since 99 differs from 100.
					if(_spriteRenderer.sprite != sprite && (int)MaxHP != (int)HP && isLoad == false)
					{
						TakeCoin(character);
					}
					
					_spriteRenderer.sprite = sprite;
				}
			}
			
			// Dwarfs are repositioned because their standing height depends on the current HP.
			for(int i = 0; i < linkDwarfList.Count; ++i)
			{
				if(linkDwarfList[i] != null)
				{
						SetDwarfPos(linkDwarfList[i]);
				}
			}
		}
	}
	
	public int LinkDwarfCount
	{
		get{
			return linkDwarfList.Count;
		}
	}
	
	void TakeCoin(int cnt)
	{
		GMCoinManager.MakeItem(_thisTRS.position, cnt);
		GMData.Player.COIN.Take(cnt);
	}
	
	void TakeCoin(GMData.Character character)
	{
		// The + 1 makes maxCoin reachable, since Random.Range with ints excludes the upper bound.
		int minCoin = GMMapMaker.CurrentBlockData.minCoin;
		int maxCoin = GMMapMaker.CurrentBlockData.maxCoin + 1;
		int cnt = Random.Range(minCoin, maxCoin);
		if(character != null)
		{
			// The bonus rounds up. Example: 4 base coins with CoinDrop plus Coin_take_rate of 0.3
			// adds Ceil(1.2) = 2, for 6 coins in total.
			cnt += (int)Mathf.Ceil(cnt * (character.maxStats.CoinDrop + GMData.Player.Playdata.PassiveSkill.Coin_take_rate));
		}
		GMCoinManager.MakeItem(_thisTRS.position, cnt);
		GMData.Player.COIN.Take(cnt);
	}
	
	void TakeDragon(int cnt)
	{
		GMData.Player.DRAGON.Take(cnt);
	}

	public void SetLink(GMDwarf Dwarf)
	{
		// Nothing checks for an already linked dwarf. Linking one twice leaves two entries, and
		// SetUnLink removes only one.
		SetDwarfPos(Dwarf);
		linkDwarfList.Add(Dwarf);
	}
	
	public void SetUnLink(GMDwarf Dwarf)
	{
		if(linkDwarfList.Contains(Dwarf))
		{
			linkDwarfList.Remove(Dwarf);
		}
	}
	
	void SetDwarfPos(GMDwarf Dwarf)
	{
		// Plain blocks take the dwarf height from MaxHP and HP; mineral, gemstone and chest tiles
		// use a fixed -4.
		float height = MyUtil.GMConst.GMConstData.GetDwardHeightOfBlockImageType(MaxHP, HP);
		if(_blockType == GMPatternData.BLOCK_TYPE.GEMSTONE
		   ||_blockType == GMPatternData.BLOCK_TYPE.MINERAL
		   ||_blockType == GMPatternData.BLOCK_TYPE.TREASURE_CHEST)
		{
			height = -4.0f;
		}
		
		
		Dwarf.SetBlock(_thisTRS, height);
	}
	
	
	void CompleteMine(GMData.Character lastMiner)
	{
		
		GMData.BlockData currBlockData = GMMapMaker.CurrentBlockData;
		switch(_blockType)
		{
		case GMPatternData.BLOCK_TYPE.BLOCK:
			int matNum = 0;
			if(lastMiner != null)
			{
				// Luck adds 0.05 per point, capped at 10. Example: Luck 100 gives 5, and Luck 300
				// would give 15 but is cut to 10.
				float per = Mathf.Min(10.0f, lastMiner.maxStats.Luck * 0.05f);
				matNum= currBlockData.GetMeterialPlusPercent(per);
			}
			else
			{
				matNum = currBlockData.GetMeterial;
			}
			// When the roll yields no material, nothing is spawned or recorded, but coins and exp
			// are still granted.
			if(matNum > 0)
			{
				GMMaterial mat = GMSpawn.GetSpawn<GMMaterial>("Material");
				mat.Init(_thisTRS, matNum);
				
				GMData.Player.Inven.AddMaterial(matNum);
				GMData.Player.dailyQuestInfo.QuestPlay(GMData.DailyQuestData.TYPE.GET_ITEM,matNum);
			}
			
			TakeCoin(lastMiner);
			GMData.Player.Playdata.AddExp(currBlockData.Exp);
			break;
		case GMPatternData.BLOCK_TYPE.MINERAL:
			// Mineral grades index massData directly while gemstones use GRADE + 5, so gem entries
			// must sit five rows after the matching mineral ones.
			Popup.GMMiniGamePopupBase.popupData.SetItem(GRADE,
			                                            GMDBData.instance._materialMassLoader.massData[GRADE].itemData);
			
			Popup.Manager.Open<Popup.MinigamePopupData>(Popup.POPUP_TYPE.MINI_GAME, Popup.GMMiniGamePopupBase.popupData);
			break;
		case GMPatternData.BLOCK_TYPE.GEMSTONE:
			Popup.GMMiniGamePopupBase.popupData.SetItem(GRADE,
			                                            GMDBData.instance._materialMassLoader.massData[GRADE + 5].itemData);
			Popup.Manager.Open<Popup.MinigamePopupData>(Popup.POPUP_TYPE.GEM_MINIGAME, Popup.GMMiniGamePopupBase.popupData);
			break;
		case GMPatternData.BLOCK_TYPE.TREASURE_CHEST:
			// Without current block data, the chest opens no popup but the tile is still removed.
			if(currBlockData != null)
			{
				Popup.Manager.Open<GMData.ChestReatData[]>(Popup.POPUP_TYPE.ChestPopup, currBlockData.chestRate);
			}
			
			break;
		}
	
		// Linked dwarfs are told to wait, and the list is emptied before the tile goes to
		// BlockDelete.
		for(int i = 0; i < linkDwarfList.Count; ++i)
		{
		
			if(linkDwarfList[i] != null)
			{
				linkDwarfList[i].WaitTime();
			
			}
		}
		linkDwarfList.Clear();
		GMMapMaker.BlockDelete(this);
	
	}
	
	/// <summary>
	/// Rolls each entry on its own. Rate is a percent against Random.Range(0,100), so Rate 30
	/// passes on rolls 0 to 29. Quantities run from quanMin to quanMax - 1, because the int upper
	/// bound is excluded.
	/// </summary>
	void NotBlockComplte(List<GMData.MaterialMassItemData> massData)
	{
	
		for(int i = 0; i < massData.Count; ++i)
		{
		
			if(UnityEngine.Random.Range(0,100) < massData[i].Rate)
			{
			
				// Item 26001 pays through TakeCoin and 26002 through TakeDragon. Any other
				// positive ID spawns a material drop, staggered by 0.2 per entry index.
				if(massData[i].item == 26001)
				{
				
					TakeCoin(UnityEngine.Random.Range(massData[i].quanMin, massData[i].quanMax));
				}
				else if(massData[i].item == 26002)
				{
					TakeDragon(UnityEngine.Random.Range(massData[i].quanMin, massData[i].quanMax));
				}
				else if (massData[i].item > 0)
				{
				
					GMMaterial mat = GMSpawn.GetSpawn<GMMaterial>("Material");
					mat.Init(_thisTRS, massData[i].item, i * 0.2f);
					
					GMData.Player.Inven.AddMaterial(massData[i].item, UnityEngine.Random.Range(massData[i].quanMin, massData[i].quanMax));
				}
			}
		}
		
		// Exp is granted whether or not any roll succeeded.
		GMData.Player.Playdata.AddExp(GMMapMaker.CurrentBlockData.Exp);
	}
}
