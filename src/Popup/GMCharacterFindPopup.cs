/*
 * Fills a grid of character slots from the player's character lists and lets the player pick one
 * for the inventory's character panel. Open lays out the worker, warrior, chef and thief lists in
 * that order across consecutive grid children, so the grid needs at least as many children as the
 * four lists hold together. Clk_Slot reads the character ID from the clicked slot's name and
 * closes through the manager.
 */
using UnityEngine;

namespace Popup
{
    using MyUtil.GMConst;
	
	public class GMCharacterFindPopup : GMPopupBase
    {
        public Transform slotGridTRS;
        
        public void Clk_Slot(Transform Slot)
        {
			// Slot names must be two space-separated words with the ID second; "Slot 1203" gives
			// 1203, and int.Parse throws if that word is not a number.
			Transform find = slotGridTRS.Find (Slot.name);
			if (find != null) 
			{
				string[] splitName = find.name.Split (' ');
				int id = int.Parse (splitName [1]);
				GMSceneManager.SceneMgr.UiScene.GetInventoryUI.characterInfoUI.inventoryCharacter.ChangeCharacter (GMData.Player.GetCharacter (id));				
				Clk_Close ();
			} 
        }
        public void Clk_Close()
        {
            Manager.Close();            
        }
        
        public override void Close()
        {
            gameObject.SetActive(false);
        }

        void SetCharacterUI(GMData.Character character, Transform panelTRS)
        {
            // A negative TIER means locked: lock sprite shown, bg collider off so the slot takes
            // no clicks, and face tinted 0.1 grey.
            panelTRS.Find("lock Sprite").gameObject.SetActive(character.TIER < 0);

            panelTRS.Find("bg Sprite").GetComponent<UISprite>().spriteName = MyUtil.GMConst.GMConstData.GetTierLineSpriteName(character.TIER);
            panelTRS.Find("bg Sprite").GetComponent<BoxCollider>().enabled = (character.TIER >= 0);

            panelTRS.Find("line Sprite").GetComponent<UISprite>().spriteName = MyUtil.GMConst.GMConstData.GetTierLineSpriteName(character.TIER);


            UI2DSprite Sprite = panelTRS.GetComponentInChildren<UI2DSprite>();
            Sprite.sprite2D = MyUtil.GMConst.GMConstData.GetCharacterFaceSprite(character.ID, character.TIER);

            Sprite.color = (character.TIER < 0) ? new Color(0.1f, 0.1f, 0.1f) : Color.white;
        }

        public override void Open()
        {
            gameObject.SetActive(true);

            // The counter carries over between the four loops, so each list starts at the grid
            // child after the previous list's last one.
            int CharacterSlotCnt = 0;
            for (int i = 0; i < GMData.Player.WorkerList.Count; i++)
            {
                SetCharacterUI(GMData.Player.WorkerList[i], slotGridTRS.GetChild(CharacterSlotCnt));
                CharacterSlotCnt++;
            }

            for (int i = 0; i < GMData.Player.WarriorList.Count; i++)
            {
                SetCharacterUI(GMData.Player.WarriorList[i], slotGridTRS.GetChild(CharacterSlotCnt));
                CharacterSlotCnt++;
            }

            for (int i = 0; i < GMData.Player.ChefList.Count; i++)
            {
                SetCharacterUI(GMData.Player.ChefList[i], slotGridTRS.GetChild(CharacterSlotCnt));
                CharacterSlotCnt++;
            }

            for (int i = 0; i < GMData.Player.ThiefList.Count; i++)
            {
                SetCharacterUI(GMData.Player.ThiefList[i], slotGridTRS.GetChild(CharacterSlotCnt));
                CharacterSlotCnt++;
            }
        }

        public override void SetData<T>(T t)
        {

        }
    }
}
