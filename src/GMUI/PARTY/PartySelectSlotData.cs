/*
 * Draws one fixed party slot from the player's party array at position INDEX - 1, where INDEX is
 * the 1-based number shown on the slot. Refresh shows the empty layout when that position is null.
 * Otherwise it fills the name, level, job and attribute and picks one of three states: hospital,
 * exhausted or the animated character.
 */
using UnityEngine;
using MyUtil.GMConst;

namespace GMUI.PARTY {
    [System.Serializable]
    public class PartySelectSlotData {

        public GameObject _CharacterGroup;
        public GameObject _EmptyGropup;

        public int INDEX;

        public LocalChange _name;
        public UILabel _levelLabel;
        public UISprite _jobSprite;
        public UISprite _attributeJobSprite;
        public UILabel _numberLabel;

        public Animator _animator;

        public GameObject _exhausted;
        public GameObject _hospital;

        public void Init() {
            _numberLabel.text = INDEX.ToString();
            Refresh();
        }

        public void Refresh() {
            // INDEX must lie between 1 and the party array's length for this lookup.
            if (GMData.Player.party.GetPartyList[INDEX - 1] == null) {
                //빈 상태.

                EmptyUI();

            }
            else {

                _EmptyGropup.SetActive(false);
                //////이름////////
                int dID = GMData.Player.party.GetPartyList[INDEX - 1].ID;
                // Name, job and attribute come from the stats table looked up by ID, not from the
                // party character itself.
                GMData.DwarfStats _stats = GMDBData.instance._dwarfStatsLoader.FindDwarf(dID);
                _name.SetID(_stats.Name, LocalChange.LocalTarget.UI);


                //////레벨////////
                _levelLabel.text = "Lv" + GMData.Player.party.GetPartyList[INDEX - 1].LEVEL;

                //////직업////////          
                _jobSprite.gameObject.SetActive(true);
                _jobSprite.spriteName = GMConstData.GetJobSpriteName(_stats.Job);

                //////속성////////
                _attributeJobSprite.gameObject.SetActive(true);
                _attributeJobSprite.spriteName = GMConstData.AttributeIconName(_stats.attribute);


                //////캐릭터애니/////
                if (GMData.Player.party.GetPartyList[INDEX - 1].hospital_HP_Time > 0) {
                    // As in the list badge, a health timer shows the hospital state before a
                    // stamina timer shows the exhausted state.
                    NotHealthUI();

                }
                else if (GMData.Player.party.GetPartyList[INDEX - 1].hospital_ST_Time > 0) {
                    NotStaminaUI();
                }
                else {
                    CharacterUI();
                }
            }
        }

        private void EmptyUI() {
            _CharacterGroup.SetActive(false);
            _EmptyGropup.SetActive(true);
            _numberLabel.text = INDEX.ToString();
            _jobSprite.gameObject.SetActive(false);
            _attributeJobSprite.gameObject.SetActive(false);
            _exhausted.SetActive(false);
            _hospital.SetActive(false);
        }

        private void CharacterUI() {
            _CharacterGroup.SetActive(true);
            _exhausted.SetActive(false);
            _hospital.SetActive(false);
            // The animator gets the 1-based tier and the dwarf ID, so tier 0 sets Tier to 1.
            _animator.SetInteger("Tier", GMData.Player.party.GetPartyList[INDEX - 1].TIER + 1);
            _animator.SetInteger("ID", GMData.Player.party.GetPartyList[INDEX - 1].ID);
        }
        private void NotStaminaUI() {
            _CharacterGroup.SetActive(false);
            _exhausted.SetActive(true);
            _hospital.SetActive(false);
        }
        private void NotHealthUI() {
            _CharacterGroup.SetActive(false);
            _exhausted.SetActive(false);
            _hospital.SetActive(true);
        }
    }
}
