/*
 * Chapter selection screen. On every enable it shows the chapter holding the furthest passed level
 * and that level's star goals, and puts the names of the chapters with ID up to 3 in their slots.
 */
using UnityEngine;
using System.Collections.Generic;

public class PassMenu : MonoBehaviour {

    public GameObject[] zhangjiePre;
    private List<chapter> ChapterList;
    private List<chapter> listedChapters;
    public GameObject guanka;
    public GameObject description;
    public void OnEnable()
    {
        ChapterList = Config.GetTable<chapter>();
        listedChapters = ChapterList.FindAll(i => (i.ID <= 3));
        Init();
        LoadData();
    }
    private void Init()
    {
        // Integer division gives the chapter index: passMaxGuankaIndex 7 with zjguankaNum 5 gives
        // 1, so chapter key "2" is loaded.
        int chapterIndex = PlayerDB.Ins.passMaxGuankaIndex / PlayerDB.Ins.zjguankaNum;
        chapter zhangjie = Config.GetInfo<chapter>(chapterIndex + 1 + "");
        guanka.GetComponent<GuankaMenu>().SetGuankaData(zhangjie);
        description.GetComponent<SetGuankaDes>().SetDescription(PlayerDB.Ins.passMaxGuankaIndex);
    }
    private void LoadData()
    {
        for (int i = 0; i < listedChapters.Count; i++)
        {

            zhangjiePre[i].GetComponentInChildren<SetZhangjie>().SetGuankaData(listedChapters[i]);
        }
    }
}
