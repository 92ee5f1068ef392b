/*
 * Yes/no popup base: SetData stores a YesOrNoData, and Clk_OK or Clk_NO closes through Manager,
 * runs the matching callback if one is set and plays the button sound. GMYesNoTextPopup adds a
 * text label filled from YesOrNoTextData.
 */
using GMData;
using System;

namespace Popup
{
    public class YesOrNoData
    {
        public Action OK;
        public Action NO;
    }

    public class GMYesNoPopup : GMPopupBase
    {
        /// <summary>
        /// Null when SetData received a type outside YesOrNoData; the click handlers then only
        /// close and play the sound.
        /// </summary>
        protected YesOrNoData ps;

        public override void Open()
        {
            gameObject.SetActive(true);
        }
        public override void Close()
        {
            gameObject.SetActive(false);
        }

        public override void SetData<T>(T t)
        {
            ps = t as YesOrNoData;
        }

        public void Clk_OK()
        {
            Manager.Close();

            if (ps != null)
            {
                if(ps.OK != null)
                {
                    ps.OK();
                }
            }

            Sound.Manager.PlayEffect("Effect_UI_Button_Ok");
        }
        public void Clk_NO()
        {
            Manager.Close();

            if (ps != null)
            {
                if (ps.NO != null)
                {
                    ps.NO();
                }
            }

            Sound.Manager.PlayEffect("Effect_UI_Button_No");
        }
    }

    public class YesOrNoTextData: YesOrNoData
    {
        public string text;
    }

	public class GMYesNoTextPopup : GMYesNoPopup 
    {
        public UILabel text;

        public override void SetData<T>(T t)
        {
            base.SetData<T>(t);

            // Other YesOrNoData types keep the label's previous text.
            if (ps is YesOrNoTextData)
            {
                YesOrNoTextData textData = ps as YesOrNoTextData;
                text.text = textData.text;
            }
        }
    }
}
