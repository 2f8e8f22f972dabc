/*
 * Moves a highlight around a grid of UI objects using the stick, the WASD keys and Space, and
 * forwards confirm presses to the highlighted object. Rows are ListWrapper entries in btngrid, and
 * ptr holds the selected row and cell. Every move recomputes ptr with wrap-around, and then
 * SetState sends OnHover to each cell. CPInput turns the Horizontal and Vertical axes into
 * per-frame direction presses by stamping frame numbers into a shared static table, which its
 * query methods compare with Time.frameCount.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Navigate : MonoBehaviour
{
    public List<ListWrapper> btngrid;

    /// <summary>
    /// Cursor position: row indexes btngrid, and cell indexes that row's cells.
    /// </summary>
    class table
    {
        public int row;
        public int cell;
    }

    table ptr;
    public void OnEnable()
    {
        // Re-enabling always returns the highlight to the first cell of the first row.
        this.ptr = new table();
        this.ptr.row = 0;
        this.ptr.cell = 0;
        SetState();
    }

    void Left()
    {
        // Left and Right wrap within the current row, so moving left from cell 0 of a 4-cell row
        // lands on cell 3.
        ptr.cell = ptr.cell -1 < 0 ? btngrid[ptr.row].cells.Count - 1 : ptr.cell-1;
        SetState();
    }
    void Right()
    {
        ptr.cell = ptr.cell + 1 < btngrid[ptr.row].cells.Count ? ptr.cell + 1 : 0;
        SetState();
    }
    void Up()
    {
        ptr.row = ptr.row - 1 < 0 ? btngrid.Count-1 : ptr.row - 1;
        // The cell is clamped to the new row's last index; for example, cell 3 moving into a
        // 2-cell row becomes cell 1, and an empty row gives -1.
        ptr.cell = ptr.cell < btngrid[ptr.row].cells.Count ? ptr.cell : btngrid[ptr.row].cells.Count - 1;
        SetState();
    }
    void Down()
    {
        ptr.row = ptr.row + 1 < btngrid.Count ? ptr.row + 1 : 0;
        ptr.cell = ptr.cell < btngrid[ptr.row].cells.Count ? ptr.cell : btngrid[ptr.row].cells.Count - 1;
        SetState();
    }

    public void AddRow(ListWrapper wrapper)
    {
        btngrid.Add(wrapper);
    }

    public void AddRange(List<ListWrapper>wrapper)
    {
        btngrid.AddRange(wrapper);
    }

    public void RemoveRows()
    {
        // Keeps only the first row. btngrid must hold at least one row, since an empty list gives
        // a count of -1 and RemoveRange throws.
        btngrid.RemoveRange(1,btngrid.Count-1);
    }

    public void RemoveAll()
    {
        btngrid.Clear();
    }

    public void RemoveRow()
    {

    }

    private void SetState()
    {
        for(int y = 0; y < btngrid.Count; y++) 
        {
            for(int x = 0; x < btngrid[y].cells.Count; x++) 
            {
                // Each cell is wrapped separately, so a failing OnHover handler is logged without
                // stopping the other cells.
                try
                {
                    bool hover = (y == ptr.row) && (x == ptr.cell);
                    GameObject cell = btngrid[y].cells[x];
                    if (cell)
                    {
                        cell.SendMessage("OnHover", hover, SendMessageOptions.DontRequireReceiver);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    void Update()
    {

        // Stick directions reach here only if CPInput.CPLoop has already run this frame, as
        // InputEvent.Update does; keyboard keys are read directly.
        if (CPInput.GetButtonDown(MJKeyCode.UP) || Input.GetKeyDown(KeyCode.W))
        {
            Up();
        }
        if (CPInput.GetButtonDown(MJKeyCode.DOWN) || Input.GetKeyDown(KeyCode.S))
        {
            Down();
        }
        if (CPInput.GetButtonDown(MJKeyCode.LEFT) || Input.GetKeyDown(KeyCode.A))
        {
            Left();
        }
        if (CPInput.GetButtonDown(MJKeyCode.RIGHT) || Input.GetKeyDown(KeyCode.D))
        {
            Right();
        }
        if (CPInput.GetButtonDown(MJKeyCode.OK) || Input.GetKeyDown(KeyCode.Space))
        {
            // The highlighted cell receives OnClick with false as its argument.
            btngrid[ptr.row].cells[ptr.cell].SendMessage("OnClick", false, SendMessageOptions.DontRequireReceiver);
        }
    }
}

/// <summary>
/// Wraps one row so the grid can be a serialized list of rows, since Unity does not serialize a
/// list of lists directly.
/// </summary>
[System.Serializable]
public class ListWrapper
{
    public List<GameObject> cells;
}

public class CPInput
{
    MJKeyCode currentKey;
    /// <summary>
    /// Shared by all CPInput instances. Only None and the four directions are entered, so other
    /// keys never report stick presses.
    /// </summary>
    public static Dictionary<MJKeyCode, Button> buttonDic;
    static CPInput()
    {
        buttonDic = new Dictionary<MJKeyCode, Button>();
        buttonDic.Add(MJKeyCode.None, new Button { code = MJKeyCode.None });
        buttonDic.Add(MJKeyCode.LEFT, new Button { code = MJKeyCode.LEFT });
        buttonDic.Add(MJKeyCode.RIGHT, new Button { code = MJKeyCode.RIGHT });
        buttonDic.Add(MJKeyCode.UP, new Button { code = MJKeyCode.UP });
        buttonDic.Add(MJKeyCode.DOWN, new Button { code = MJKeyCode.DOWN });
    }

    /// <summary>
    /// Maps each virtual key to a keyboard key, using Escape for CENTER and for anything not
    /// listed.
    /// </summary>
    static KeyCode KeyMap(MJKeyCode key)
    {
        KeyCode code = KeyCode.Escape;
        switch (key)
        {
            case MJKeyCode.OK:
                code = KeyCode.Space;
                break;
            case MJKeyCode.C:
                code = KeyCode.C;
                break;
            case MJKeyCode.MENU:
                code = KeyCode.M;
                break;
            case MJKeyCode.UP:
                code = KeyCode.W;
                break;
            case MJKeyCode.DOWN:
                code = KeyCode.S;
                break;
            case MJKeyCode.LEFT:
                code = KeyCode.A;
                break;
            case MJKeyCode.RIGHT:
                code = KeyCode.D;
                break;
            case MJKeyCode.CENTER:
                break;
            default:
                break;
        }
        return code;
    }

    public static bool GetButtonDown(MJKeyCode key)
    {
        // OK and C go to Unity's input manager, using the enum name as the button name, for
        // example "OK".
        if (key == MJKeyCode.OK || key == MJKeyCode.C)
        {
            return Input.GetButtonDown(key + string.Empty);
        }

        if (buttonDic.TryGetValue(key, out Button bttn))
        {
            // True only in the frame that CPLoop stamped; the -5 default keeps untouched keys from
            // ever matching.
            bool pressed = bttn.lastPressedFrame - Time.frameCount == 0;
            if (pressed)
            {
                Debug.LogError(key + "  " + pressed);
            }
            return pressed;
        }
        return false;
    }

    public static bool GetButtonUp(MJKeyCode key)
    {
        if (key == MJKeyCode.OK || key == MJKeyCode.C)
        {
            return Input.GetButtonUp(key + string.Empty);
        }

        if (buttonDic.TryGetValue(key, out Button bttn))
        {
            bool pressed = bttn.relasePressedFrame - Time.frameCount == 0;
            if (pressed)
            {
                Debug.LogError(key+"  "+pressed);
            }
            return pressed;
        }
        return false;
    }

    public static bool GetButtonDown(KeyCode key)
    {
        return Input.GetKeyDown(key);
    }

    bool enter = true;
    float startValue = 0.5f;
    /// <summary>
    /// Edge-detects the stick. On the frame either axis passes 0.5, it stamps one direction,
    /// checking right, left, down and up in that order. It then ignores the stick until both axes
    /// fall back inside 0.5, when it stamps a release for the same key. With h at 0.8 and v at 0.9,
    /// RIGHT wins, and a positive Vertical value maps to DOWN.
    /// </summary>
    public void CPLoop()
    {
        float h = Input.GetAxis("Horizontal");
        float v = Input.GetAxis("Vertical");
        if (Math.Abs(h) > startValue || Math.Abs(v)>startValue)
        {
            if (enter)
            {
                if (h > startValue)
                {
                    currentKey = MJKeyCode.RIGHT;
                    buttonDic[MJKeyCode.RIGHT].lastPressedFrame = Time.frameCount;
                }
                else if (h<-startValue)
                {
                    currentKey = MJKeyCode.LEFT;
                    buttonDic[MJKeyCode.LEFT].lastPressedFrame = Time.frameCount;
                }
                else if (v > startValue)
                {
                    currentKey = MJKeyCode.DOWN;
                    buttonDic[MJKeyCode.DOWN].lastPressedFrame = Time.frameCount;
                }
                else if (v < -startValue)
                {
                    currentKey = MJKeyCode.UP;
                    buttonDic[MJKeyCode.UP].lastPressedFrame = Time.frameCount;
                }
                enter = false;
            }
        }
        else
        {
            if (enter)
            {
                return;
            }
            enter = true;
            buttonDic[currentKey].relasePressedFrame = Time.frameCount;
        }
    }

}
