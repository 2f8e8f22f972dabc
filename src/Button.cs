/*
 * Per-key record whose frame stamps CPInput compares with Time.frameCount.
 */
using UnityEngine;

public class Button
{
    public MJKeyCode code;
    public bool press;
    public int lastPressedFrame=-5;
    public int relasePressedFrame=-5;
}
