// Stand-in for NGUI's layout and scrolling: UIPanel (a clip region), UIScrollView (content moved by
// a drag, bounds of its widgets), UIGrid and UITable (children laid out in cells). Positions are
// plain values; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
    public enum Clipping
    {
        None,
        TextureMask,
        SoftClip,
        ConstrainButDontClip
    }

    [SerializeField] Vector4 mClipRange = new Vector4(0, 0, 1280, 720);
    [SerializeField] Vector2 mClipOffset;

    public int depth { get; set; }
    public int sortingOrder { get; set; }
    public Clipping clipping { get; set; } = Clipping.SoftClip;

    /// <summary>Centre x, y and size z, w of the visible area.</summary>
    public Vector4 baseClipRegion
    {
        get { return mClipRange; }
        set { mClipRange = value; }
    }

    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set { mClipOffset = value; }
    }

    public Vector4 finalClipRegion
    {
        get { return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w); }
    }

    /// <summary>
    /// How far the span [min, max] must move to lie inside the visible area on each axis (0 when
    /// it does; a span larger than the area only needs to cover it).
    /// </summary>
    public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
    {
        Vector4 region = finalClipRegion;
        return new Vector3(Constrain(min.x, max.x, region.x - region.z / 2, region.x + region.z / 2),
            Constrain(min.y, max.y, region.y - region.w / 2, region.y + region.w / 2), 0);
    }

    static float Constrain(float low, float high, float area_low, float area_high)
    {
        if (high - low > area_high - area_low)
        {
            if (low > area_low)
            {
                return area_low - low;
            }
            return high < area_high ? area_high - high : 0;
        }
        if (low < area_low)
        {
            return area_low - low;
        }
        return high > area_high ? area_high - high : 0;
    }

    public void Refresh()
    {
    }

    public static void RebuildAllDrawCalls()
    {
    }
}

public class UIScrollView : MonoBehaviour
{
    public enum Movement
    {
        Horizontal,
        Vertical,
        Unrestricted,
        Custom
    }

    public delegate void OnDragNotification();

    public Movement movement = Movement.Vertical;
    public OnDragNotification onDragStarted;
    public OnDragNotification onDragFinished;
    public OnDragNotification onStoppedMoving;
    public Vector3 currentMomentum { get; set; }

    public UIPanel panel
    {
        get { return GetComponent<UIPanel>(); }
    }

    /// <summary>The bounds of the active widgets under the view, in its own space.</summary>
    public Bounds bounds
    {
        get
        {
            bool any = false;
            Bounds b = new Bounds(Vector3.zero, Vector3.zero);
            foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
            {
                Vector3 p = w.transform.position - transform.position;
                Vector3 half = new Vector3(w.width / 2f, w.height / 2f, 0);
                if (!any)
                {
                    b = new Bounds(p, Vector3.zero);
                    any = true;
                }
                b.Encapsulate(p - half);
                b.Encapsulate(p + half);
            }
            return b;
        }
    }

    /// <summary>A drag moves the content with the finger; the visible area moves the other way.</summary>
    public void MoveRelative(Vector3 relative)
    {
        if (movement == Movement.Horizontal)
        {
            relative.y = 0;
        }
        else if (movement == Movement.Vertical)
        {
            relative.x = 0;
        }
        transform.localPosition += relative;
        UIPanel p = panel;
        if (p != null)
        {
            p.clipOffset -= new Vector2(relative.x, relative.y);
        }
    }

    /// <summary>A finger drag by delta, then its end (what the `drag` command does).</summary>
    public void Drag(Vector2 delta)
    {
        onDragStarted?.Invoke();
        MoveRelative(delta);
        onDragFinished?.Invoke();
    }

    public void ResetPosition()
    {
        UIPanel p = panel;
        if (p != null)
        {
            transform.localPosition -= new Vector3(-p.clipOffset.x, -p.clipOffset.y, 0);
            p.clipOffset = Vector2.zero;
        }
    }

    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
    }

    public void RestrictWithinBounds(bool instant)
    {
    }

    public void UpdatePosition()
    {
    }

    public void UpdateScrollbars(bool recalculateBounds)
    {
    }

    public void InvalidateBounds()
    {
    }
}

/// <summary>What UIGrid and UITable share: the children they lay out.</summary>
public class UIWidgetContainer : MonoBehaviour
{
    public bool hideInactive = true;

    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        foreach (Transform child in transform)
        {
            if (!hideInactive || child.gameObject.activeSelf)
            {
                list.Add(child);
            }
        }
        return list;
    }
}

/// <summary>Lays its active children out in cells, one a row, when asked to.</summary>
public class UIGrid : UIWidgetContainer
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
        CellSnap
    }

    public Arrangement arrangement = Arrangement.Vertical;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool repositionNow;
    public bool sorting;

    public void AddChild(Transform trans)
    {
        AddChild(trans, true);
    }

    public void AddChild(Transform trans, bool sort)
    {
        if (trans != null)
        {
            trans.parent = transform;
            Reposition();
        }
    }

    public bool RemoveChild(Transform t)
    {
        if (t != null && t.parent == transform)
        {
            t.parent = null;
            Reposition();
            return true;
        }
        return false;
    }

    public void Reposition()
    {
        repositionNow = false;
        List<Transform> list = GetChildList();
        int per_line = maxPerLine > 0 ? maxPerLine : int.MaxValue;
        for (int i = 0; i < list.Count; i++)
        {
            int along = i % per_line;
            int across = i / per_line;
            list[i].localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(along * cellWidth, -across * cellHeight, 0)
                : new Vector3(across * cellWidth, -along * cellHeight, 0);
        }
    }

    void Update()
    {
        if (repositionNow)
        {
            Reposition();
        }
    }
}

public class UITable : UIWidgetContainer
{
    public int columns;
    public Vector2 padding;
    public bool repositionNow;
    public float rowHeight = 100f;

    public void Reposition()
    {
        repositionNow = false;
        List<Transform> list = GetChildList();
        for (int i = 0; i < list.Count; i++)
        {
            list[i].localPosition = new Vector3(0, -i * (rowHeight + padding.y), 0);
        }
    }

    void Update()
    {
        if (repositionNow)
        {
            Reposition();
        }
    }
}
