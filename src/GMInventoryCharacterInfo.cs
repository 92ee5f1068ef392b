/*
 * Shows the inventory's character panel for the party member being viewed. Init builds a list of
 * the non-null party entries, and the arrow buttons cycle through that list. ChangeCharacter
 * records the choice and calls RefreshUI, which fills the name, level, tier, icons, animator
 * parameters and equipment slots, then passes the same character to the stats and skill panels.
 * The static SelectedCharacter walks the scene manager's UI chain and returns null at the first
 * missing link, so the skill panel can read the current pick without holding a reference.
 * CheckedSlotClick reports whether a clicked slot's sprite name maps to a filled equipment piece.
 */
using UnityEngine;

public class GMInventoryCharacterInfo : MonoBehaviour
{
    public GMCharacter characterUI;
    public GMInventoryCharacterStatus stats;
    public GMInventorySkillInfo skill;
	public LocalChange level;
	public LocalChange tier;
    public Animator characterAnimator;

	public UISprite job;
    public UISprite attribute;
    public UILabel nameLabel;

    public GameObject leftArrow;
    public GameObject rightArrow;
    public GameObject notSelectedCharacterMsg;

    /// <summary>
    /// Index into partyInfo of the character on screen; Init resets it to 0 and the arrow handlers
    /// wrap it.
    /// </summary>
    int partyIndex;   
    public GMUI.EquipmentSlot[] equipSlot =new GMUI.EquipmentSlot[6];

    /// <summary>
    /// Compacted party: Init copies only non-null entries, so the arrows skip empty party
    /// positions; e.g. a party of [A, null, B] gives [A, B].
    /// </summary>
    System.Collections.Generic.List<GMData.Character> partyInfo = new System.Collections.Generic.List<GMData.Character>();
    public GMData.Character selectedCharacter;

    public static GMData.Character SelectedCharacter
    {
        get
        {
            if (GMSceneManager.SceneMgr.UiScene == null)
                return null;
            if (GMSceneManager.SceneMgr.UiScene.GetInventoryUI == null)
                return null;
            if(GMSceneManager.SceneMgr.UiScene.GetInventoryUI.characterInfoUI==null)
                return null;
            if(GMSceneManager.SceneMgr.UiScene.GetInventoryUI.characterInfoUI.inventoryCharacter==null)
                return null;

            return GMSceneManager.SceneMgr.UiScene.GetInventoryUI.characterInfoUI.inventoryCharacter.selectedCharacter;
        }
    }

    /// <summary>
    /// Rebuilds partyInfo from scratch on every call and selects its first member. With an empty
    /// party it calls ChangeCharacter with null, which only refreshes the UI.
    /// </summary>
    public void Init()
    {
         partyInfo.Clear();
        partyIndex = 0;
        for (int i = 0; i < GMData.Player.party.GetPartyList.Length; i++)
        {
            if (GMData.Player.party.GetPartyList[i] != null)
            {
                partyInfo.Add(GMData.Player.party.GetPartyList[i]);
            }
        }

        if (partyInfo.Count > 0)
        {
            ChangeCharacter(partyInfo[0]);
        }
        else
        {
            ChangeCharacter(null);
        }
    }


    /// <summary>
    /// Wraps downward, e.g. with 3 members index 0 becomes 2. The arrows are only shown when there
    /// are two or more members.
    /// </summary>
    public void Clk_Left()
    {
        partyIndex = partyIndex-1<0? partyInfo.Count-1: partyIndex-1;

        ChangeCharacter(partyInfo[partyIndex]);
    }

    /// <summary>
    /// Wraps upward, e.g. with 3 members index 2 becomes 0.
    /// </summary>
    public void Clk_Right()
    {
        partyIndex = partyIndex +1 >= partyInfo.Count ? 0 : partyIndex +1;

        ChangeCharacter(partyInfo[partyIndex]);
    }

    /// <summary>
    /// A null argument, or the character already selected, skips both the assignment and
    /// characterUI.ChangeCharacter. RefreshUI still runs in every case, so choosing the same
    /// character again redraws the panels without restarting the character view.
    /// </summary>
    public void ChangeCharacter(GMData.Character character)
    {
        if (character != null && selectedCharacter !=character)
        {
            selectedCharacter = character;
            characterUI.ChangeCharacter();
        }
       
        RefreshUI();
    }

    public void RefreshUI()
    {
        // Nothing updates while the panel is inactive in the hierarchy, so changes made in the
        // meantime show only on a later RefreshUI call.
        if (gameObject.activeInHierarchy)
        {
            SetUI();
            stats.SetUI(selectedCharacter);
            skill.SetUI(selectedCharacter);
         }
    }


