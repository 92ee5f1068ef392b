/*
 * Serializable references to one minimap tab's widgets. OpenUI shows the box and label, applies
 * the label ID, sprite names and selected or unselected colours from a GMMinimapColor, and hides
 * the lock. CloseUI hides only the box. DragonLockChecked shows either the label or the lock with
 * the required level, depending on the player's level.
 */
namespace GMUI
{
    using MyUtil.GMConst;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    [Serializable]
    public class GMMinimapData
    {
        public void CloseUI()
        {
            this.boxSprite.gameObject.SetActive(false);
        }

        public void DragonLockChecked(int openLv)
        {
            this.textLabel.gameObject.SetActive(GMData.Player.Playdata.LEVEL >= openLv);
            // Finds the lock's child named Label and fills it with the required level.
            this.lockObj.transform.Find("Label").GetComponent<LocalChange>().Mix(new string[] { openLv.ToString() });
            this.lockObj.SetActive(GMData.Player.Playdata.LEVEL < openLv);
        }

        public void OpenUI(bool isSelected, GMUI.GMMinimapColor uiData)
        {
            // These two run before the null checks below, so boxSprite and textLabel must be
            // assigned.
            this.boxSprite.gameObject.SetActive(true);
            this.textLabel.gameObject.SetActive(true);
            if (this.textLabel != null)
            {
                this.textLabel.SetID(uiData.labelLocalID, LocalChange.LocalTarget.UI);
                this.textLabel.label.color = uiData.text.GetColor(isSelected);
            }
            if (this.boxSprite != null)
            {
                this.boxSprite.spriteName = uiData.boxSpriteName;
                this.boxSprite.color = uiData.box.GetColor(isSelected);
            }
            if (this.iconSprite != null)
            {
                this.iconSprite.spriteName = uiData.iconSpriteName;
                this.iconSprite.color = uiData.icon.GetColor(isSelected);
            }
            if (this.bgSprite != null)
            {
                this.bgSprite.color = uiData.bg.GetColor(isSelected);
            }
            if (this.lockObj != null)
            {
                this.lockObj.SetActive(false);
            }
        }

        public LocalChange textLabel;

        public UISprite boxSprite;

        public UISprite iconSprite;

        public UISprite bgSprite;

        public GameObject lockObj;
    }
}
