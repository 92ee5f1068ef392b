/*
 * Shows the contents of a card pack. SetData resets the view, names the pack sprite after the shop
 * item and sets the title and label colours by shop type. It then fills one CardResult panel per
 * entry of skCardList: a positive entry becomes a skill card built from the database, and any
 * other becomes a dragon slot worth perPrice, credited to the player at once. The light and touch
 * methods only switch objects or the animator's isClick flag. Clk_End destroys the popup and
 * reports the purchase to the shop UI.
 */
using UnityEngine;

namespace Popup
{
    public class GMCardPacOpenPopup : GMYesNoPopup
    {       
        public UISprite cardPac;
        public LocalChange jobTitle;
        public LocalChange cardLabel;
        public CardResult[] skCardListPanel;
        public GameObject cardPacLight;
        public GameObject whiteLight;
        public GameObject blueLight;
        public Animator  anim;

        private CardPacOpenData data;
        public override void SetData<T>(T t)
        {
            base.SetData<T>(t);            

            data = t as CardPacOpenData;
            Init();
            // The sprite name is the item's Name plus "_PAC"; a Name of "ABC" gives "ABC_PAC".
            cardPac.spriteName = data.shopData.Name + "_PAC";
            SetLabel(data.shopData.shopType);
            SetSkCard(data);            
        }

        /// <summary>
        /// Runs before every fill: pack light on, the other two lights off, and every panel with
        /// its card and dragon objects deactivated.
        /// </summary>
        void Init()
        {
            cardPacLight.SetActive(true);
            whiteLight.SetActive(false);
            blueLight.SetActive(false);

            for (int i = 0; i < skCardListPanel.Length; i++)
            {
                skCardListPanel[i].panel.SetActive(false);
                skCardListPanel[i].dragon.gameObject.SetActive(false);
                skCardListPanel[i].skCard.gameObject.SetActive(false);
            }
        }

        void SetSkCard(CardPacOpenData _data)
        {
            // Walks skCardList from last to first, using the same index into skCardListPanel, so
            // there must be at least as many panels as entries. Each non-positive entry credits
            // another perPrice; {12, 0, 0} with perPrice 5 shows one card and credits 10 dragons.
            for (int i = _data.skCardList.Length - 1; i >= 0; i--)
            {
                if (_data.skCardList[i] > 0)
                {
                    skCardListPanel[i].skCard.gameObject.SetActive(true);
                    skCardListPanel[i].dragon.gameObject.SetActive(false);
                    GetCardData(skCardListPanel[i].skCard, _data.skCardList[i]);
                }
                else
                {
                    skCardListPanel[i].skCard.gameObject.SetActive(false);
                    skCardListPanel[i].dragon.gameObject.SetActive(true);
                    GetDragon(skCardListPanel[i].dragon, _data.perPrice);
                }                                      
            }                                                
        }

        void GetCardData(GMSkillCardPopup skCard,int id)
        {            
            // Skill entries are copied across; skillCnt counts the non-empty ones, and each empty
            // one is stored as string.Empty.
            GMData.GMDwarfSkillCardData temp = GMDBData.instance._skillCardLoader.FindItem(id);
            skCard.data = new YesOrNoSkillCardData();

            int Cnt = 0;
            for (int i = 0; i < temp.Skill.Length; i++)
            {
                if (string.IsNullOrEmpty(temp.Skill[i]) == false)
                {
                    Cnt++;
                    skCard.data.skillList[i] = temp.Skill[i];
                }
                else
                {
                    skCard.data.skillList[i] = string.Empty;
                }
            }

            skCard.data.skillCnt = Cnt;
            skCard.data.char_id = temp.CHAR_ID;
            skCard.data.type = SkillCardType.ShopOpen;
            skCard.data.cardTier = temp.Tier;
            skCard.data.cardData = temp;
            skCard.SetSkillCard();
        }

        void GetDragon(GMDragonSlot dragon,int price)
        {
            dragon.SetCnt(price);
            // Runs once per dragon slot during SetData, so the credits add up before the player
            // sees the result.
            GMData.Player.DRAGON.Take(price);
        }

