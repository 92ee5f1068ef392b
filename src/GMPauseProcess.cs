/*
 * On resume, clears a pause that a rewarded video caused. Otherwise, if an ad is loaded and the
 * resume interval allows it, shows the ad and restarts that interval.
 */
using UnityEngine;

public class GMPauseProcess : MonoBehaviour {

    private int lastPaused = 0; 

	void OnApplicationPause (bool paused) {

	  if (paused) // We are paused
	  {
	  }
	  else // Un paused.
	  {
		if(AdsIntervalManager.Instance.isPauseByReward()) {
			AdsIntervalManager.Instance.ClearPauseInformation();
		} else if(CBAdsManager.Instance.isReady() && AdsIntervalManager.Instance.isItPossibleToShowAds(eIntervalType.Full_Resume)) {
			CBAdsManager.Instance.Show();
			AdsIntervalManager.Instance.RefreshAdsInterval(eIntervalType.Full_Resume);
		}
	 }
	}

}
