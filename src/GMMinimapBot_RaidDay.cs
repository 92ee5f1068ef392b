/*
 * One day cell of the raid calendar: background brightness marks today, and SetSlot fills the
 * icon, tier frame and count label.
 */
using UnityEngine;

public class GMMinimapBot_RaidDay : MonoBehaviour
{

    public static Color ActivateColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    /// <summary>
    /// Half-bright, half-transparent grey used for days other than today.
    /// </summary>
    public static Color DeactivateColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);

    public UISprite bgSprite;
    public UILabel upLabel;
    public UILabel downLabel;
    public UISprite iconSprite;
    public UISprite tierSprite;


    public void OnActivate()
    {
        bgSprite.color = ActivateColor;
    }


    public void OnDeactivate()
    {
        bgSprite.color = DeactivateColor;
    }

    /// <summary>
    /// An empty icon hides the icon and leaves the background and tier sprites as they were. A
    /// count of 0 or less hides the lower label, while 2 shows x2.
    /// </summary>
    public void SetSlot(string icon, int count,int tier)
    {
        if (string.IsNullOrEmpty(icon))
        {
            iconSprite.gameObject.SetActive(false);
        }
        else
        {
            iconSprite.spriteName = icon;
            bgSprite.spriteName = MyUtil.GMConst.GMConstData.GetTierBGSpriteName_M(tier);
            tierSprite.spriteName = MyUtil.GMConst.GMConstData.GetTierLineSpriteName(tier);
        }

        if (count > 0)
        {
            downLabel.text = "x" + count;
        }
        else
        {
            downLabel.gameObject.SetActive(false);

        }
    }
}