        public void TurnOnLight_White()
        {
            whiteLight.SetActive(true);
        }
        public void TurnOnLight_Blue()
        { 
            blueLight.SetActive(true);
        }
        /// <summary>
        /// The pack light comes back on only through Init on the next SetData.
        /// </summary>
        public void TurnOffLight_CardPac()
        {
            cardPacLight.SetActive(false);
        }
        public void Clk_TouchToScreen()
        {
            anim.SetBool("isClick",true);            
        }
        public void Clk_End()
        {
            // Destroy takes effect at the end of the frame, so PurchaseSuccess still runs after
            // it.
            Object.Destroy(gameObject);
            System.GC.Collect();
            GMSceneManager.SceneMgr.UiScene.GetShopUI.PurchaseSuccess();
        }

        /// <summary>
        /// Each listed skill-book type gets its own title key and a job/card colour pair, given as
        /// 0–255 channels divided by 255. SKILL_BOOK_HIGH gives job (1, 0.61, 0) and card (1, 0.26,
        /// 0). Any other type leaves the title as it was and both labels white.
        /// </summary>
        void SetLabel(GMData.SHOP_TYPE type)
        {
            Color jobColor = Color.white;
            Color cardColor = Color.white;
            switch (type)
            {
                case GMData.SHOP_TYPE.SKILL_BOOK_NORMAL:
                    jobTitle.SetID("UI_SHOP_RANDOM1", LocalChange.LocalTarget.UI);
                    jobColor = new Color(173f / 255f, 187f / 255f, 194f / 255f);
                    cardColor = new Color(208f / 255f, 154f / 255f, 99f / 255f);
                    break;
                case GMData.SHOP_TYPE.SKILL_BOOK_HIGH:
                    jobTitle.SetID("UI_SHOP_RANDOM2", LocalChange.LocalTarget.UI);
                    jobColor = new Color(255f / 255f, 155f / 255f, 0f / 255f);
                    cardColor = new Color(255f / 255f, 66f / 255f, 0f / 255f);
                    break;
                case GMData.SHOP_TYPE.SKILL_BOOK_WORKER:
                    jobTitle.SetID("UI_JOB_WORKER", LocalChange.LocalTarget.UI);
                    jobColor = new Color(0f / 255f, 255f / 255f, 255f / 255f);
                    cardColor = new Color(233f / 255f, 0f / 255f, 155f / 255f);
                    break;
                case GMData.SHOP_TYPE.SKILL_BOOK_WARRIOR:
                    jobTitle.SetID("UI_JOB_WARRIOR", LocalChange.LocalTarget.UI);
                    jobColor = new Color(255f / 255f, 160f / 255f, 22f / 255f);
                    cardColor = new Color(0f / 255f, 255f / 255f, 255f / 255f);
                    break;
                case GMData.SHOP_TYPE.SKILL_BOOK_CHEF:
                    jobTitle.SetID("UI_JOB_CHEF", LocalChange.LocalTarget.UI);
                    jobColor = new Color(255f / 255f, 0f / 255f, 239f / 255f);
                    cardColor = new Color(228f / 255f, 255f / 255f, 51f / 255f);
                    break;
                case GMData.SHOP_TYPE.SKILL_BOOK_THIEF:
                    jobTitle.SetID("UI_JOB_THIEF", LocalChange.LocalTarget.UI);
                    jobColor = new Color(255f / 255f, 233f / 255f, 38f / 255f);
                    cardColor = new Color(255f / 255f, 0f / 255f, 239f / 255f);
                    break;
            }

            // Both LocalChange fields must sit on GameObjects that also carry a UILabel.
            jobTitle.GetComponent<UILabel>().color = jobColor;
            cardLabel.GetComponent<UILabel>().color = cardColor;
        }
    }

    public class CardPacOpenData : YesOrNoData
    {
        public GMData.ShopData shopData;
        public int[] skCardList;  
        public int perPrice;

    }

    /// <summary>
    /// Marked serializable so Unity stores its three references inside the popups' inspector
    /// fields.
    /// </summary>
    [System.Serializable]
    public class CardResult
    {
        public GameObject panel;        
        public GMSkillCardPopup skCard;
        public GMDragonSlot dragon;
    }
}
