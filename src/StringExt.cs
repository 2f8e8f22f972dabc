using UnityEngine;
using System;

public static class StringExt
{
    public static Vector3 ToVector3(this string str)
    {
        float[] arry = new float[3];
        string[] strArry = str.Split(',');
        for (int i = 0; i < strArry.Length; i++)
        {
            float.TryParse(strArry[i], out arry[i]);
        }
        return new Vector3(arry[0], arry[1], arry[2]);
    }
}
