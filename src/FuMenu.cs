/*
 * Fills the weapon showcase each time it is enabled. It picks the gun rows with type 2 and grade
 * 1, resets every slot and the note panel, fills the slots in table order, and shows the first gun
 * in the note.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
public class FuMenu:MonoBehaviour
{
    public GameObject[] weapPre;
    private List<gun> gunList;
    private List<gun> showcaseGuns;
    public GameObject notation;
    public void OnEnable()
    {
        gunList = Config.GetTable<gun>();
        showcaseGuns = gunList.FindAll(i =>
        {
            return i.type == 2 && i.grade == 1;
        });
        if (showcaseGuns == null)
            Debug.LogError("载入item数据出错");
        Init();
        LoadData();
        notation.GetComponent<WeapNote>().SetData(showcaseGuns[0]);
    }
    void Init()
    {
        // weapPre needs at least as many entries as there are matching guns, or the indexing
        // throws.
        for (int i = 0; i < showcaseGuns.Count; i++)
        {
            weapPre[i].GetComponent<SetWeapData>().Init();
        }
        notation.GetComponent<WeapNote>().Init();
    }
    void LoadData()
    {
        for (int i = 0; i < showcaseGuns.Count; i++)
        {
            weapPre[i].GetComponent<SetWeapData>().SetData(showcaseGuns[i]);
        }
    }
}
