/*
 * Parses "x,y,z" text into a Vector3, so "1,2.5,3" gives (1, 2.5, 3). Parts that fail to parse
 * become 0 and missing parts stay 0, so "1,abc" gives (1, 0, 0).
 */
using UnityEngine;
using System;

public static class StringExt
{
    public static Vector3 ToVector3(this string str)
    {
        float[] values = new float[3];
        string[] parts = str.Split(',');
        for (int i = 0; i < parts.Length; i++)
        {
            float.TryParse(parts[i], out values[i]);
        }
        return new Vector3(values[0], values[1], values[2]);
    }
}
