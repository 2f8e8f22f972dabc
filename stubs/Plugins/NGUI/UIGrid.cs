// Stand-in for the NGUI plug-in: layout of children (UIGrid, UITable) and UICenterOnChild.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    public bool repositionNow;
    public Comparison<Transform> onCustomSort;

    void Start() { Reposition(); repositionNow = false; }

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    public List<Transform> GetChildList()
    {
        var list = new List<Transform>();
        foreach (Transform t in transform) if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        if (sorting == Sorting.Custom && onCustomSort != null) list.Sort(onCustomSort);
        else if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        else if (sorting == Sorting.Horizontal) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
        else if (sorting == Sorting.Vertical) list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
        return list;
    }

    public void Reposition()
    {
        int x = 0, y = 0;
        foreach (var t in GetChildList())
        {
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; y++; }
        }
    }
}

public class UITable : MonoBehaviour
{
    public int columns;
    public Vector2 padding = Vector2.zero;
    public bool hideInactive = true;
    public bool repositionNow;

    void Start() { Reposition(); repositionNow = false; }

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    // A child's size is that of the largest widget in its subtree.
    static Vector2 Size(Transform t)
    {
        // NGUI's UITable measures the combined bounds of each child's widgets relative to the
        // table. This stub takes only the largest single widget's width and height, wherever that
        // widget sits.
        var size = Vector2.zero;
        foreach (var w in t.GetComponentsInChildren<UIWidget>(true))
        {
            size.x = Mathf.Max(size.x, w.width);
            size.y = Mathf.Max(size.y, w.height);
        }
        return size;
    }

    public void Reposition()
    {
        var list = new List<Transform>();
        foreach (Transform t in transform) if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        int cols = columns > 0 ? columns : Math.Max(1, list.Count);
        int rows = (list.Count + cols - 1) / cols;
        var colW = new float[cols];
        var rowH = new float[Math.Max(1, rows)];
        for (int i = 0; i < list.Count; i++)
        {
            var s = Size(list[i]);
            colW[i % cols] = Mathf.Max(colW[i % cols], s.x);
            rowH[i / cols] = Mathf.Max(rowH[i / cols], s.y);
        }
        float y = 0f;
        for (int r = 0; r < rows; r++)
        {
            float x = 0f;
            for (int c = 0; c < cols && r * cols + c < list.Count; c++)
            {
                var t = list[r * cols + c];
                t.localPosition = new Vector3(x + padding.x, -(y + padding.y), t.localPosition.z);
                x += colW[c] + padding.x * 2f;
            }
            y += rowH[r] + padding.y * 2f;
        }
    }
}

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public OnCenterCallback onCenter;
    GameObject mCentered;

    public GameObject centeredObject { get { return mCentered; } }

    // Scrolls the panel above so that the target sits at the centre of its clip region.
    public void CenterOn(Transform target)
    {
        if (target == null) return;
        var panel = GetComponentInParent<UIPanel>();
        if (panel != null)
        {
            // This stub moves the panel in one step. NGUI's UICenterOnChild springs the panel
            // there over several frames.
            var pt = panel.transform;
            Vector3 local = pt.InverseTransformPoint(target.position);
            var center = new Vector2(panel.baseClipRegion.x + panel.clipOffset.x, panel.baseClipRegion.y + panel.clipOffset.y);
            var offset = new Vector3(local.x - center.x, local.y - center.y, 0f);
            pt.localPosition -= pt.localRotation * Vector3.Scale(offset, pt.localScale);
            panel.clipOffset += new Vector2(offset.x, offset.y);
        }
        mCentered = target.gameObject;
        if (onCenter != null) onCenter(mCentered);
    }
}
