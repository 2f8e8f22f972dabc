/*
 * Fills one gun entry in the shop and handles buying it. Set finds the shop record whose goodsID
 * matches the gun and shows the name, stars, icon and price. It also picks the gold or diamond
 * icon and colours the price red when the player cannot afford it. Buy checks funds, asks for
 * confirmation, adds the gun to the owned list and charges through PlayerDB, taking the gun back
 * out if the charge fails.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
/// <summary>
/// Shop物品定义
/// </summary>

public class shopItem :MonoBehaviour {
    public UILabel weapName;//枪名
    public UILabel starNum;//枪星级
    public UI2DSprite icon;//枪图标
    public UILabel price_label;//价格
    public Sprite[] spr;//金币类型
    public UI2DSprite buyType;//购买类型
    public GameObject buyBtn;//购买按钮
    public GameObject isGet;//如果已经购买则显示nextTime
    [System.NonSerialized]
    public int weapID;
    /// <summary>
    /// Shop record for this gun, set in Set. BuyTwice, GetBuyType and Buy all read it, so Set has
    /// to run first.
    /// </summary>
    private shop data;//购买类型

    public void Set(gun gundata)//设置
    {
        UIEventListener.Get(buyBtn).onClick = Buy;
        shop s = Config.GetTable<shop>().Find(i => { return i.goodsID == gundata.ID; });
        data = s;
        // Shows the already-owned marker when the owned list holds this gun's ID.
        BuyTwice();
        weapName.text = gundata.name;
        starNum.text = gundata.star+"";
        icon.sprite2D = FPSUtil.GetSprite<Sprite>(gundata.fileName+"", ResType.gunIcon);
        icon.MakePixelPerfect();
        int gold;
        int dia;

        ExpendCount(s.price, out gold, out dia);
        // A price is either gold or diamonds. When neither amount is positive, the currency icon
        // keeps its previous sprite.
        if (gold > 0)
        {
            buyType.sprite2D = spr[0];
        }
        else if (dia > 0)
        {
            buyType.sprite2D = spr[1];
        }

        if (gold > PlayerDB.Ins.Gold || dia > PlayerDB.Ins.Diamonds)
        {
            price_label.color = Color.red;
        }
        else
        {
            price_label.color = Color.white;
        }
        price_label.text = gold > 0 ? gold + "" : dia + "";
      
    }

    private void BuyTwice()
    {
        GunStore weapID = PlayerDB.Ins.GetweapSotreList().Find(i => { return i.weapID == data.goodsID; });
        isGet.SetActive(weapID == null ? false : true);
    }

    private string GetBuyType()
    {
        int gold;
        int dia;

        ExpendCount(data.price, out gold, out dia);
        // Only used to name the missing currency in the shortfall message.
        return gold > 0 ? "金币" : "钻石";
    }
    public void Buy(GameObject go)//购买
    {
        int dia;
        int gold;
        ExpendCount(data.price, out gold, out dia);
        if (gold > PlayerDB.Ins.Gold || dia > PlayerDB.Ins.Diamonds)
        {
            // When funds are short, closing the message jumps to the shop page for the missing
            // currency: diamonds if the price is in diamonds, gold otherwise.
            MessageBox.Show("抱歉！您的" + GetBuyType() + "不足，购买失败！", MessageBox.boxType.ok).OnComplete(()=> {
                if (dia > 0)
                {
                    ViewManager.Ins.Show<shopView>(new ViewArgs{args_string ="zuanShi" });
                }
                else
                {
                    ViewManager.Ins.Show<shopView>(new ViewArgs { args_string = "jinBi" });
                }
            });
            return;
        }
        if (gold>0)
        {
            MessageBox.Show("是否花费"+gold+"金币购买该商品",MessageBox.boxType.okcance).OnComplete(()=> {
                // The gun is added to the owned list before the charge and removed again if
                // CastMoney reports failure, so a failed payment leaves the list as it was.
                List<GunStore> list = PlayerDB.Ins.GetweapSotreList();
                GunStore info = new GunStore();
                info.weapID = data.goodsID;
                info.eqump = false;
                list.Add(info);

                PlayerDB.Ins.CastMoney(gold,dia,s=>{
                    if (s)
                    {
                        isGet.SetActive(true);
                        MessageBox.Show("恭喜您获得" +data.name+ "一件，已经放入您的背包，请查收",MessageBox.boxType.ok).OnComplete(()=> {
                            isGet.SetActive(true);
                        });
                    }
                    else
                    {
                        list.Remove(info);
                    }
                });
            });
        }
        else
        {
            MessageBox.Show("是否花费" + dia + "钻石购买该商品", MessageBox.boxType.okcance).OnComplete(()=> {
                List<GunStore> list = PlayerDB.Ins.GetweapSotreList();
                GunStore info = new GunStore();
                info.weapID = data.goodsID;
                info.eqump = false;
                list.Add(info);

                PlayerDB.Ins.CastMoney(gold, dia, s => {
                    if (s)
                    {
                        MessageBox.Show("恭喜您获得" + data.name + "一件，已经放入您的背包，请查收", MessageBox.boxType.ok).OnComplete(() => {
                            isGet.SetActive(true);
                        });
                    }
                    else
                    {
                        list.Remove(info);
                    }
                });
            });
        }
        
    }
    /// <summary>
    /// 金币与钻石价格计算
    /// </summary>
    /// <param name="str"></param>
    /// <param name="gold"></param>
    /// <param name="diamonds"></param>
    public void ExpendCount(string str,out int gold,out int diamonds)
    {
        gold = 0;
        diamonds = 0;
        // Prices are written as type_amount: "1_500" gives 500 gold and "2_30" gives 30 diamonds.
        // Any other type, or a string without exactly one underscore, leaves both at zero.
        string[] expend = str.Split('_');
        if (expend.Length == 2)
        {
            if (expend[0] == "1")
            {
                gold = int.Parse(expend[1]);
                diamonds = 0;
            }
            if (expend[0] == "2")
            {
                diamonds = int.Parse(expend[1]);
                gold = 0;
            }
        }
    }
}
