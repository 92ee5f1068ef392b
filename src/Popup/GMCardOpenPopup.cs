/*
 * Shows the result of a single card purchase. SetData hides every part, then either builds a skill
 * card from the database or shows a dragon slot and credits those dragons to the player at once.
 * The light and touch methods only switch objects or the animator's isClick flag. Clk_End destroys
 * the popup and reports success to the shop UI.
 */
using UnityEngine;

namespace Popup
{
    public class GMCardOpenPopup : GMYesNoPopup
    {        
        public CardResult skCardPanel;
        public GameObject whiteLight;
        public GameObject blueLight;
        public Animator  anim;
        private CardOpenData data;
        
        public override void SetData<T>(T t)
        {
            base.SetData<T>(t);            

            data = t as CardOpenData;
            Init();
            SetSkCard(data);
        }

        void Init()
        {
            whiteLight.SetActive(false);
            blueLight.SetActive(false);
            skCardPanel.panel.SetActive(false);
            skCardPanel.dragon.gameObject.SetActive(false);
            skCardPanel.skCard.gameObject.SetActive(false);            
        }

        void SetSkCard(CardOpenData _data)
        {
            // A positive skCard is a card ID; zero or less means the purchase yields perPrice
            // dragons instead.
            if (_data.skCard > 0)
            {
                skCardPanel.skCard.gameObject.SetActive(true);
                skCardPanel.dragon.gameObject.SetActive(false);
                GetCardData(skCardPanel.skCard, _data.skCard);
            }
            else
            {
                skCardPanel.skCard.gameObject.SetActive(false);
                skCardPanel.dragon.gameObject.SetActive(true);
                GetDragon(skCardPanel.dragon,_data.perPrice);
            }
        }

        void GetCardData(GMSkillCardPopup skCard, int id)
        {            
            // Copies the card's Skill array into fresh data, counting non-empty entries; {"a", "",
            // "b"} gives skillCnt 2, with the empty entry stored as string.Empty. skillList must
            // be at least Skill.Length long.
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
            // Dragons are credited while the popup is set up, not when it closes.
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
        public void Clk_TouchToScreen()
        {
            anim.SetBool("isClick",true);            
        }
        public void Clk_End()
        {
            // Unity defers Destroy to the end of the frame, so PurchaseSuccess below still runs.
            Object.Destroy(gameObject);
            System.GC.Collect();
            GMSceneManager.SceneMgr.UiScene.GetShopUI.PurchaseSuccess();
        }
    }

    public class CardOpenData : YesOrNoData
    {
        public GMData.ShopData shopData;
        public int skCard;
        public int perPrice;
    }
}
