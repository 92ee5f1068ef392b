/*
 * Runs the mineral timing minigame: an arrow slides along a bar while three hit areas, for coin,
 * dragon and a rolled item, sit at random separate spots. Open starts three rounds of three swings
 * each behind a 3-second countdown. Clk starts a swing by putting the dwarf animator in state 1,
 * and Minning spends a swing and pays out whichever area holds the arrow. When the arrow reaches
 * the end, the round ends and RepositionBlock reshuffles the areas and rerolls rewards through
 * MakeTouchItem. After the last round the popup closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Popup;
using MyUtil.GMConst;
using MyUtil;

namespace Popup
{
    public class GMMineralMiniGamePopup : GMMiniGamePopupBase
    {
        public GameObject _clkObject;

        public Animator _dwarfAnimator;
        public float dwarfMoveSpeed = 1f;

        public UISprite _coinArea;
        public UISprite _dragonArea;
        public UISprite _mineralArea;

        public UISprite _barSprite;

        public Transform _arrowTRS;

        public UI2DSprite _mineralSprite;


        public UILabel _countLabel;
        public UIGrid _clickCountGrid;
        public GameObject[] _clickCountObj;

        public UISprite mineralItemSprite;
        public UISprite mineralItemShadowSprite;



        /// <summary>
        /// The arrow advances only in state 0, so a swing in state 1 holds it still until
        /// SetState(0) runs again.
        /// </summary>
        int dwarfState = 0;
        /// <summary>
        /// Set during the one-second gap between rounds so LateUpdate does not move the freshly
        /// reset arrow before DwarfReStart.
        /// </summary>
        bool _dwarfWait = false;

        // 캐싱을 피하기 위해 
        string gameCnt = string.Empty;

        /// <summary>
        /// Decrypts on every read and re-encrypts on every write, also refreshing the label, so a
        /// value of 3 shows as x3.
        /// </summary>
        public int GameCount
        {
            get
            {
                return MyUtil.MyEncrypt.DecryptInt(gameCnt);
            }
            set
            {
                gameCnt = MyUtil.MyEncrypt.Encrypt(value);
                _countLabel.text = "x" + value;
            }
        }

        // 캐싱을 피하기 위해 
        string mineCnt = string.Empty;

        /// <summary>
        /// Setting hides every click marker and then shows the first value of them, so value must
        /// not exceed the marker count. The grid is then re-enabled and repositioned to lay out the
        /// visible markers.
        /// </summary>
        public int MiningCount
        {
            get
            {
                return MyUtil.MyEncrypt.DecryptInt(mineCnt);
            }
            set
            {
                mineCnt = MyUtil.MyEncrypt.Encrypt(value);
                for (int i = 0; i < _clickCountObj.Length; i++)
                {
                    _clickCountObj[i].SetActive(false);
                }

                for (int i = 0; i < value; i++)
                {
                    _clickCountObj[i].SetActive(true);
                }
                _clickCountGrid.enabled = true;
                _clickCountGrid.Reposition();
            }
        }
        /// <summary>
        /// Per-round amounts for the coin and dragon areas, rolled in MakeTouchItem. They keep
        /// their last value when the data has no matching entry.
        /// </summary>
        int coinCnt = 0;
        int dragonCnt = 0;

        protected override void SetTItleName(string ID)
        {
            string TampID = "UI_TEXT_MINERAL_" + (popupData.GRADE+1);
            base.SetTItleName(TampID);
            
        }

        protected override void SetTileSprite()
        {
            string iconName = GMConstData.GetMineral(popupData.GRADE + 1);
            Sprite sprite = GMDBData.instance._spriteLoader.GetListToDictionaryData()[iconName];
            _titleSprite.sprite2D = sprite;

            _mineralSprite.sprite2D = sprite;
        }


        /// <summary>
        /// Rolls this round's rewards from the mass data for the current grade. The 26001 and 26002
        /// entries only set coinCnt and dragonCnt, 26003 is skipped, and all other entries compete
        /// in a rate-weighted draw for the mineral area.
        /// </summary>
        private void MakeTouchItem()
        {
            List<GMData.MaterialMassItemData> tampItemData = GMDBData.instance._materialMassLoader.massData[popupData.GRADE].itemData;


            sortItem.Clear();
            
            for (int i = 0; i < tampItemData.Count; i++)
            {
                if (tampItemData[i].item == 26001)
                {
                    // Integer Random.Range excludes the upper bound, so quanMin 1 and quanMax 3
                    // give 1 or 2, doubled to 2 or 4.
                    coinCnt = Random.Range(tampItemData[i].quanMin, tampItemData[i].quanMax) *2;
                }
                else if (tampItemData[i].item == 26002)
                {
                    dragonCnt = Random.Range(tampItemData[i].quanMin, tampItemData[i].quanMax) * 2;
                }
                else if (tampItemData[i].item == 26003)
                {
                    continue;
                }
                else
                {
                    sortItem.Add(tampItemData[i]);
                }
            }

            float AllRate = 0f;

            for (int i = 0; i < sortItem.Count; i++)
            {
                AllRate += sortItem[i].Rate;
            }

            float targetRate = Random.Range(0f, AllRate);

            // Picks the first entry whose running total reaches the target. With rates 10, 30 and
            // 60 and a target of 35, the totals are 10 and then 40, so the second entry wins. With
            // no candidates the loop never runs and targetItem keeps the previous round's values.
            float tampRate = 0f;
            for (int i = 0; i < sortItem.Count; i++)
            {
                tampRate += sortItem[i].Rate;
                if (tampRate >= targetRate)
                {
                    targetItem.itemID = sortItem[i].item;
                    targetItem.min = sortItem[i].quanMin;
                    targetItem.max = sortItem[i].quanMax;
                    break;
                }
            }

            // The item ID as text is also the sprite name for the icon and its shadow.
            string targetItemName = targetItem.itemID.ToString();

            mineralItemSprite.spriteName = targetItemName;
            mineralItemShadowSprite.spriteName = targetItemName;
        }

        List<GMData.MaterialMassItemData> sortItem = new List<GMData.MaterialMassItemData>();

        MinigameReturnData targetItem = new MinigameReturnData();

        /// <summary>
        /// Resets to three rounds of three swings, parks the arrow at x 2 and starts the countdown.
        /// base.Open has already made the countdown label visible, which keeps LateUpdate and Clk
        /// blocked until the countdown hides it.
        /// </summary>
        public override void Open()
        {
            base.Open();

            _clkObject.SetActive(false);
            _dwarfWait = false;
            MiningCount = 3;
            GameCount = 3;
            SetState(0);
            _arrowTRS.localPosition = Vector2.right * 2f;
            StartCoroutine(countDownCoroutine(3));
            RepositionBlock();
        }


        public override void SetData<T>(T t)
        {
            base.SetData<T>(t);
        }


        /// <summary>
        /// Shows sec, waits a second and starts a new copy with sec minus one, so starting from 3
        /// the label reads 3, 2, 1, 0. After the 0 second the label is hidden, which lets the arrow
        /// move and Clk respond, and the swing button appears.
        /// </summary>
        IEnumerator countDownCoroutine(int sec)
        {
            _countDownLabel.text = sec.ToString();
            yield return new WaitForSeconds(1f);

            if (sec > 0)
            {
                StartCoroutine( countDownCoroutine(sec - 1));
            }
            else
            {
                SetState(0);
                _countDownLabel.gameObject.SetActive(false);
                _clkObject.SetActive(true);
                
            }
        }

        List<float> _areaChecked = new List<float>();

        void LateUpdate()
        {
            if (!_countDownLabel.cachedGameObject.activeSelf && dwarfState == 0 && GameCount > 0 && !_dwarfWait)
            {

                // Moves by dwarfMoveSpeed times the frame time each frame until the local x
                // reaches 550.
                if (_arrowTRS.localPosition.x < 550f)
                {
                    _arrowTRS.Translate(Vector3.right * Time.deltaTime * dwarfMoveSpeed);
                }
                else
                {
                    // After the last round GameCount is 0, which fails the outer check, so
                    // EndMiniGame is scheduled only once.
                    GameCount--;
                    if (GameCount > 0)
                    {
                        _dwarfWait = true;
                        _arrowTRS.localPosition = Vector2.right * 2f;
                        MiningCount = 3;
                        RepositionBlock();
                        _clkObject.SetActive(false);
                        // Invoke finds the method by name, so renaming DwarfReStart or EndMiniGame
                        // stops these calls without a compile error.
                        Invoke("DwarfReStart", 1f);
                    }
                    else
                    {
                        Invoke("EndMiniGame", 1f);  
                    }
                }
            }
         
        }

        /// <summary>
        /// Ends the pause and reruns the 3-second countdown; the visible label keeps the arrow
        /// still until it finishes.
        /// </summary>
        void DwarfReStart()
        {
            _dwarfWait = false;
            _countDownLabel.gameObject.SetActive(true);
            StartCoroutine( countDownCoroutine(3));
        }

        public void SetState(int state)
        {
            dwarfState = state;
            _dwarfAnimator.SetInteger("State", dwarfState);
        }

        // 광질 버튼 클릭
        public void Clk()
        {
            // Only starts the swing animation; Minning is what spends the swing.
            if (!_countDownLabel.cachedGameObject.activeSelf && MiningCount > 0 && GameCount > 0)
            {
                SetState(1);
            }
        }

        // 광질
        public void Minning()
        {
            // Each call spends one swing whether or not anything is hit.
            MiningCount--;

            // A hit range runs from an area's local x to x plus its width, so a coin area at 100
            // with width 80 catches arrow positions 100 through 180.
            float[] bogiPos =
            {
                _coinArea.cachedTransform.localPosition.x,
                _dragonArea.cachedTransform.localPosition.x,
                _mineralArea.cachedTransform.localPosition.x
            };

            float[] maxBogi = new float[]
            {
                bogiPos[0] + _coinArea.localSize.x,
                bogiPos[1] + _dragonArea.localSize.x,
                bogiPos[2] + _mineralArea.localSize.x
            };

            bool isClkBogi = false;
            for (int i = 0; i < bogiPos.Length; i++)
            {
                // The hit flag depends on position only. The Acquire methods ignore areas already
                // taken this round, so such a swing plays a hit sound but pays nothing.
                if (IsIn(_arrowTRS.localPosition.x, bogiPos[i], maxBogi[i]))
                {
                    isClkBogi = true;
                    //보기를 캔다
                    switch (i)
                    {
                        case 0:
                            Acquire_Coin();
                            break;
                        case 1:
                            Acquire_Dragon();
                            break;
                        case 2:
                            Acquire_Mineral();
                            break;
                        default:
                            break;
                    }
                     
                }
            }

            if ( isClkBogi )
            {
                // Integer Range(0, 2) returns 0 or 1, so each of the two sounds plays half the
                // time.
                if (UnityEngine.Random.Range(0, 2) > 0)
                {
                    Sound.Manager.PlayEffect("Effect_Mine_Picking After");
                }
                else
                {
                    Sound.Manager.PlayEffect("Miner_In party");
                }

                

            }
            else
            {
                if (UnityEngine.Random.Range(0, 2) > 0)
                {
                    Sound.Manager.PlayEffect("Effect_Mine_Pick");
                }
                else
                {
                    Sound.Manager.PlayEffect("Miner_Out party");
                }

            }



        }

        bool IsIn(float pos, float min, float max)
        {
            return min <= pos && pos <= max;
        }

        /// <summary>
        /// Places the coin area first, then the dragon area in a free gap to its left or right,
        /// then the mineral area in a gap left by both. Each placement picks randomly among the
        /// gaps wide enough for it, and all three areas sit at y -20.
        /// </summary>
        void RepositionBlock()
        {
            
            float maxPos = _barSprite.localSize.x -2f;

            float coinPos = Random.Range(0, maxPos - _coinArea.localSize.x);//코인의 최대 위치

            // 나머지 둘을 배치할 영역을 구한다.
            // 드래곤
            _areaChecked.Clear();
            // If neither gap fits the dragon's width, the list stays empty and indexing it throws,
            // so the bar must leave room for the dragon.
            if (_dragonArea.localSize.x < coinPos)
            {
                _areaChecked.Add(Random.Range(0, coinPos - _dragonArea.localSize.x));
            }
            if (_dragonArea.localSize.x < (maxPos - (coinPos + _coinArea.localSize.x)))
            {
                _areaChecked.Add(Random.Range(coinPos + _coinArea.localSize.x, maxPos - _dragonArea.localSize.x));
            }

            //광물
            float dragonPos = _areaChecked[Random.Range(0, _areaChecked.Count)];
            _areaChecked.Clear();
            // Example: a bar of 602 gives maxPos 600, and a coin of width 100 at 250 spans 250 to
            // 350. A dragon of width 100 placed at 400 has a right edge of 500, which passes 350,
            // so this branch checks three gaps. The gap from 350 to 400 is too narrow, the gap
            // left of the coin fits, and the gap right of the dragon does not. The mineral
            // therefore lands somewhere from 0 to 150.
            if (dragonPos + _dragonArea.localSize.x> coinPos + _coinArea.localSize.x)
            {
                if (_mineralArea.localSize.x < (dragonPos - (coinPos + _coinArea.localSize.x)))
                {
                    _areaChecked.Add(Random.Range(coinPos + _coinArea.localSize.x, dragonPos - _mineralArea.localSize.x));
                }
                if (_mineralArea.localSize.x < coinPos)
                {
                    _areaChecked.Add(Random.Range(0, coinPos - _mineralArea.localSize.x));
                }
                if (_mineralArea.localSize.x < (maxPos - (dragonPos + _dragonArea.localSize.x)))
                {
                    _areaChecked.Add(Random.Range(dragonPos + _dragonArea.localSize.x, maxPos - _mineralArea.localSize.x));
                }
            }
            else
            {

                // Here the dragon lies left of the coin, so the gaps checked are between them,
                // left of the dragon and right of the coin.
                if (_mineralArea.localSize.x < (coinPos - (dragonPos+_dragonArea.localSize.x)))
                {
                    _areaChecked.Add(Random.Range(dragonPos + _dragonArea.localSize.x, coinPos - _mineralArea.localSize.x));
                }
                if (_mineralArea.localSize.x < dragonPos)
                {
                    _areaChecked.Add(Random.Range(0, dragonPos - _mineralArea.localSize.x));
                }
                if (_mineralArea.localSize.x < (maxPos - (coinPos + _coinArea.localSize.x)))
                {
                    _areaChecked.Add(Random.Range(coinPos + _coinArea.localSize.x, maxPos - _mineralArea.localSize.x));
                }
            }

            float miniralPos = _areaChecked[Random.Range(0, _areaChecked.Count)];

            _coinArea.cachedTransform.localPosition = new Vector3(coinPos, -20f, 0f);
            _dragonArea.cachedTransform.localPosition = new Vector3(dragonPos, -20f, 0f);
            _mineralArea.cachedTransform.localPosition = new Vector3(miniralPos, -20f, 0f);


            _coinArea.cachedGameObject.SetActive(true);
            _dragonArea.cachedGameObject.SetActive(true);
            _mineralArea.cachedGameObject.SetActive(true);

            // Rerolls rewards after the layout so each round gets fresh amounts and a fresh item.
            MakeTouchItem();
        }

        /// <summary>
        /// Acts only while the area is still shown, so each area pays at most once per round. A
        /// clone of its first child at the area's position serves as the fading pickup effect.
        /// </summary>
        public void Acquire_Mineral()
        {
            if (_mineralArea.cachedGameObject.activeSelf)
            {
                _mineralArea.cachedGameObject.SetActive(false);
                Transform tampItem = MyUtil.UnityResources.Instantiate<Transform>(_mineralArea.cachedTransform.GetChild(0), _mineralArea.cachedTransform.parent, _mineralArea.cachedTransform.localPosition);
                
                DrawEffect(tampItem);

                //아이템 추가
                int itemID = targetItem.itemID;
                // Amount is min..max inclusive and then doubled.
                int itemCnt = Random.Range(targetItem.min, targetItem.max + 1) *2;

                AddItem(itemID, itemCnt);

                // 광물채굴
                GMData.Player.dailyQuestInfo.QuestPlay(GMData.DailyQuestData.TYPE.MINERAL, 0, string.Empty, 1, GMData.JOB.NONE);
            }

        }
        /// <summary>
        /// Pays this round's coinCnt under ID 26001 and counts one mineral quest step.
        /// </summary>
        public void Acquire_Coin()
        {
            if (_coinArea.cachedGameObject.activeSelf)
            {
                _coinArea.cachedGameObject.SetActive(false);
                Transform tampItem = MyUtil.UnityResources.Instantiate<Transform>(_coinArea.cachedTransform.GetChild(0), _coinArea.cachedTransform.parent, _coinArea.cachedTransform.localPosition);
                DrawEffect(tampItem);
                
                //아이템 추가
                AddItem(26001, coinCnt);

                // 광물채굴
                GMData.Player.dailyQuestInfo.QuestPlay(GMData.DailyQuestData.TYPE.MINERAL, 0, string.Empty, 1, GMData.JOB.NONE);
            }
        }
        /// <summary>
        /// Pays this round's dragonCnt under ID 26002 and counts one mineral quest step.
        /// </summary>
        public void Acquire_Dragon()
        {
            if (_dragonArea.cachedGameObject.activeSelf)
            {
                _dragonArea.cachedGameObject.SetActive(false);
                Transform tampItem = MyUtil.UnityResources.Instantiate<Transform>(_dragonArea.cachedTransform.GetChild(0), _dragonArea.cachedTransform.parent, _dragonArea.cachedTransform.localPosition);
                DrawEffect(tampItem);

                //아이템 추가
                AddItem(26002, dragonCnt);
                // 광물채굴
                GMData.Player.dailyQuestInfo.QuestPlay(GMData.DailyQuestData.TYPE.MINERAL, 0, string.Empty, 1, GMData.JOB.NONE);
            }
        }



        /// <summary>
        /// Fades the clone from opaque to clear while lifting it 10 units over 0.8 seconds. When
        /// the fade ends, it calls EffectDelete on this popup by name, which destroys the clone.
        /// </summary>
        void DrawEffect(Transform obj)
        {
            TweenAlpha tampAlpha = obj.gameObject.AddComponent<TweenAlpha>();
            tampAlpha.duration = 0.8f;
            tampAlpha.from = 1f;
            tampAlpha.to = 0f;
            tampAlpha.callWhenFinished = "EffectDelete";
            tampAlpha.eventReceiver = gameObject;

            TweenPosition tampPos = obj.gameObject.AddComponent<TweenPosition>();
            tampPos.duration = 0.8f;
            tampPos.from = obj.localPosition;
            tampPos.to = tampPos.from;
            tampPos.to.y = tampPos.to.y + 10f;
        }

        private void EffectDelete(TweenAlpha tweenAlpha)
        {
            Destroy(tweenAlpha.gameObject);
        }

        /// <summary>
        /// Closes through the popup manager; Invoke reaches it by name one second after the last
        /// round ends.
        /// </summary>
        private void EndMiniGame()
        {
            Manager.Close();
        }
    }
}
