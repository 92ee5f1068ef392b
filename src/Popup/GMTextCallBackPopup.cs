/*
 * Text popup driven by the static data: callers set Text and callBack before opening, Open copies
 * Text to the label, and Close hides the popup and then runs callBack. SetData ignores its
 * argument.
 */
using System;

namespace Popup
{
    public class CallbackPopupData
    {
        public System.Action callBack;
        public string Text = string.Empty;
    }

    public class GMTextCallBackPopup : GMPopupBase
    {
        public static CallbackPopupData data = new CallbackPopupData();
        public UILabel label;

        public override void Close()
        {
            gameObject.SetActive(false);

            if (data.callBack != null)
            {
                data.callBack();
            }
            
        }

        public override void Open()
        {
            label.text = data.Text;
            gameObject.SetActive(true);
        }

        public void Clk_OK()
        {
            Manager.Close();
        }

        public override void SetData<T>(T t)
        {
        }
    }
}
