/*
 * Recipe reward notice: SetData expects a string and passes it as the label's Mix argument; Open
 * and Close only toggle the object, and OK closes through Manager.
 */
using GMData;

namespace Popup
{
    public class GMTakeRecipePopup : GMPopupBase
    {
        public LocalChange itemNameLabel;

        public override void Close()
        {
            gameObject.SetActive(false);
        }

        public override void Open()
        {
            gameObject.SetActive(true);
        }

        public void Clk_OK()
        {
            Manager.Close();
        }

        public override void SetData<T>(T t)
        {
            itemNameLabel.Mix(new string[]{t as string} );
        }
    }
}
