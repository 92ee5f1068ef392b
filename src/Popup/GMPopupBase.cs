/*
 * Abstract popup that Manager stacks, calling Open and Close, plus SetData for popups opened with
 * data.
 */
using UnityEngine;

namespace Popup
{
    public abstract class GMPopupBase : MonoBehaviour
    {
        public POPUP_TYPE _popupType;
        public UIPanel _panel;
        public bool EscapeKey = true;

        public abstract void Open();
        public abstract void Close();

        public abstract void SetData<T>(T t);
    }
}
