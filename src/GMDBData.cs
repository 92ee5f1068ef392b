/*
 * Builds the game's table store once, on first access: the getter creates the object and calls
 * Load, which fills the loader fields in a fixed order. Each loader is a new ScriptableObject fed
 * a TextAsset from Resources. Some are also fed by short-lived helper loaders or by assets named
 * in table rows. maxLv is derived from the upgrade table, and Player.Init runs at the end.
 */
using UnityEngine;
using System.Collections.Generic;
using GMData;

/// <summary>
/// Holds every game table. The first read of instance loads each loader from its table under
/// Resources/Table (named after the loader class), runs its Init, then builds the dwarf roster.
/// </summary>
public class GMDBData
{
	static GMDBData _instance = null;
	public static GMDBData instance
	{
		get
		{
			// If Load throws, _instance is already set, so later reads return the partly filled
			// object and loading is not tried again.
			if (_instance == null)
			{
				// Set before loading: Player.Init and some loaders read instance themselves.
				_instance = new GMDBData();
				_instance.Load();
			}
			return _instance;
		}
	}

	public GMItemLoader _itemLoader;
	public GMRecipeLoader _recipeLoader;
	public GMSetItemLoader _setItemLoader;
	public GMMaterialMassLoader _materialMassLoader;
	public GMDwarfSkillCardLoader _skillCardLoader;
	public GMQuestDLoader _homeDailyLoader;
	public GMQuestSLoader _homeSmithyLoader;
	public GMDwarfStatsLoader _dwarfStatsLoader;
	public GMDwarfSkillLoader _dwarfSkillLoader;
	public GMDwarfUpgradeLoader _dwarfUpgradeLoader;
	public GMDwarfEvolveLoader _dwarfEvolveLoader;
	public GMDwarfTalkLoader _dwarfTalkLoader;
	public GMPlayerSkillLoader _playerSkillLoader;
	public GMPlayerExpLoader _expLoader;
	public GMTutorialLoader _tutorialLoader;
	public GMDragonDungeonLoader _dailyLoader;
	public GMSculptLoader _sculptLoader;
	public GMSoundLoader _soundLoader;
	public GMSpriteLoader _spriteLoader;
	public GMMonsterLoader _monsterLoader;
	public GMPatternLoader _patternLoader;
	public GMBlockLoader _blockLoader;
	public GMAchivementDBLoader _achivementLoader;
	public GMAdsRewardLoader _adsRewardLoader;
	public GMLevelUpDataLoader _levelUpdataLoader;

	/// <summary>
	/// Per tier, the levels of all earlier tiers added up; a dwarf's stats grow by level + maxLv[tier].
	/// </summary>
	public int[] maxLv;

	static TextAsset Table(string name)
	{
		// Resources.Load gives null when no TextAsset sits at that path; the pattern loop in Load
		// stops on that null.
		return Resources.Load<TextAsset>("Table/" + name);
	}

	static T New<T>() where T : ScriptableObject
	{
		return ScriptableObject.CreateInstance<T>();
	}

	/// <summary>
	/// Placeholder animators keyed by the ID column of a table, at the dwarf loader's path.
	/// </summary>
	static Dictionary<int, RuntimeAnimatorController> Animators(List<Dictionary<string, object>> rows, string idColumn, string suffix)
	{
		Dictionary<int, RuntimeAnimatorController> dic = new Dictionary<int, RuntimeAnimatorController>();
		foreach (Dictionary<string, object> d in rows)
		{
			// Rows with an empty ID cell are skipped, a repeated ID keeps the last row's entry,
			// and int.Parse throws on a non-numeric ID. Example: ID 12 with suffix B loads
			// Aniamtion CTRL/12B, and a missing asset stores null under key 12.
			string id = d[idColumn].ToString();
			if (!string.IsNullOrEmpty(id))
				dic[int.Parse(id)] = Resources.Load<RuntimeAnimatorController>("Aniamtion CTRL/" + id + suffix);
		}
		return dic;
	}

