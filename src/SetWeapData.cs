/*
 * One weapon slot. SetData shows a gun row's star count, name and icon from VRUISprite/weapIcon,
 * and a click sends that row to the WeapNote on the sibling "weapnote". Init must run first to
 * find the labels and that sibling.
 */
using UnityEngine;
public class SetWeapData : MonoBehaviour {
    
    private gun data;
    public gun data_
    {
        get { return data; }
        set { data = value; }
    }
    private UILabel starNum;
    private UILabel name;
    private UI2DSprite weapIcon;
    private GameObject notation;

    public void Init()
    {
        
        starNum = transform.FindChild("starNum").GetComponent<UILabel>();
        name = transform.FindChild("name").GetComponent<UILabel>();
        weapIcon = transform.FindChild("gun").GetComponent<UI2DSprite>();
        notation = transform.parent.FindChild("weapnote").gameObject;
    }
    public void SetData(gun gunData)
    {
        data_ = gunData;
        starNum.text = data_.star + "";
        name.text = data_.name;
        weapIcon.sprite2D = Resources.Load<Sprite>("VRUISprite/weapIcon/" + data_.fileName);
        weapIcon.MakePixelPerfect();
    }

    void OnClick()
    {
        notation.GetComponent<WeapNote>().SetData(data_);
    }
}
