/*
 * Replaces every row after the first in the current view's Navigate grid with a single row holding
 * all buyList entries, in list order.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemBuy:MonoBehaviour
{
    public List<GameObject> buyList;

    public void Init()
    {
        Navigate navigate = ViewManager.Ins.GetCurrentView().GetComponent<Navigate>();
        navigate.RemoveRows();
        ListWrapper row = new ListWrapper() { cells = new List<GameObject>() };
        for (int i = 0; i < buyList.Count; i++)
        {
            row.cells.Add(buyList[i]);
        }
        navigate.AddRow(row);
    }
}
