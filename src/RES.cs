/*
 * Groups prefab lists on a RES asset that is loaded by name from Resources; the indexer returns
 * resList for 0, monsterList for 1 and null for any other index.
 */
using UnityEngine;
using System.Collections.Generic;

public class RES : MonoBehaviour
{
    public List<GameObject> resList;
    public List<GameObject> monsterList;
    public List<GameObject> ragdollList;

    public List<GameObject> this[int index]
    {
        get
        {
            switch (index)
            {
                case 0: return resList;
                case 1: return monsterList;
                default: return null;
            }
        }
    }

    public static RES GetRes()
    {
        return Resources.Load<RES>("RES");
    }
}
