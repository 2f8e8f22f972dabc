/*
 * Weapon list for guns of type 3 at grade 1. On each enable it initialises every slot and the
 * WeapNote panel, gives slot i gun i, and opens the panel on the first gun. weapPre needs at least
 * as many entries as matching guns, and at least one gun must match.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZhongMenu : MonoBehaviour {

    public GameObject[] weapPre;
    private List<gun> gunList;
    private List<gun> showcaseGuns;
    public GameObject notation;
    public void OnEnable()
    {
        gunList = Config.GetTable<gun>();
        showcaseGuns = gunList.FindAll(i => (i.type == 3 && i.grade == 1));
        if (showcaseGuns == null)
        {
            Debug.LogError("载入item数据出错");
        }
        Init();
        LoadData();
        notation.GetComponent<WeapNote>().SetData(showcaseGuns[0]);
    }
    private void Init()
    {
        for (int i = 0; i < showcaseGuns.Count; i++)
        {
            weapPre[i].GetComponent<SetWeapData>().Init();
        }
        notation.GetComponent<WeapNote>().Init();
    }
    private void LoadData()
    {
        for (int i = 0; i < showcaseGuns.Count; i++)
        {
            weapPre[i].GetComponent<SetWeapData>().SetData(showcaseGuns[i]);
        }
    }
}
