/*
 * Item reward popup that, after the base Open lays out the items, also shows the static Message
 * text in its label.
 */
using UnityEngine;

namespace Popup
{
    public class GMTakeItemMessagePopup : GMTakeItemPopup
    {
        public UILabel textMessageLabel;
        public static string Message = string.Empty;
        public override void Open()
        {
            base.Open();

            textMessageLabel.text = Message;
        }
    }
}
