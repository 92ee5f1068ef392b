/*
 * Message popup that uses its data as a UI localization key and closes through Manager on OK.
 */
namespace Popup
{
    public class GMMessagePopup : GMPopupBase
    {
        public LocalChange _text;

        public override void Close()
        {
            gameObject.SetActive(false);
        }

        public override void Open()
        {
            gameObject.SetActive(true);
        }

        public override void SetData<T>(T t)
        {
            // Data that is not a string becomes null before it reaches SetID.
            var text = t as string;
            _text.SetID(text, LocalChange.LocalTarget.UI);
        }

        public void Clk_OK()
        {
            Manager.Close();
        }
    }
}