	void Load()
	{
		_itemLoader = New<GMItemLoader>();
		// The item-state loader is built only to hand its dicData to the item loader and is not
		// kept.
		_itemLoader.LoadData(Table("GMItemLoader"), new GMItemStateLoader(Table("GMItemStateLoader")).dicData);
		_itemLoader.Init();
		_recipeLoader = New<GMRecipeLoader>();
		_recipeLoader.LoadData(Table("GMRecipeLoader"));
		_setItemLoader = New<GMSetItemLoader>();
		_setItemLoader.LoadData(Table("GMSetItemLoader"));
		_materialMassLoader = New<GMMaterialMassLoader>();
		_materialMassLoader.LoadData(Table("GMMaterialMassLoader"));
		_skillCardLoader = New<GMDwarfSkillCardLoader>();
		_skillCardLoader.LoadData(Table("GMDwarfSkillCardLoader"));
		_skillCardLoader.Init();
		_homeDailyLoader = New<GMQuestDLoader>();
		_homeDailyLoader.LoadData(Table("GMQuestDLoader"));
		_homeSmithyLoader = New<GMQuestSLoader>();
		_homeSmithyLoader.LoadData(Table("GMQuestSLoader"));

		TextAsset dwarfTable = Table("GMDwarfStatsLoader");
		// The dwarf table is parsed here for its ID column and parsed again inside LoadData; both
		// animator maps use the same IDs, one with no suffix and one with B.
		List<Dictionary<string, object>> dwarfRows = ZKCSV.Read(dwarfTable);
		_dwarfStatsLoader = New<GMDwarfStatsLoader>();
		_dwarfStatsLoader.LoadData(dwarfTable, Animators(dwarfRows, "ID", string.Empty), Animators(dwarfRows, "ID", "B"));
		_dwarfSkillLoader = New<GMDwarfSkillLoader>();
		_dwarfSkillLoader.LoadData(Table("GMDwarfSkillLoader"));
		_dwarfSkillLoader.Init();
		_dwarfUpgradeLoader = New<GMDwarfUpgradeLoader>();
		_dwarfUpgradeLoader.LoadData(Table("GMDwarfUpgradeLoader"));
		// Must follow the upgrade loader's LoadData. There is one slot per tier, slot 0 stays 0,
		// and each slot adds the previous tier's MaxLevel. With MaxLevel 10 and 20 for tiers 0 and
		// 1, the array starts 0, 10, 30, and the last tier's MaxLevel is never added.
		maxLv = new int[_dwarfUpgradeLoader.UpgradeCoin.Length];
		for (int i = 1; i < maxLv.Length; i++)
			maxLv[i] = maxLv[i - 1] + _dwarfUpgradeLoader.MaxLevel(i - 1);
		_dwarfEvolveLoader = New<GMDwarfEvolveLoader>();
		_dwarfEvolveLoader.LoadData(Table("GMDwarfEvolveLoader"));
		_dwarfTalkLoader = New<GMDwarfTalkLoader>();
		_dwarfTalkLoader.LoadData(Table("GMDwarfTalkLoader"));
		_dwarfTalkLoader.Init();
		_playerSkillLoader = New<GMPlayerSkillLoader>();
		_playerSkillLoader.LoadData(Table("GMPlayerSkillLoader_CashSkill"), Table("GMPlayerSkillLoader_coinSkill"), Table("GMPlayerSkillLoader_coinSkillCoin"));
		_expLoader = New<GMPlayerExpLoader>();
		_expLoader.LoadData(Table("GMPlayerExpLoader"));
		_tutorialLoader = New<GMTutorialLoader>();
		_tutorialLoader.LoadData(Table("GMTutorialLoader"));
		_dailyLoader = New<GMDragonDungeonLoader>();
		_dailyLoader.LoadData(Table("GMDragonDungeonLoader"));
		_sculptLoader = New<GMSculptLoader>();
		_sculptLoader.LoadData(Table("GMSculptLoader"), new GMSculptHPLoader().GetHPList(Table("GMSculptHPLoader")));

		_soundLoader = New<GMSoundLoader>();
		List<AudioClip> clips = new List<AudioClip>();
		// Clips go in table row order; a name with no clip under Sound adds null, so the array
		// still has one entry per row.
		foreach (Dictionary<string, object> d in ZKCSV.Read(Table("GMSoundLoader")))
			clips.Add(Resources.Load<AudioClip>("Sound/" + d["name"]));
		_soundLoader.LoadData(clips.ToArray());
		_soundLoader.Init();
		_spriteLoader = New<GMSpriteLoader>();
		foreach (Dictionary<string, object> d in ZKCSV.Read(Table("GMSpriteLoader")))
			_spriteLoader.AddSprite(Resources.Load<Sprite>("Sprite/" + d["name"]));

		TextAsset monsterTable = Table("GMMonsterLoader");
		_monsterLoader = New<GMMonsterLoader>();
		// The monster table's key column is Id, not ID as in the dwarf table; ZKCSV keys keep the
		// header's exact case.
		_monsterLoader.LoadData(monsterTable, Animators(ZKCSV.Read(monsterTable), "Id", string.Empty));
		_monsterLoader.Init();
		List<TextAsset> patterns = new List<TextAsset>();
		// Loads GMPatternLoader_0, _1 and so on until the first missing number; with _0, _1 and _3
		// present, only two tables load.
		for (TextAsset t = Table("GMPatternLoader_0"); t != null; t = Table("GMPatternLoader_" + patterns.Count))
			patterns.Add(t);
		_patternLoader = New<GMPatternLoader>();
		_patternLoader.LoadData(patterns.ToArray());
		_blockLoader = New<GMBlockLoader>();
		// The stage, stage2, mass-rate and material-group loaders are built only as inputs to the
		// block loader and are not kept.
		_blockLoader.LoadData(Table("GMBlockLoader"), new GMStageLoader(ZKCSV.Read(Table("GMStageLoader"))), new GMStage2Loader(ZKCSV.Read(Table("GMStage2Loader"))),
			new GMMassRateLoader(Table("GMMassRateLoader")), new GMMeterial_grpLoader(Table("GMMeterial_grpLoader")));

		_achivementLoader = New<GMAchivementDBLoader>();
		_achivementLoader.LoadData(Table("GMAchivementDBLoader"));
		_adsRewardLoader = New<GMAdsRewardLoader>();
		_adsRewardLoader.LoadData(Table("GMAdsRewardLoader"));
		_levelUpdataLoader = New<GMLevelUpDataLoader>();
		_levelUpdataLoader.LoadData(Table("GMLevelUpDataLoader"));

		Player.Init(_dwarfStatsLoader);
	}
}
