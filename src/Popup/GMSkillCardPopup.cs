/*
 * Shows a dwarf skill card with its tier background, attribute, name, up to four skill icons and
 * optional card option text, then arranges the OK and NO buttons by SkillCardType. SetData takes a
 * YesOrNoSkillCardData, builds the view through SetSkillCard and passes the dwarf id and tier to
 * the Animator. OnEnable repeats that, so the animation matches when the popup is shown again.
 * Button callbacks come from GMYesNoPopup.
 */
using MyUtil.GMConst;
using UnityEngine;
using GMData;

namespace Popup
{
    public class YesOrNoSkillCardData : YesOrNoData
    {
        public int char_id;
        public int skillCnt;
        public int cardTier;
        public SkillCardType type;
        /// <summary>
        /// Four entries; empty or null ones show the blank skill sprite.
        /// </summary>
        public string[] skillList = new string[4];
        /// <summary>
        /// Read by SetSkillCard for the option text and card name, only when those widgets are
        /// assigned.
        /// </summary>
        public GMDwarfSkillCardData cardData = null;
    }

    public class GMSkillCardPopup : GMYesNoPopup
    {
        public UISprite attribute;
        public LocalChange charName;
        public UISprite[] skillCnt;
        public UISprite[] skillList;
        public UISprite okButton;
        public LocalChange okLabel;
        public UISprite noButton;
        public GameObject effect;
        public Animator dwarf;
        public UISprite tierBg;  //Grade BG
        public YesOrNoSkillCardData data;
        /// <summary>
        /// Stored so OnEnable can reapply them; SetSkillCard sets animId to the char id and
        /// animTier to 1.
        /// </summary>
        public int animId;
        public int animTier;

        //NewSkillCardPopup에서 사용 (카드 옵션 표시용)
        public LocalChange cardNameLocal;
        public LocalChange optionLocal;
        public UILabel optionValueLabel;

        public override void SetData<T>(T t)
        {
            base.SetData<T>(t);

            data = t as YesOrNoSkillCardData;
            SetSkillCard();
            dwarf.SetInteger("ID", animId);
            dwarf.SetInteger("Tier", animTier);
        }

        void OnEnable()
        {
            dwarf.SetInteger("ID", animId);
            dwarf.SetInteger("Tier", animTier);
        }

        public void SetSkillCard()
        {
            DwarfStats dwarfData = GMDBData.instance._dwarfStatsLoader.FindDwarf(data.char_id);
            this.animId = data.char_id;
            this.animTier = 1;
            // Card tiers start at 1 and the sprite lookup index at 0: cardTier 3 asks for index 2.
            tierBg.spriteName = GMConstData.GetTierBGSpriteName_C(data.cardTier - 1);
            attribute.spriteName = GMConstData.AttributeIconName(dwarfData.attribute);
            charName.SetID(dwarfData.Name, LocalChange.LocalTarget.UI);

            // Loops over data.skillList, so the skillList sprite array needs at least that many
            // entries.
            for (int i = 0; i < data.skillList.Length; i++)
            {
                if (!string.IsNullOrEmpty(data.skillList[i]))
                {
                    skillList[i].spriteName = data.skillList[i];
                }
                else
                {
                    skillList[i].spriteName = "Char_skill_0";
                }
            }

            // Default layout puts OK at x=100 and NO at x=-100; InvenOK later centers OK at 0.
            okButton.cachedTransform.localPosition = new Vector3(100, okButton.cachedTransform.localPosition.y, okButton.cachedTransform.localPosition.z);
            noButton.cachedTransform.localPosition = new Vector3(-100, okButton.cachedTransform.localPosition.y, okButton.cachedTransform.localPosition.z);

            // These three are null on popups without option display and are skipped; when they are
            // set, cardData must be non-null. The value uses one decimal: 2.5 shows +2.5 and 3
            // shows +3.0.
            if (optionLocal != null)
                optionLocal.SetID(GMConstData.GetOptionLocalID(data.cardData.type), LocalChange.LocalTarget.UI);
            if (optionValueLabel != null)
                optionValueLabel.text = "+" + data.cardData.value.ToString("F1");
            if (cardNameLocal != null)
                cardNameLocal.SetID(data.cardData.cardName, LocalChange.LocalTarget.ITEM);

            // InvenNormal and InvenUpload keep both buttons and differ in sprite and label,
            // ShopOpen hides both, and InvenOK keeps a centered OK labeled as close; the effect
            // object is hidden in all four cases.
            switch (data.type)
            {
                case SkillCardType.InvenNormal:
                    okButton.gameObject.SetActive(true);
                    noButton.gameObject.SetActive(true);
                    effect.SetActive(false);
                    okButton.spriteName = "UI_BTN_5";
                    okLabel.SetID("UI_BUTN_USE", LocalChange.LocalTarget.UI);
                    break;
                case SkillCardType.InvenUpload:
                    okButton.gameObject.SetActive(true);
                    noButton.gameObject.SetActive(true);
                    effect.SetActive(false);
                    okButton.spriteName = "UI_BTN_8";
                    okLabel.SetID("UI_BUTN_EXCLUDE", LocalChange.LocalTarget.UI);
                    break;
                case SkillCardType.ShopOpen:
                    okButton.gameObject.SetActive(false);
                    noButton.gameObject.SetActive(false);
                    effect.SetActive(false);
                    break;
                case SkillCardType.InvenOK:
                    okButton.gameObject.SetActive(true);
                    okButton.cachedTransform.localPosition = new Vector3(0, okButton.cachedTransform.localPosition.y, okButton.cachedTransform.localPosition.z);
                    noButton.gameObject.SetActive(false);
                    effect.SetActive(false);
                    okButton.spriteName = "UI_BTN_5";
                    okLabel.SetID("UI_MENU_CLOSE", LocalChange.LocalTarget.UI);
                    break;
            }
        }
    }
}
