/*
 * Serializable UI helper groups wired in the inspector. MoneyInfoUI writes coin, dragon and key
 * counts into every label of each array. UILinker ties a menu type to a GMUIBase panel and its
 * new-badge sprite. PlayerInfoUI shows nickname, level and EXP progress. AttributeRelationship
 * shows the current attribute with its strong and weak counterparts.
 */
using UnityEngine;
using Popup;
using UnityEngine.SceneManagement;

namespace GMUI
{
    [System.Serializable]
    public class MoneyInfoUI
    {
        public UILabel[] _KeyLabel;
        public UILabel[] _DragonLabel;
        public UILabel[] _CoinLabel;

        public void Refresh()
        {
            for (int i = 0; i < _CoinLabel.Length; i++)
            {
                // The "{0:n0}" format groups thousands with no decimals. Each array can hold any
                // number of labels for the same value.
                _CoinLabel[i].text = string.Format("{0:n0}", GMData.Player.COIN.Count);
            }
            for (int i = 0; i < _DragonLabel.Length; i++)
            {
                _DragonLabel[i].text = string.Format("{0:n0}", GMData.Player.DRAGON.Count);
            }
            for (int i = 0; i < _KeyLabel.Length; i++)
            {
                _KeyLabel[i].text = string.Format("{0:n0}", GMData.Player.KEY.Count);
            }
        }
    }

    [System.Serializable]
    public class UILinker
    {
        public enum TYPE
        {
            MyInfo,
            Inventory,
            Party,
            Smithy,
            Achivement,
            Shop,
            Option,
            Mimimap,
            ADS,
        }
        public TYPE type;
        public GMUIBase ui;
        public UISprite newIcon;

        public void Init()
        {
            // The panel starts hidden. The badge reflects IsNewIcon, and a null newIcon is
            // allowed.
            ui.gameObject.SetActive(false);

            if (newIcon != null)
            {
                newIcon.cachedGameObject.SetActive(ui.IsNewIcon());
            }
        }

        public void Refresh()
        {
            // The panel redraws before its badge is evaluated, so the badge reflects the refreshed
            // state.
            ui.RefreshUI();

            if (newIcon != null)
            {
                newIcon.cachedGameObject.SetActive(ui.IsNewIcon());
            }
        }

    }

    [System.Serializable]
    public class PlayerInfoUI
    {
        public LocalChange Level;
        public LocalChange Name;
        public UIProgressBar EXP;

        public void Refresh()
        {
            // Each field is optional, and unassigned ones are skipped.
            if (Name != null)
            {
                Name.label.text = GMData.Player.Playdata.NickName;
            }
            if (Level != null)
            {
                Level.Mix(GMData.Player.Playdata.LEVEL.ToString());
            }
            if (EXP != null)
            {
                // The division is done in double and then narrowed to float. Example: EXP 150 with
                // a next-level requirement of 600 gives 0.25.
                EXP.value = (float)((double)GMData.Player.Playdata.EXP / (double)GMDBData.instance._expLoader.GetNextExp(GMData.Player.Playdata.LEVEL));
            }
        }
    }

    [System.Serializable]
    public class AttributeRelationship
    {
        public UISprite strongSprite;
        public UISprite weekSprite;
        public UISprite currentSprite;
        public GameObject[] parenthesisObj;

        public void Refresh(GMData.Attribute currentAtt)
        {
            // 없음
            if (currentAtt == GMData.Attribute.NONE)
            {
                // With NONE the strong, weak and parenthesis objects are hidden, but currentSprite
                // is still set below.
                strongSprite.gameObject.SetActive(false);
                weekSprite.gameObject.SetActive(false);

                for (int i = 0; i < parenthesisObj.Length; i++)
                {
                    parenthesisObj[i].SetActive(false);
                }
            }
            // 있음
            else
            {
                strongSprite.gameObject.SetActive(true);
                weekSprite.gameObject.SetActive(true);

                for (int i = 0; i < parenthesisObj.Length; i++)
                {
                    parenthesisObj[i].SetActive(true);
                }

                // The weak icons follow the cycle FIRE, WIND, TREE, WATER, back to FIRE, and the
                // strong icons run the same cycle in reverse. An attribute not listed here keeps
                // the previous sprite names.
                switch (currentAtt)
                {
                    case GMData.Attribute.FIRE:
                        weekSprite.spriteName = MyUtil.GMConst.GMConstData.AttributeIconName(GMData.Attribute.WIND);
                        strongSprite.spriteName = MyUtil.GMConst.GMConstData.AttributeIconName(GMData.Attribute.WATER);
                        break;
                    case GMData.Attribute.TREE:
                        weekSprite.spriteName = MyUtil.GMConst.GMConstData.AttributeIconName(GMData.Attribute.WATER);
                        strongSprite.spriteName = MyUtil.GMConst.GMConstData.AttributeIconName(GMData.Attribute.WIND);
                        break;
                    case GMData.Attribute.WATER:
                        weekSprite.spriteName = MyUtil.GMConst.GMConstData.AttributeIconName(GMData.Attribute.FIRE);
                        strongSprite.spriteName = MyUtil.GMConst.GMConstData.AttributeIconName(GMData.Attribute.TREE);
                        break;
                    case GMData.Attribute.WIND:
                        weekSprite.spriteName = MyUtil.GMConst.GMConstData.AttributeIconName(GMData.Attribute.TREE);
                        strongSprite.spriteName = MyUtil.GMConst.GMConstData.AttributeIconName(GMData.Attribute.FIRE);
                        break;
                }
            }
            currentSprite.spriteName = MyUtil.GMConst.GMConstData.AttributeIconName(currentAtt);
        }
    }
}
