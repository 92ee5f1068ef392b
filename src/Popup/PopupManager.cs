/*
 * Declares popup identifiers, the modes of a skill-card popup and a small struct holding an item
 * ID with min and max values.
 */
using UnityEngine;

namespace Popup
{
    public enum POPUP_TYPE
    {
        /// <summary>
        /// NONE is explicitly 0, so it is the default and the rest count up from 1.
        /// </summary>
        NONE = 0,
        YesOrNo,
        TextOk,
        GameChit,
        GameEnd,
        MakeSuccess,
        MakeLoading,
        Party_Info,
        YesOrNoText,
        YesOrNoSkillCard,
        YesOrNoShopItem,
        YesOrNoShopCardPac,
        ChestPopup,
        CHESTListPopup,
        CardPacOpen,
        RecipeTake,
        Notice,
        BOSS,
        ItemTake,
        ANIMATION_POPUP,
        MINI_GAME,
        INVEN_ITEM_INFO,
        INVEN_MATERIAL_INFO,
        RECIPE_BASE,
        RECIPE_ITEM,
        RECIPE_MATERIAL,
        COUNT_POPUP,
        BOSS_END_LOCK,
        GEM_MINIGAME,
        /// <summary>
        /// ITEM_TAKE is 29 and ItemTake is 18, so they are separate values despite their similar
        /// names.
        /// </summary>
        ITEM_TAKE,
        FIND_CHARACTER,
        JORMUNGAND_GRADE,
        INVENTORY_BUY,
        LOCK,
        OPTION,
        COUPON,
        TEXT_OK_CALLBACK,
        CARD_LOADING,
        ITEM_TAKE_MESSAGE,
        LEGEND_POPUP_1,
        LEGEND_POPUP_2,
        LEGEND_POPUP_3,
        LEGEND_POPUP_4,
        QUEST,
        TRADE,
        ANDVARY,
        /// <summary>
        /// MAX comes out as 46, the number of members above it, and must stay last.
        /// </summary>
        MAX
    }

    public enum SkillCardType//레벨업팝업 or 카드훔치기 팝업 구분값
    {
        /// <summary>
        /// None is 0 and the default, so a mode must be set explicitly.
        /// </summary>
        None = 0,
        InvenNormal,
        InvenUpload,
        ShopOpen,
        InvenOK,
    }

    /// <summary>
    /// This is a plain value struct, so a default instance has itemID, min and max all zero.
    /// </summary>
    public struct MinigameReturnData
    {
        public int itemID;
        public int min;
        public int max;
    }


}
