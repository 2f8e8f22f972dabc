/*
 * Moves a highlight between menu buttons by keyboard or controller. Up and down cycle through gk,
 * and left and right cycle through opr. Each step sends OnHover true to the new pick and false to
 * the rest of that list, and confirm sends OnClick to the highlighted one. currentSelect follows
 * every move, while select only records up/down picks and SetSelect calls.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 上下左右选择
/// </summary>
public class PSNavgate : MonoBehaviour
{
    /// <summary>
    /// NonSerialized keeps this public field out of the inspector and out of saved scene data.
    /// </summary>
    [NonSerialized]
    public GameObject currentSelect;
    private GameObject select;

    public List<GameObject> gk = new List<GameObject>();
    public List<GameObject> opr = new List<GameObject>();

    void Start()
    {

    }

    public void SetSelect(GameObject go)
    {
        currentSelect = select = go;
    }

    public GameObject GetSelect()
    {
        return select;
    }

    void Up()
    {
        if (gk.Count == 0) return;
        int index = gk.FindIndex(i => i == currentSelect);
        // The index wraps: with 3 entries, index 2 goes to 0. When currentSelect is not in gk,
        // FindIndex gives -1, so Up picks the first entry and Down the last.
        int dest = index + 1 >= gk.Count ? 0 : index + 1;
        currentSelect = gk[dest];
        SetSelect(currentSelect);
        SetState(gk);
    }

    void Down()
    {
        if (gk.Count == 0) return;
        int index = gk.FindIndex(i => i == currentSelect);
        int dest = index - 1 < 0 ? gk.Count - 1 : index - 1;
        currentSelect = gk[dest];
        SetSelect(currentSelect);
        SetState(gk);
    }

    void Left()
    {
        int index = opr.FindIndex(i => i == currentSelect);
        int dest = index - 1 < 0 ? opr.Count - 1 : index - 1;
        currentSelect = opr[dest];
        // Left and Right skip SetSelect, so GetSelect still returns the last up/down choice.
        SetState(opr);
    }

    void Right()
    {
        int index = opr.FindIndex(i => i == currentSelect);
        int dest = index + 1 >= opr.Count ? 0 : index + 1;
        currentSelect = opr[dest];
        SetState(opr);
    }

    void Update()
    {
        // Each direction is checked on its own, so several presses in the same frame are all
        // applied, in this order.
        if (CPInput.GetButtonDown(MJKeyCode.UP) || CPInput.GetButtonDown(KeyCode.W))
        {
            Up();
        }

        if (CPInput.GetButtonDown(MJKeyCode.DOWN) || CPInput.GetButtonDown(KeyCode.S))
        {
            Down();
        }

        if (CPInput.GetButtonDown(MJKeyCode.LEFT) || CPInput.GetButtonDown(KeyCode.A))
        {
            Left();
        }

        if (CPInput.GetButtonDown(MJKeyCode.RIGHT) || CPInput.GetButtonDown(KeyCode.D))
        {
            Right();
        }

        if (CPInput.GetButtonDown(MJKeyCode.OK) || CPInput.GetButtonDown(KeyCode.Space))
        {
            if (currentSelect)
            {
                // DontRequireReceiver lets objects with no OnClick handler be skipped without an
                // error.
                currentSelect.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    private void SetState(List<GameObject> target)
    {
        for (int i = 0; i < target.Count; i++)
        {
            bool hover = target[i] == currentSelect;
            // Only the list just navigated is refreshed; the other list keeps whatever hover state
            // it last had.
            target[i].SendMessage("OnHover", hover, SendMessageOptions.DontRequireReceiver);
        }
    }
}
