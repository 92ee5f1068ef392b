// Stand-in for NGUI's widgets and panels (UIRect, UIWidget, UIBasicSprite, UISprite, UI2DSprite,
// UILabel, UIPanel, UIRoot, UIProgressBar, UIScrollBar): they keep the state the game sets and reads.
// Nothing is drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public GameObject cachedGameObject { get { return gameObject; } }
    public Transform cachedTransform { get { return transform; } }
    public abstract float alpha { get; set; }

    /// <summary>The nearest UIRect on an object above this one, or null.</summary>
    public UIRect parent
    {
        get
        {
            for (Transform t = transform.parent; t != null; t = t.parent)
            {
                UIRect r = t.GetComponent<UIRect>();
                if (r != null) return r;
            }
            return null;
        }
    }
}

public class UIWidget : UIRect
{
    [SerializeField] Color mColor = Color.white;
    [SerializeField] int mWidth = 100, mHeight = 100;

    public Color color { get { return mColor; } set { mColor = value; } }
    public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
    public int width { get { return mWidth; } set { mWidth = value; } }
    public int height { get { return mHeight; } set { mHeight = value; } }
    public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }
}

public abstract class UIBasicSprite : UIWidget
{
    float mFillAmount = 1f;
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = value < 0f ? 0f : value > 1f ? 1f : value; } }
}

public class UISprite : UIBasicSprite
{
    public string spriteName;
}

public class UI2DSprite : UIBasicSprite
{
    public Sprite sprite2D;
}

public class UILabel : UIWidget
{
    string mText = "";
    /// <summary>Null is kept as an empty string, as in NGUI.</summary>
    public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UIPanel : UIRect
{
    float mAlpha = 1f;
    public int depth;
    public int sortingOrder;
    /// <summary>Clip region: centre (x, y) and size (z, w). A zero size means no clipping.</summary>
    public Vector4 baseClipRegion;

    public override float alpha { get { return mAlpha; } set { mAlpha = value < 0f ? 0f : value > 1f ? 1f : value; } }

    /// <summary>The clip size when clipped, otherwise the screen size.</summary>
    public Vector2 GetViewSize()
    {
        if (baseClipRegion.z > 0f && baseClipRegion.w > 0f) return new Vector2(baseClipRegion.z, baseClipRegion.w);
        return new Vector2(Screen.width, Screen.height);
    }
}

public class UIRoot : MonoBehaviour
{
    public int manualWidth = 1280;
}

public class UIProgressBar : MonoBehaviour
{
    float mValue = 1f;
    public Transform cachedTransform { get { return transform; } }
    /// <summary>Kept within 0..1.</summary>
    public float value { get { return mValue; } set { mValue = value < 0f ? 0f : value > 1f ? 1f : value; } }
}

public class UIScrollBar : UIProgressBar
{
}
