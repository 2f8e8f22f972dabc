/*
 * Detail panel of the item shop: shows the chosen shop row's icon, owned count, the player's gold,
 * the price and a fixed description, and buys the row. Init must run before SetData, since SetData
 * and DataChange write to the labels that Init looks up. Init also subscribes DataChange to
 * PlayerDB's playerChange, and OnDisable removes it. The price lives only in the buy button's
 * label, which BuyClick and DataChange parse back as an integer, so that label must hold a plain
 * number.
 */
using UnityEngine;
using System.Collections.Generic;

public class Notation : MonoBehaviour {

    /// <summary>
    /// 治疗包描述
    /// </summary>
    public const string zhiliaoDes = "一种回复生命力强劲道具，体积小，质量小，携带方便，是步兵单位的必备装备。";
    /// <summary>
    /// 手雷描述
    /// </summary>
    public const string shouleiDes = "一种杀伤力巨大的范围杀伤道具，体积小，质量小，携带方便，是步兵单位的必备装备。";

    private shop data;
    private List<item> itemdata;
    private UILabel GoldNum;
    private UILabel BuyBtn;
    private UI2DSprite icon;
    private UILabel itemNum;
    private UILabel des;
    public shop Data
    {
        get { return data; }
        set { data = value; }
    }

    /// <summary>
    /// 界面加载时获取组件
    /// </summary>
    public void Init()
    {
        GoldNum = transform.FindChild("GoldNum").GetComponentInChildren<UILabel>();
        icon = transform.FindChild("icon").GetComponent<UI2DSprite>();
        BuyBtn = transform.FindChild("BuyBtn").GetComponentInChildren<UILabel>();
        itemNum = icon.transform.FindChild("num").GetComponent<UILabel>();
        des = icon.transform.FindChild("description").GetComponent<UILabel>();
        UIEventListener.Get(transform.FindChild("BuyBtn").gameObject).onClick = BuyClick;
        itemdata = Config.GetTable<item>();
        PlayerDB.Ins.playerChange += DataChange;
    }
    /// <summary>
    /// 设置数据
    /// </summary>
    /// <param name="shopdata"></param>
    public void SetData(shop shopdata)
    {
        Data = shopdata;
        icon.sprite2D = Resources.Load<Sprite>("VRUISprite/" + itemdata.Find(i_ => (i_.ID == Data.goodsID)).icon1);
        icon.MakePixelPerfect();
        itemNum.text = PlayerDB.Ins.GetItem(Data.goodsID).ToString();
        GoldNum.text = PlayerDB.Ins.Gold.ToString();
        BuyBtn.text = GetPrice(Data.price);
        // Only the healing pack and the grenade have descriptions; for any other goods the
        // previous text stays.
        if (Data.goodsID == Def.hpID)
        {
            des.text = zhiliaoDes;
        }
        else if (Data.goodsID == Def.shoulei)
        {
            des.text = shouleiDes;
        }
        DataChange();
    }

    /// <summary>
    /// 获取价格
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    private string GetPrice(string str)
    {

        // Takes the part before the first ';' and returns the piece after its first '_', so
        // "1_200;2_5" gives "200".
        return str.Split(';')[0].Split('_')[1];
    }

    public void BuyClick(GameObject go)
    {
        // Turning the label red is the only response to a price above the current gold.
        if (int.Parse(BuyBtn.text) > PlayerDB.Ins.Gold)
        {
            BuyBtn.color = Color.red;
            return;
        }
        // On success the player receives shopNum units of goodsID; a failed charge adds nothing.
        PlayerDB.Ins.CastGold(int.Parse(BuyBtn.text), s =>
        {
            if (s)
            {
                //添加物品
                PlayerDB.Ins.AddItem(Data.goodsID, Data.shopNum);
            }
            else
            { }
        });
    }

    public void DataChange()
    {
        GoldNum.text = PlayerDB.Ins.Gold.ToString();
        itemNum.text = PlayerDB.Ins.GetItem(Data.goodsID).ToString();
        if (int.Parse(BuyBtn.text) > PlayerDB.Ins.Gold)
        {
            BuyBtn.color = Color.red;
        }
        else
        {
            BuyBtn.color = Color.white;
        }
    }
    public void OnDisable()
    {
        PlayerDB.Ins.playerChange -= DataChange;
    }
}
