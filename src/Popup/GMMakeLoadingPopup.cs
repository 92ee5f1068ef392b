/*
 * OK popup that ignores its data and keeps GMOKPopup's open, close and OK handling.
 */
namespace Popup
{
    public class GMMakeLoadingPopup : GMOKPopup
    {
        public override void SetData<T>(T t)
        {
        }
    }
}
