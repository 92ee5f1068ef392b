/*
 * Settings popup that stores three on/off options (sound, push, touch effect) as "Y"/"N" strings
 * in PlayerPrefs and redraws a pair of button sprites for each. A missing key reads as "Y", so
 * every option starts on. OnEnable rebuilds the sprites from the stored values each time the popup
 * is shown, and each ON/OFF handler writes its key and swaps the sprites. The sound and touch
 * handlers also apply the change at once. Open and Close set the scene's action flag and pause or
 * resume party work while the popup is up. The load callback reports the result and, on success,
 * quits the app after setting AppQuitNOSAVE.
 */
using UnityEngine;

namespace Popup
{
	public class GMOptionPopup : GMPopupBase
	{
		/// <summary>
		/// Set to true by LoadComplete right before Application.Quit is called.
		/// </summary>
		public static bool AppQuitNOSAVE = false;

		/// <summary>
		/// Index 0 is the ON button and index 1 the OFF button. SetButtonUI highlights whichever
		/// sprite is passed first.
		/// </summary>
		public UISprite[] soundButton = new UISprite[2];
		public UISprite[] pushButton = new UISprite[2];
		public UISprite[] effectButton = new UISprite[2];

		/// <summary>
		/// Runs on every activation, including through Open and when Manager reactivates this popup
		/// after a popup above it closes.
		/// </summary>
		void OnEnable()
		{
			// Only the exact string "Y" counts as on; any other stored value reads as off.
			bool sound = PlayerPrefs.GetString("OPTION_SOUND", "Y").Equals("Y");
			if (sound)
				SetButtonUI(soundButton[0], soundButton[1]);
			else
				SetButtonUI(soundButton[1], soundButton[0]);

			bool push = PlayerPrefs.GetString("OPTION_PUSH", "Y").Equals("Y");
			if (push)
				SetButtonUI(pushButton[0], pushButton[1]);
			else
				SetButtonUI(pushButton[1], pushButton[0]);

			bool touch = PlayerPrefs.GetString("OPTION_TOUCH_EFFECT", "Y").Equals("Y");
			if (touch)
				SetButtonUI(effectButton[0], effectButton[1]);
			else
				SetButtonUI(effectButton[1], effectButton[0]);
		}

        public void ClkTest()
        {

        }

		public void Clk_Close()
		{
			Manager.Close();
		}

		public override void SetData<T>(T t)
		{
           
		}
				
		/// <summary>
		/// Manager.Close pops this popup and then calls this method, which undoes Open by clearing
		/// isAction and resuming party work.
		/// </summary>
		public override void Close()
		{
			GMSceneManager.SceneMgr.isAction = false;
			GMData.Player.party.SetWork(true);
			gameObject.SetActive(false);
		}
		/// <summary>
		/// Manager calls this after pushing the popup. The party stops working while the options
		/// are open.
		/// </summary>
		public override void Open()
		{
			GMSceneManager.SceneMgr.isAction = true;
			GMData.Player.party.SetWork(false);
			gameObject.SetActive(true);
		}

		public void Clk_Community()
		{
			Application.OpenURL("http://community.example/game-cafe");
		}


        public void Clk_Coupon()
        {
            Manager.Open(POPUP_TYPE.COUPON);
        }

        public void Clk_Save()
		{
        }
		/// <summary>
		/// An error of 0 means success. Any other code is appended to the failure text, so error 3
		/// shows that text followed by "3".
		/// </summary>
		private void SaveCallBack(int error)
		{
			if (error != 0)
			{
				Manager.Open<string>(POPUP_TYPE.TextOk, string.Concat("저장 실패", error));
				return;
			}
			Manager.Open<string>(POPUP_TYPE.TextOk, "성공적으로 저장되었습니다.");
		}

		public void Clk_Load()
		{
		}

		/// <summary>
		/// On failure only the error text is shown. On success a callback popup asks the player to
		/// reconnect, and LoadComplete runs from that popup's callback.
		/// </summary>
		private void LoadCallBack(int error)
		{
			if (error != 0)
			{
				Manager.Open<string>(POPUP_TYPE.TextOk, string.Concat("불러오기 실패", error));
				return;
			}

			// The callback and text are written to the popup's shared static data before it opens,
			// so they must be set first.
			GMTextCallBackPopup.data.callBack = LoadComplete;
			GMTextCallBackPopup.data.Text = "데이터를 새로 적용하기 위해 재접속 해주시기 바랍니다.";
			Manager.Open(POPUP_TYPE.TEXT_OK_CALLBACK);
		}

		/// <summary>
		/// The flag is raised before quitting so it is already true while the app shuts down.
		/// </summary>
		void LoadComplete()
		{
			AppQuitNOSAVE = true;
			Application.Quit();
		}


        public void Clk_SoundON()
        {
            PlayerPrefs.SetString("OPTION_SOUND", "Y");
            // The sound option takes effect immediately by muting or unmuting only the BGM.
            Sound.Manager.SetBGMMute(false);
            SetButtonUI(soundButton[0], soundButton[1]);
        }
		public void Clk_SoundOFF()
        {
            PlayerPrefs.SetString("OPTION_SOUND", "N");
            Sound.Manager.SetBGMMute(true);
            SetButtonUI(soundButton[1], soundButton[0]);
        }


		public void Clk_TouchEffectON()
		{
			PlayerPrefs.SetString("OPTION_TOUCH_EFFECT", "Y");
			// The touch effect is switched through a static flag on GMTouchGodHandUI.
			GMTouchGodHandUI.touchGodHand = true;
			SetButtonUI(effectButton[0], effectButton[1]);
		}
		public void Clk_TouchEffectOFF()
		{
			PlayerPrefs.SetString("OPTION_TOUCH_EFFECT", "N");
			GMTouchGodHandUI.touchGodHand = false;
			SetButtonUI(effectButton[1], effectButton[0]);
		}


		public void Clk_PushON()
		{
			// The push options only store the preference and update the sprites; nothing else
			// changes here.
			PlayerPrefs.SetString("OPTION_PUSH", "Y");
			SetButtonUI(pushButton[0], pushButton[1]);
		}
		public void Clk_PushOFF()
		{
			PlayerPrefs.SetString("OPTION_PUSH", "N");
			SetButtonUI(pushButton[1], pushButton[0]);
		}

		/// <summary>
		/// The selected button gets "UI_BTN_5" and the other gets "UI_BTN_7". The recipe popup uses
		/// the same pair for selected and unselected buttons.
		/// </summary>
		void SetButtonUI(UISprite on, UISprite off)
		{
			on.spriteName = "UI_BTN_5";
			off.spriteName = "UI_BTN_7";
		}
	}
}
