/*
 * Info popup for a legend package. When opened it fills its price label from the payment connector
 * for one fixed SKU, and on OK it closes through Manager and runs the static OKFunc once.
 */
using GMData;
using System;
using Belbevio;

namespace Popup
{
    public class GMShopLegendInfoPopup : GMPopupBase
    {
        public UILabel obj_price_label_;

        public static Action OKFunc = null;

        public override void Close()
        {
            gameObject.SetActive(false);
        }

        public override void Open()
        {
            gameObject.SetActive(true);
            string sku = "com.meldeto.dwarflikegold.lg_package_1";
            obj_price_label_.text = XsollaConnector.Instance.vc_packages_[sku].price_.ToString() + " 元";
        }

        public override void SetData<T>(T t)
        {
        }

        public void Clk_Close()
        {
            Manager.Close();
        }

        public void Clk_OK()
        {
            Clk_Close();
            if (OKFunc != null)
            {
                OKFunc();
            }
            // Cleared after the call, so a later OK without a new OKFunc does nothing.
            OKFunc = null;
        }
    }
}
