/*
 * OK popup that looks up NoticeData's textData as a UI localization key; the data passed in must
 * be a NoticeData.
 */
using MyUtil;

namespace Popup
{
    public class GMNoticePopup : GMOKPopup
    {
        public LocalChange textLabel;

        public override void SetData<T>(T t)
        {
            NoticeData data = t as NoticeData;
            textLabel.SetID(data.textData, LocalChange.LocalTarget.UI);
        }
    }

    public class NoticeData
    {
        public string textData = string.Empty;
    }
}
