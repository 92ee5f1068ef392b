/*
 * Declares shared game constants as enums: character stats, player skills, shop entries and shop
 * groups, skill kinds, recipe item kinds and item categories. It also declares a serializable
 * struct holding one record's ID, a monster ID and a count. Each enum member without an explicit
 * value gets the next integer in declaration order. Inserting or reordering members therefore
 * shifts the numbers that any stored or compared value relies on.
 */
using UnityEngine;

namespace GMData
{
    //========================================================================
    // Const
    //========================================================================
    public enum StateType
    {
        /// <summary>
        /// Numbered from 0 for POWER to 13 for MINERAL.
        /// </summary>
        POWER,
        STAMINA,
        MINE_SPEED,
        TIRED_TIME,
        LUCK,
        ATTACK,
        HP,
        DEF,
        CRI,
        DODGE,
        COIN,
        RAW_DROP,
        GEM_DROP,
        MINERAL,
    }

    public enum PLAYER_SKILL
    {
        /// <summary>
        /// NONE is 0, so an unassigned PLAYER_SKILL field reads as NONE.
        /// </summary>
        NONE,
        AUTO_CLICK,
        GAME_SPEED_UP,
        GOD_FINGER,
        GOD_BLESS_COIN,
        GOD_STAMINA,
        GOD_BLESS_MINERAL,
        GOD_BLESS_GEM,
        GOD_BLESS_MATERIAL,
        WORKER_POWER,
        WORKER_STAMINA,
        WORKER_ATTACK,
        WORKER_HEALTH,
        WARRIOR_POWER,
        WARRIOR_STAMINA,
        WARRIOR_ATTACK,
        WARRIOR_HEALTH,
        CHEF_POWER,
        CHEF_STAMINA,
        CHEF_ATTACK,
        CHEF_HEALTH,
        THIEF_POWER,
        THIEF_STAMINA,
        THIEF_ATTACK,
        THIEF_HEALTH,
        POWER,
        STAMINA,
        ATTACK,
        HEALTH,
        MINNING,        // 채광 진행 정도
        EXHAUSTED,      // 소진 시간 (초)
        RESURRECTION_PSTN,  // 부활 위치
        BATTLE_GOD_ATTACK,
    }

    public enum SHOP_TYPE
    {
        /// <summary>
        /// NONE is 0 and is the default value; the real entries run from 1 to 36.
        /// </summary>
        NONE,
        FREE_N_BOX,
        FREE_R_SKILL,
        TODAY,
        DRAGON_1,
        DRAGON_2,
        DRAGON_3,
        DRAGON_4,
        DRAGON_5,
        DRAGON_6,
        KEY,
        KEY_GROUP,
        KEY_BOX,
        COIN_1,
        COIN_2,
        COIN_3,
        PACKAGE_1,
        PACKAGE_2,
        PACKAGE_3,
        PREMIUM_1,
        PREMIUM_2,
        PREMIUM_3,
        RECIPE_NORMAL,
        RECIPE_SPECIAL,
        RECIPE_LEGEND,
        SKILL_BOOK_NORMAL,
        SKILL_BOOK_HIGH,
        SKILL_BOOK_WORKER,
        SKILL_BOOK_WARRIOR,
        SKILL_BOOK_CHEF,
        SKILL_BOOK_THIEF,
        INGOT_BOX_NORMAL,
        INGOT_BOX_HIGH,
        INGOT_BOX_BEST,
        GEM_BOX_NORMAL,
        GEM_BOX_HIGH,
        GEM_BOX_BEST,

        /// <summary>
        /// MAX comes out as 37, the count of members above it including NONE, so it must stay last
        /// for it to mark the end.
        /// </summary>
        MAX
    }

    public enum SHOP_DIVISION
    {
        /// <summary>
        /// SALE is 0, so a default SHOP_DIVISION is SALE.
        /// </summary>
        SALE,
        CASH,
        KEY,
        EXCHANGE,
        PACKAGE,
        RECIPE,
        SKILL_BOOK,
        MATERAIL
    }

    public enum SKILL_TYPE
    {
        /// <summary>
        /// Active_M is 0 and is therefore the default SKILL_TYPE.
        /// </summary>
        Active_M,
        Active_B,
        Tag,
        Passive
    }

    public enum RecipeItemType
    {
        /// <summary>
        /// With NONE at -1, INGOT starts at 0 and MAX becomes 9, the count of real kinds; a
        /// default-initialised field is INGOT, not NONE.
        /// </summary>
        NONE = -1,
        INGOT,
        GEM,
        WEAPON,
        HELM,
        ARMOR,
        BOOTS,
        ACCESORY,
        CARD,
        JORMUNGAND,
        MAX,
    }

    public enum TYPE
    {
        /// <summary>
        /// Equip is 0 and the default.
        /// </summary>
        Equip,
        Material,
        Card,
    }

    //========================================================================
    //    struct
    //========================================================================
    [System.Serializable]
    public struct tagDailyData
    {
        /// <summary>
        /// Unity's serializer includes these three public ints, and each defaults to zero.
        /// </summary>
        public int ID; // 나의 고유 ID
        public int monsterID; // 몬스터 ID
        public int Cnt; // 잡은 몬스터 수
    }

}