    void SetUI()
    {
        if (selectedCharacter != null)
        {
            nameLabel.gameObject.SetActive(true);
            level.gameObject.SetActive(true);
            tier.gameObject.SetActive(true);
            attribute.gameObject.SetActive(true);
            job.gameObject.SetActive(true);
            attribute.gameObject.SetActive(true);
            characterAnimator.gameObject.SetActive(true);

            notSelectedCharacterMsg.SetActive(false);
            // Cycling a single member would not change the view, so the arrows need more than one
            // entry.
            leftArrow.SetActive(partyInfo.Count >1);
            rightArrow.SetActive(partyInfo.Count >1);
            
            nameLabel.text =  GMLocal.Localize.Text(selectedCharacter.NAME);
            level.Mix(selectedCharacter.LEVEL.ToString());
            // The tier is displayed one-based, e.g. a stored TIER of 0 shows as 1. The animator
            // below receives the same one-based value.
            tier.Mix((selectedCharacter.TIER+1).ToString());
            attribute.spriteName = MyUtil.GMConst.GMConstData.AttributeIconName(selectedCharacter.attribute);
			job.spriteName = MyUtil.GMConst.GMConstData.GetJobSpriteName(selectedCharacter.job);

            characterAnimator.SetInteger("Tier", selectedCharacter.TIER + 1);
            characterAnimator.SetInteger("ID", selectedCharacter.ID);

            // Equipment slots are filled only for a real selection; the else branch empties them
            // instead.
            RefreshInventorySlot();
        }
        else
        {
            nameLabel.gameObject.SetActive(false);
            level.gameObject.SetActive(false);
            tier.gameObject.SetActive(false);
            attribute.gameObject.SetActive(false);
            job.gameObject.SetActive(false);
            attribute.gameObject.SetActive(false);
            characterAnimator.gameObject.SetActive(false);

            leftArrow.SetActive(false);
            rightArrow.SetActive(false);
            notSelectedCharacterMsg.SetActive(true);

            // With no selection, every slot shows its plus and empty icons.
            for (int i = 0; i < equipSlot.Length; i++)
            {
                equipSlot[i].EmptySlot(true);
            }
        }
    }

    /// <summary>
    /// Matches each slot to the equipped piece by the slot's parts value. Accessory slots are
    /// filled in array order: the first gets Accessory1 and the second gets Accessory2, and any
    /// further accessory slot is left as it was.
    /// </summary>
    void RefreshInventorySlot()
    {
        int acssNcnt = 0;
        for (int i = 0; i < equipSlot.Length; i++)
        {
            switch (equipSlot[i].parts)
            {
                case GMData.ITEM_PART.Weapon:
                    equipSlot[i].SetItem(selectedCharacter.Weapon);
                    break;
                case GMData.ITEM_PART.Helm:
                    equipSlot[i].SetItem(selectedCharacter.Helm);
                    break;
                case GMData.ITEM_PART.Armor:
                    equipSlot[i].SetItem(selectedCharacter.Armor);
                    break;
                case GMData.ITEM_PART.Boots:
                    equipSlot[i].SetItem(selectedCharacter.Boots);
                    break;
                case GMData.ITEM_PART.Accessory:
                    if (acssNcnt == 0)
                    {
                        equipSlot[i].SetItem(selectedCharacter.Accessory1);
                        acssNcnt++;
                    }
                    else if (acssNcnt == 1)
                        equipSlot[i].SetItem(selectedCharacter.Accessory2);
                    break;
            }
        }
    }

    /// <summary>
    /// Uses substring matching on the sprite name, so "Ring1" maps to Accessory1 and "Ring2" to
    /// Accessory2. Returns false when nothing is selected or when the matched piece is empty.
    /// </summary>
    public bool CheckedSlotClick(string spriteName)
    {
        if (selectedCharacter == null)
            return false;

        if ((spriteName.Contains("Weapon") && selectedCharacter.Weapon != null) ||
        (spriteName.Contains("Armor") && selectedCharacter.Armor != null) ||
        (spriteName.Contains("Helm") && selectedCharacter.Helm != null) ||
        (spriteName.Contains("Boots") && selectedCharacter.Boots != null) ||
        (spriteName.Contains("Ring1") && selectedCharacter.Accessory1 != null) ||
        (spriteName.Contains("Ring2") && selectedCharacter.Accessory2 != null))
            return true;

        return false;
    }
}
