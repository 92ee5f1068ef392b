/*
 * Quit confirmation built on the yes/no popup. Awake sets Quit as the OK action, and time is
 * paused while the popup is open.
 */
using UnityEngine;
using GMData;

namespace Popup
{
    public class GMExitPopup : GMYesNoPopup
    {
        private YesOrNoData data = new YesOrNoData();

        private void Awake()
        {
            data.OK = new System.Action(Quit);
            SetData<YesOrNoData>(data);
        }

        private void Quit()
        {
            // 튜토리얼을 다 안했으면 자동세이브 안함
            if (GMOptionPopup.AppQuitNOSAVE ==false && GMTutorialManager.TutoriaSaveID >= 7 && GMData.Player.isTutorialOpen == false)
            {
                // Saves only when the no-save option is off, the tutorial save ID has reached 7
                // and the tutorial is not open; otherwise the app quits without saving.
                GMSvData.UserSaveData.Save();
            }

            Application.Quit();
        }

        public override void Open()
        {
            base.Open();
            // Time.timeScale 0 freezes time-scaled updates; only Close sets it back to 1.
            Time.timeScale = 0;
        }

        public override void Close()
        {
            base.Close();
            Time.timeScale = 1;
        }
    }
}
