/*
 * Runs the gem minigame popup. SetData fills each block slot with a reward or a miss and starts a
 * Ready/Set/Go intro, followed by a 20-second countdown that ticks once per second. Each press
 * damages one slot through Clk_Press. The countdown closes the popup early once every slot shows
 * its complete label; otherwise it disables touch at zero and closes a second later. Slots draw
 * their block image from GetSprite, which maps remaining HP to one of seven sprites.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Popup;
using GMSceneManager;


namespace Popup
{
    public class GMGemMinigamePopup : GMMiniGamePopupBase
    {

        public Animator _animator;

        public UILabel countDownLabel;

        public GameObject readyPanelObject;
        public UILabel  readySetGoLabel;


        public UI2DSprite block;

        public Sprite[] blockSprite = new Sprite[7];

        public float blockHP = 80f;

        float[] grade = new float[] { 1f, 0.85f, 0.71f, 0.57f, 0.42f, 0.28f, 0.14f };
        public GMGemMinigameSlot[] blockSlot;

        protected override void SetTItleName(string ID)
        {
            // Ignores ID and builds the key from the grade, so GRADE 0 gives UI_TEXT_GEM_1.
            string TampID = "UI_TEXT_GEM_" + (popupData.GRADE+1);
            base.SetTItleName(TampID);

        }

        protected override void SetTileSprite()
        {
            string iconName = MyUtil.GMConst.GMConstData.GetGemStone(popupData.GRADE + 1);
            _titleSprite.sprite2D = GMDBData.instance._spriteLoader.GetListToDictionaryData()[iconName];
        }



        /// <summary>
        /// Latches a press so that holding does not repeat hits; only Clk_Release clears it, which
        /// gives one Damage per press.
        /// </summary>
        bool isClk = false;

        public void Clk_Press(GMGemMinigameSlot target)
        {

            if (!isClk)
            {
                _animator.gameObject.SetActive(true);
                _animator.SetInteger("State", 3);
                target.Damage();
                isClk = true;

                // Moves the animator sideways onto the pressed slot while keeping its own y and z.
                float pos = target.transform.position.x;
                Vector3 trs = _animator.transform.position;
                trs.x = pos;
                _animator.transform.position = trs;

                
            }
        }
        public void Clk_Release()
        {
            if (isClk)
            {
                _animator.gameObject.SetActive(true);
                _animator.SetInteger("State", 2);
                isClk = false;
            }
        }


        /// <summary>
        /// Walks the thresholds from the smallest up and returns the first one that still covers
        /// the HP ratio. With 40 of 80 left, 0.5 fails 0.14, 0.28 and 0.42 and matches 0.57, giving
        /// sprite 3. A full block gives sprite 0, and a broken one with negative HP gives sprite 6.
        /// </summary>
        public Sprite GetSprite(float max, float cur)
        {


            float p = cur / max;
            for (int i = grade.Length - 1; i >= 0; i--)
            {
                if (p <= grade[i])
                {
                    return blockSprite[i];
                }
            }
            return blockSprite[0];

        }


        IEnumerator ReadySetGo()
        {
            yield return null;

            countDownLabel.text = sec.ToString();


            readySetGoLabel.text = "Ready";
            yield return new WaitForSeconds(1f);
            readySetGoLabel.text = "Set";
            yield return new WaitForSeconds(1f);
            readySetGoLabel.text = "Go";
            yield return new WaitForSeconds(1f);

            StartCoroutine(countDownCoroutine());

            readyPanelObject.SetActive(false);

            yield break;

        }

        bool isAllComplete
        {
            get
            {
                for (int i = 0; i < blockSlot.Length; i++)
                {
                    if (!blockSlot[i].completeLabel.gameObject.activeSelf)
                    {
                        // An empty slot array counts as all complete.
                        return false;
                    }
                }

                return true;
            }   
        }
        /// <summary>
        /// Seconds left. SetData resets it to 20 because the countdown decrements this field.
        /// </summary>
        float sec = 20f;

        /// <summary>
        /// Each pass shows sec, waits a second, and, unless all slots are done, starts a fresh copy
        /// of itself while sec stays positive. Starting from 20, the label runs from 20 down to 1,
        /// then shows 0 for one more second before closing.
        /// </summary>
        IEnumerator countDownCoroutine()
        {
            countDownLabel.text = sec.ToString();
            yield return new WaitForSeconds(1f);

            if (!isAllComplete)
            {
                sec--;
                if (sec > 0)
                {
                    StartCoroutine(countDownCoroutine());
                }
                else
                {
                    for (int i = 0; i < blockSlot.Length; i++)
                    {
                        blockSlot[i].touchObj.SetActive(false);
                    }

                    countDownLabel.text = "0";
                    yield return new WaitForSeconds(1f);
                    Manager.Close();
                }
            }
            else
            {
                Manager.Close();
            }
        }



        public override void SetData<T>(T t)
        {
            // base.SetData already rolls the item list once and credits each roll through AddItem
            // before the slots are filled.
            base.SetData<T>(t);
            sec = 20f;

            if (popupData != null)
            {
                // GetItemList rolls every entry's drop rate again, so the list may be empty; every
                // slot is then a miss.
                List<MinigameReturnData> itemIDList = popupData.GetItemList();

                for (int i = 0; i < blockSlot.Length; i++)
                {


                    // A slot is a miss when nothing was rolled, or otherwise with a 10-in-100
                    // chance. A hit picks a rolled entry uniformly and an amount from min to max
                    // inclusive, doubled, so min 1 and max 3 give 2, 4 or 6.
                    if(itemIDList.Count == 0 || 10 > Random.Range(0, 100))
                    {
                        blockSlot[i].SetSlot(slotPrefab, this, -1, 0, blockHP);
                    }
                    else
                    {
                        MinigameReturnData itemdata = itemIDList[Random.Range(0, itemIDList.Count)];

                
                        blockSlot[i].SetSlot(slotPrefab, this, itemdata.itemID, Random.Range(itemdata.min, itemdata.max + 1) * 2, blockHP);
                    }



                    
                }
            }

                
            readyPanelObject.SetActive(true);

            _animator.gameObject.SetActive(true);
            _animator.SetInteger("State", 2);


            StartCoroutine(ReadySetGo());
            
        }
    }
}
