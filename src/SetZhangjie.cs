/*
 * Chapter button: shows the chapter's name on its label and, when clicked, sends that chapter to
 * the GuankaMenu on guanka.
 */
using UnityEngine;

public class SetZhangjie : MonoBehaviour {
    public GameObject guanka;
    private chapter data;
    public chapter Data
    {
        get { return data; }
        set { data = value; }
    }
    /// <summary>
    /// 用预制体加载
    /// </summary>
    /// <param name="ch"></param>
    public void SetGuankaData(chapter ch)
    {
        Data = ch;
        GetComponentInChildren<UILabel>().text = Data.name;
    }

    void OnClick()
    {
        guanka.GetComponent<GuankaMenu>().SetGuankaData(Data);
    }
}
