/*
 * Base single-button popup: Open and Close switch the GameObject on and off, SetData ignores its
 * data, and Clk_OK asks Manager to close. Subclasses override SetData to fill in their content.
 */
namespace Popup
{
    public class GMOKPopup : GMPopupBase
    {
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
        }

        public void Clk_OK()
        {
            Manager.Close();
        }
    }
}
