namespace GMData
{
    /// <summary>
    /// NONE is zero, the default for an unset or unmatched job; saved as an int, so new jobs go
    /// at the end.
    /// </summary>
    public enum JOB
    {
        NONE,
        WORKER,
        WARRIOR,
        CHEF,
        THIEF,
        ALL,
    }

    /// <summary>
    /// NORMAL is first, the grade an unknown table string leaves.
    /// </summary>
    public enum GRADE
    {
        NORMAL,
        SPECIAL,
        LEGEND,
    }

    public enum Attribute
    {
        NONE,
        FIRE,
        WATER,
        TREE,
        WIND,
    }

    public enum ITEM_PART
    {
        NONE,
        Weapon,
        Helm,
        Armor,
        Boots,
        Accessory,
        ORE,
        INGOT,
        ALLOY,
        S_MATERIAL,
        GEM,
    }

    public enum DIVISION_TYPE
    {
        Low,
        Middle,
        Greater,
        Express,
    }

    public enum LANGUAGE_TYPE
    {
        NONE,
        KOR,
        ENG,
    }

    /// <summary>
    /// Values are cast straight to GMBattleCharacter.BATTLE_STATE and sent to the animator's
    /// State parameter, so the battle members keep BATTLE_STATE's order; MINE is for the map only.
    /// </summary>
    public enum AnimationType
    {
        IDLE,
        DASH,
        SKILL,
        DAMAGE,
        DIE,
        TAG_IN,
        RETURN,
        MINE,
    }

    public static class MASS_TYPE
    {
        /// <summary>
        /// Mass ID of the first chest bundle; chest grade N uses MASS_1 + N.
        /// </summary>
        public const int MASS_1 = 11;
    }

    [System.Serializable]
    public class ItemStateData
    {
        public StateType Type;
        public float Value;
        public string unit = string.Empty;
    }

    [System.Serializable]
    public class DwarfEvolveData
    {
        public int GemID;
        public int Count;
    }

    public class CharacterSkillData
    {
        /// <summary>
        /// Index into Character.characterSkill: 0 mine skill, 1 battle skill, 2 tag skill.
        /// </summary>
        public enum TYPE
        {
            PATTERN = 0,
            EXCHANGE = 2,
        }
    }
}

namespace GMAchivementLoader
{
    /// <summary>
    /// Names are the keys of the achievement save and the table's type column.
    /// </summary>
    public enum AchivementType
    {
        GOD_LV,
        ADD_PARTY,
        N_RECIPE,
        S_RECIPE,
        L_RECIPE,
        DRAGON_USE,
        SLIME_ALL_KILLER,
        ANT_ALL_KILLER,
        GOBLIN_ALL_KILLER,
        MOLE_ALL_KILLER,
        TROLL_ALL_KILLER,
        WORKER_LV,
        WARRIOR_LV,
        CHEF_LV,
        THIEF_LV,
        TIER_10,
        TIER_20,
        CRAFT,
        GOLD_GET,
        OPEN_CHEST,
        LUCK_STAGE,
        SLIME_KILL,
        ANT_KILL,
        GOBLIN_KILL,
        MOLE_KILL,
        TROLL_KILL,
        JORMUNGANDR_KILL,
    }
}

/// <summary>
/// Tutorial progress steps written by the tutorial table's SAVE rows; closing the tutorial at one
/// of these steps saves the game.
/// </summary>
public enum TUTORIAL_SAVE_TYPE
{
    BATTLE_COMPLETE = 7,
    THIEF_ADD = 8,
    MYINFO = 9,
    RECIPE_END = 11,
    SHOP_COMPLETE = 12,
    TUTORIAL_END = 14,
}

/// <summary>
/// Ad kinds paced by AdsIntervalManager: full-screen ads on resume and on the battle result, and
/// rewarded videos for the gift and the key.
/// </summary>
public enum eIntervalType
{
    Full_Resume,
    Full_Resurt,
    R_Video_Gift,
    R_Video_Key,
}
