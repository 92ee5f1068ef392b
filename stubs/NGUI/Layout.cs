// Stand-in for NGUI's layout and drag helpers (UIGrid, UIScrollView, UIDragScrollView, SpringPanel,
// UICamera.MouseOrTouch, UIDragDropItem) and NGUITools. Positions are local positions; nothing is drawn.
using UnityEngine;

public static class NGUITools
{
    /// <summary>The topmost object above go (go itself when it has no parent).</summary>
    public static GameObject GetRoot(GameObject go)
    {
        Transform t = go.transform;
        while (t.parent != null) t = t.parent;
        return t.gameObject;
    }

    /// <summary>Random integer with both bounds included.</summary>
    public static int RandomRange(int min, int max)
    {
        if (min == max) return min;
        return Random.Range(min, max + 1);
    }
}

/// <summary>Lays out its active children in rows of maxPerLine (0 = one row), left to right, top to bottom.</summary>
public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine = 0;

    /// <summary>Lays the children out at the next frame (a released drag item asks for this, as in NGUI).</summary>
    public bool repositionNow = false;

    void Start() { Reposition(); }

    void Update() { if (repositionNow) { repositionNow = false; Reposition(); } }

    public void Reposition()
    {
        int x = 0, y = 0;
        Transform t = transform;
        for (int i = 0; i < t.childCount; ++i)
        {
            Transform c = t.GetChild(i);
            if (!c.gameObject.activeSelf) continue;
            c.localPosition = new Vector3(cellWidth * x, -cellHeight * y, c.localPosition.z);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
    }
}

/// <summary>ResetPosition moves the scrolled panel back to where it stood when the view woke.</summary>
public class UIScrollView : MonoBehaviour
{
    Vector3 mStart;
    bool mHasStart;

    void Awake() { mStart = transform.localPosition; mHasStart = true; }

    public void ResetPosition()
    {
        if (!mHasStart) Awake();
        SpringPanel sp = GetComponent<SpringPanel>();
        if (sp != null) sp.enabled = false;
        transform.localPosition = mStart;
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

/// <summary>While enabled, eases its object's local position toward target, then snaps and turns off.</summary>
public class SpringPanel : MonoBehaviour
{
    public Vector3 target = Vector3.zero;
    public float strength = 10f;

    void Update()
    {
        Vector3 d = target - transform.localPosition;
        if (d.x * d.x + d.y * d.y + d.z * d.z < 0.0001f)
        {
            transform.localPosition = target;
            enabled = false;
            return;
        }
        float k = 1f - (float)System.Math.Exp(-strength * Time.deltaTime);
        transform.localPosition = transform.localPosition + d * k;
    }
}

public class UICamera : MonoBehaviour
{
    /// <summary>One touch or the mouse; current is the object it acts on (the dragged clone while dragging).</summary>
    public class MouseOrTouch
    {
        public GameObject current;
    }
}

/// <summary>
/// Drag protocol: StartDragging (a clone is made first, through OnClone, when cloneOnDrag is set)
/// calls OnDragDropStart on the dragged item and returns it; StopDragging(surface) calls
/// OnDragDropRelease(surface). A released clone is destroyed; a released original goes back under
/// its parent and that parent's grid is laid out again.
/// </summary>
public class UIDragDropItem : MonoBehaviour
{
    public bool cloneOnDrag = false;

    protected Transform mTrans;
    protected Transform mParent;
    protected UICamera.MouseOrTouch mTouch;
    protected bool mDragging;

    protected virtual void Start() { mTrans = transform; }

    /// <summary>Begins a drag (host: on press-and-move). Returns the item being dragged, or null if one already is.</summary>
    public UIDragDropItem StartDragging()
    {
        if (mDragging) return null;
        if (mTrans == null) Start();
        if (mTouch == null) mTouch = new UICamera.MouseOrTouch();
        if (!cloneOnDrag)
        {
            mTouch.current = gameObject;
            mDragging = true;
            OnDragDropStart();
            return this;
        }
        GameObject clone = Instantiate(gameObject);
        clone.transform.parent = mTrans.parent;
        clone.transform.localPosition = mTrans.localPosition;
        clone.transform.localScale = mTrans.localScale;
        mTouch.current = clone;
        UIDragDropItem item = clone.GetComponent<UIDragDropItem>();
        item.mTouch = mTouch;
        item.mDragging = true;
        item.Start();
        item.OnClone(gameObject);
        item.OnDragDropStart();
        mTouch = null;
        return item;
    }

    /// <summary>Ends the drag over surface (the object under the release point, or null).</summary>
    public void StopDragging(GameObject surface)
    {
        if (!mDragging) return;
        mDragging = false;
        if (surface != null) mTrans.position = surface.transform.position;
        OnDragDropRelease(surface);
    }

    protected virtual void OnClone(GameObject original) { }

    protected virtual void OnDragDropStart()
    {
        mParent = mTrans.parent;
        Vector3 pos = mTrans.localPosition;
        pos.z = 0f;
        mTrans.localPosition = pos;
    }

    protected virtual void OnDragDropRelease(GameObject surface)
    {
        if (cloneOnDrag) { Destroy(gameObject); return; }
        mTrans.parent = mParent;
        UIGrid grid = mParent != null ? mParent.GetComponentInParent<UIGrid>() : null;
        if (grid != null) grid.repositionNow = true;
    }
}
