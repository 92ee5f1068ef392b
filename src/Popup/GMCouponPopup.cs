/*
 * Collects a coupon code and hands it to the coupon component when submitted. Open and Close
 * switch the GameObject on and off, Clk_Close goes through Manager, and SetData ignores its
 * argument.
 */
using UnityEngine;

namespace Popup
{
    /// <summary>
    /// Passes the entered text unchanged to the LorralioCoupon component on the same object.
    /// </summary>
    public class GMCouponPopup : GMPopupBase
    {
        public UILabel label;
        private LorralioCoupon couponHandler;

        private void Awake()
        {
            // Found once in Awake, so the coupon component must already be on this GameObject.
            couponHandler = GetComponent<LorralioCoupon>();
        }

        public void OnSubmit()
        {
            couponHandler.OnUseCoupon(label.text);
        }

        public override void Close()
        {
            gameObject.SetActive(false);
        }

        public override void Open()
        {
            gameObject.SetActive(true);
        }

        public void Clk_Close()
        {
            Manager.Close();
        }

        public override void SetData<T>(T t)
        {
            
        }
    }
}
