/*
 * A plain data record holding a number, a scene name string and a point value.
 */
using UnityEngine;

public class GuanKa
{
    public int num;
    public string scene;
    public int point;
}
