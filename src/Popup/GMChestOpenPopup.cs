/*
 * Runs the chest-choice screen. SetData gives each chest a random grade and maybe a free-by-ad
 * flag from the rate table, and an on-screen countdown closes the popup unless the player acts. A
 * chest opened with a key rolls its rewards at once, while one opened through an ad rolls them
 * only after a completed video. Either way, SetItem rolls that grade's reward table and opens the
 * chest list popup with the results. A separate key ad grants three keys and refreshes every
 * chest, and Open sets isAction and stops party work while Close reverses both.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Popup
{
    public class GMChestOpenPopup : GMPopupBase
    {
        /// <summary>
        /// Rate table from SetData; index j here is the grade passed to SetGrade.
        /// </summary>
        private GMData.ChestReatData[] rate;
        public GMChestUI[] chest;
        public LocalChange autoClose;

        public GameObject KeyADSButtonObj;
        public const int COIN_ID = 26001;
        public const int DRAGON_ID = 26002;
        public const int KEY_ID = 26003;
        public const int POTION_ID = 26004;

        private List<ChestPopupListData> ChestItemList = new List<ChestPopupListData>();

        private int clkGrade;

        private GMChestUI obj_showing_ads_now_ = null;

        public override void SetData<T>(T t)
        {
            rate = t as GMData.ChestReatData[];

            if (rate != null)
            {
                for (int i = 0; i < chest.Length; i++)
                {
                    // Each chest draws 0–99 and walks the running sum of Rate, taking the first
                    // grade whose sum reaches the draw. Rates {60, 30, 10} with draw 75 give sums
                    // 60 and 90, so grade 1; a draw of 60 gives grade 0. A draw no sum reaches
                    // leaves the grade unchanged.
                    int numBox = UnityEngine.Random.Range(0, 100);
                    int numFree = UnityEngine.Random.Range(0, 100);                    

                    float cntBox = 0f;

                    for (int j = 0; j < rate.Length; j++)
                    {
                        cntBox = cntBox + rate[j].Rate;

                        if (numBox <= cntBox)
                        {
                            chest[i].SetGrade(j);
                            break;
                        }
                    }
                    
                    float cntFree = 0f;

                    // Free is cleared first and considered only when the gift-video interval
                    // allows it and an ad is ready. The same running-sum walk then sets it as soon
                    // as any cumulative Free reaches numFree.
                    chest[i].SetFree(false);

                    if (AdsIntervalManager.Instance.isItPossibleToShowAds(eIntervalType.R_Video_Gift)) {
                        if (OneWayManager.Instance.isReadyToShow()) {
                            for (int j = 0; j < rate.Length; j++) {
                                cntFree = cntFree + rate[j].Free;

                                if (numFree <= cntFree) {
                                    chest[i].SetFree (true);
                                    break;
                                }
                            }
                        }
                    }

                    chest[i].BoxRefresh();                    
                }
            }

            // The key-ad button depends only on ad readiness, not on the interval check.
            RefreshKeyAds ();


        }

        public void RefreshKeyAds() {            
            KeyADSButtonObj.SetActive(OneWayManager.Instance.isReadyToShow());
        }

        /// <summary>
        /// Shared by OnEnable, AutoCloseCoroutine and the click handlers; clearing isAutoTimeClose
        /// stops the countdown from closing the popup.
        /// </summary>
        bool isAutoTimeClose = true;
        float autoSec = 3f;

        public override void Open()
        {
            GMSceneManager.SceneMgr.isAction = true;
            GMData.Player.party.SetWork(false);
            gameObject.SetActive(true);
            transform.localScale = Vector3.zero;
            TweenScale.Begin(gameObject , 0.2f , Vector3.one);
        }

        /// <summary>
        /// Runs on each activation and again in each ad callback: it restarts the countdown at 30
        /// seconds and starts a new AutoCloseCoroutine.
        /// </summary>
        void OnEnable()
        {
            isAutoTimeClose = true;
            autoSec = 30f;

            autoClose.Mix(new string[] { autoSec.ToString() });

            StartCoroutine (AutoCloseCoroutine ());            
        }

        private IEnumerator AutoCloseCoroutine()
        {

            // Ticks once a second and updates the label through Mix; the popup closes only if the
            // count reaches 0 while isAutoTimeClose is still true.
            while (autoSec > 0.0f && isAutoTimeClose) {
                yield return new WaitForSeconds (1f);

                autoSec--;

                autoClose.Mix(new string[] { autoSec.ToString() });
            }


            if (isAutoTimeClose) {
                Clk_Close ();
            }



        }

        public void Clk_Close()
        {
            // Closing also saves the user data.
            Manager.Close();

			GMSvData.UserSaveData.Save ();
        }

        public void Clk_ADS()
        {
            // The countdown stops even if no ad is shown. In the ad callback, OnEnable restarts
            // the countdown whatever the state; only "COMPLETED" grants the key reward and
            // refreshes the key-video interval.
            isAutoTimeClose = false;            

            if (AdsIntervalManager.Instance.isItPossibleToShowAds(eIntervalType.R_Video_Key)) {
                if (OneWayManager.Instance.isReadyToShow ()) {                    

                    AdsIntervalManager.Instance.PauseNow ();

                    OneWayManager.ShowAds (2, delegate(string _placement, string _state) {                    
                        OnEnable();
                        if (_state == "COMPLETED") {
                            BoxADSResult_KEY_ADColony ();
                            AdsIntervalManager.Instance.RefreshAdsInterval(eIntervalType.R_Video_Key);
                            DukeManager.Instance.WatchRewardKeyVideo();
                        }
                    });
                }
            }

        }

        public override void Close()
        {
            GMSceneManager.SceneMgr.isAction = false;
            GMData.Player.party.DwarfWorkPlay();            
            gameObject.SetActive(false);
        }
        public void OnOpenChest_Key(int boxGrade)
        {
            isAutoTimeClose = false;
            SetItem(boxGrade);
        }

        public void OnOpenChest_ADS(int boxGrade , GMChestUI _obj)
        {
            // The chest and its grade are stored because the ad result arrives later in the
            // callback. A completed video rolls rewards for clkGrade; any other state releases the
            // stored chest.
            obj_showing_ads_now_ = _obj;
            isAutoTimeClose = false;
            clkGrade = boxGrade;

            if (AdsIntervalManager.Instance.isItPossibleToShowAds(eIntervalType.R_Video_Gift)) {
                if (OneWayManager.Instance.isReadyToShow ()) {
                    
                    AdsIntervalManager.Instance.PauseNow ();

                    OneWayManager.ShowAds (1, delegate(string _placement, string _state) {                        
                        OnEnable();
                        if (_state == "COMPLETED") {
                            BoxADSResult_BOX_ADColony ();
                            AdsIntervalManager.Instance.RefreshAdsInterval(eIntervalType.R_Video_Gift);
                            DukeManager.Instance.WatchRewardGiftVideo();
                        }
                        else {
							obj_showing_ads_now_.SetReleaseBox();
							obj_showing_ads_now_ = null;
                        }
                    });
                }
            }
        }

        public void SetItem(int grade)
        {
            ChestItemList.Clear();

            // The reward table is MASS_1 plus the grade, so grades map to consecutive MASS_TYPE
            // values. Each entry is kept on its own with Rate percent chance: a draw of 0–99 below
            // Rate, so Rate 100 is always kept and Rate 0 never.
            GMData.MaterialMassData ItemData = GMDBData.instance._materialMassLoader.FindItem(GMData.MASS_TYPE.MASS_1+grade);
            if (ItemData != null)
            {
                for (int i = 0; i < ItemData.itemData.Count; i++)
                {

                    if (UnityEngine.Random.Range(0, 100) < ItemData.itemData[i].Rate)
                    {
                        ChestPopupListData popup = new ChestPopupListData();
                        // These four IDs become a random Equip item, passing 1 to 4 to
                        // GetRandomItem; any other ID is used as it stands.
                        switch (ItemData.itemData[i].item)
                        {
                            case 26201:
                                popup.ID = GMDBData.instance._itemLoader.GetRandomItem(GMData.TYPE.Equip, 1);
                                break;                          
                            case 26202:
                                popup.ID = GMDBData.instance._itemLoader.GetRandomItem(GMData.TYPE.Equip, 2);
                                break;
                            case 26203:
                                popup.ID = GMDBData.instance._itemLoader.GetRandomItem(GMData.TYPE.Equip, 3);
                                break;
                            case 26204:
                                popup.ID = GMDBData.instance._itemLoader.GetRandomItem(GMData.TYPE.Equip, 4);
                                break;
                            default:
                                popup.ID = ItemData.itemData[i].item;
                                break;
                        }

                        // Random.Range with ints excludes the upper bound, hence the +1; min 2 and
                        // max 4 can yield 2, 3 or 4.
                        popup.CNT = UnityEngine.Random.Range(ItemData.itemData[i].quanMin, ItemData.itemData[i].quanMax + 1);
                        ChestItemList.Add(popup);
                    }
                }
            }            

			// Opens the list popup even when no entry passed its roll, with an empty array.
			Manager.Open<ChestPopupListData[]>(POPUP_TYPE.CHESTListPopup, ChestItemList.ToArray());
        }

        private void BoxADSResult_KEY_ADColony()
        {
			// The key-ad reward adds three keys, hides the key-ad button and refreshes every
			// chest's display.
			GMData.Player.KEY.Take(3);
            KeyADSButtonObj.SetActive(false);
            BoxAllRefresh();
        } 

        private void BoxADSResult_BOX_ADColony()
        {
            SetItem(clkGrade);
        }

        public void BoxAllRefresh()
        {
            for (int i = 0; i < chest.Length; i++)
            {
                chest[i].BoxRefresh();
            }
        }
    }
}
