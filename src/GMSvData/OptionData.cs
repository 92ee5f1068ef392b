/*
 * Reads the sound, push and touch-effect switches from PlayerPrefs, treating a missing key as "Y"
 * (on), and applies each one at load; Save stores nothing and returns an empty string.
 */
using UnityEngine;
using Boomlagoon.JSON;



namespace GMSvData
{
    public class OptionData : SaveDataBase
    {

        public OptionData()
        {
        }
        /// <summary>
        /// 옵션 데이타를 불러온다
        /// </summary>
        public override void Load()
        {
            // Any stored value other than exactly "Y" counts as off.
            bool on = PlayerPrefs.GetString("OPTION_SOUND", "Y").Equals("Y");
            Sound.Manager.SetBGMMute(!on);

            bool pushon = PlayerPrefs.GetString("OPTION_PUSH", "Y").Equals("Y");
            TapjoyUnity.Tapjoy.SetPushNotificationDisabled(!pushon);

            bool touchon = PlayerPrefs.GetString("OPTION_TOUCH_EFFECT", "Y").Equals("Y");
            GMTouchGodHandUI.touchGodHand = touchon;
        }

        /// <summary>
        /// 옵션 데이타를 저장한다.
        /// </summary>
        public override string Save()
        {
            return string.Empty;
        }

    }
}
