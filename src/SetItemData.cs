/*
 * One slot of the item shop: shows a shop row's bundle size and the item's name and picture
 * sprites, and when clicked hands the row to the sibling Notation panel. Init must run before
 * SetData and before any click, since it finds that panel and caches the item table.
 */
using UnityEngine;
using System.Collections.Generic;

public class SetItemData : MonoBehaviour {
    private GameObject notation;
    private List<item> itemdata;
    private shop data;
    public shop Data
    {
        get { return data; }
        set { data = value; }
    }

    /// <summary>
    /// 加载时初始化
    /// </summary>
    public void Init()
    {
        notation = transform.parent.FindChild("notation").gameObject;
        itemdata = Config.GetTable<item>();
    }
    /// <summary>
    /// 设置来自配置表的数据
    /// </summary>
    /// <param name="shopdata"></param>
    public void SetData(shop shopdata)
    {
        Data = shopdata;
        transform.FindChild("cheng").GetComponentInChildren<UILabel>().text = Data.shopNum.ToString();
        Transform IconBg = transform.FindChild("iconBG");
        UI2DSprite iconName = IconBg.FindChild("nameSpr").GetComponent<UI2DSprite>();
        // Both sprites come from the item row whose ID equals goodsID. icon2 fills nameSpr and
        // icon1 fills icon, both loaded under VRUISprite.
        iconName.sprite2D = Resources.Load<Sprite>("VRUISprite/" + itemdata.Find(i_ => (i_.ID==Data.goodsID)).icon2);
        iconName.MakePixelPerfect();
        UI2DSprite iconPic = IconBg.FindChild("icon").GetComponent<UI2DSprite>();
        iconPic.sprite2D = Resources.Load<Sprite>("VRUISprite/" + itemdata.Find(i_ => (i_.ID == Data.goodsID)).icon1);
        iconPic.MakePixelPerfect();
    }

    void OnClick()
    {
        notation.GetComponent<Notation>().SetData(Data);
    }
    void Update()
    {
    
    }
}
