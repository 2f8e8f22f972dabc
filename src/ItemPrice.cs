/*
 * Shows one shop item with a single price. Set runs Init and loads the icons. It then reads the
 * first ';'-group of the price string as type_amount, picks the currency sprite from spr by the
 * 1-based type and sets the label's colour by affordability. That colour is rechecked on each
 * playerChange. Buying asks for confirmation, charges the amounts ComputeExpend derives from the
 * full price string, and adds the item once the charge succeeds.
 */
using System;
using UnityEngine;
public class ItemPrice : MonoBehaviour
{
	private const string zengqiang = "UI.v1-shangd-ZengQiangLabel";
	private const string buxue = "UI.v1-shangd-buXueLabel";


	private UILabel pricelabel;
	private UI2DSprite itemName;
	//购买按键
	public GameObject buyBtn;

	private string[] str;

	public GameObject shopParent;

	//价格图标
	public Sprite[] spr;
	//道具数据
	shop shopData;


	GameObject temp;

	void Init()
	{
		pricelabel = transform.FindChild("buy").GetChild(0).GetComponentInChildren<UILabel>();
		itemName = transform.FindChild("top").GetChild(0).GetComponent<UI2DSprite>();	

		PlayerDB.Ins.playerChange += this.PlayerData;

		buyBtn  = transform.FindChild("buy").gameObject;
		UIEventListener.Get(buyBtn).onClick = BuyItem;
	}
	void OnDisable()
	{
    	Destroy(temp);
		PlayerDB.Ins.playerChange -= this.PlayerData;
	}
	public void Set(shop  para)
	{
		Init();
		var itemInfo = Config.GetInfo<item>(para.goodsID.ToString());
		//当前购买物件 金币 钻石 
		//物件图标 名字		
		shopData = para;
		transform.FindChild("tuPian").GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("shop/"+itemInfo.icon1);
		transform.FindChild("tuPian").GetComponent<UI2DSprite>().MakePixelPerfect();
		itemName.sprite2D =  Resources.Load<Sprite>("shop/"+itemInfo.icon2);
		itemName.MakePixelPerfect();
		//价格图标
		string[] tem=para.price.Split(';');
		str =tem[0].Split('_');
		// For a price of "2_50", this picks spr[1] and shows 50.
		transform.FindChild("buy").GetChild(0).GetComponent<UI2DSprite>().sprite2D = spr[int.Parse(str[0]) - 1];
		transform.FindChild("buy").GetChild(0).GetComponent<UI2DSprite>().MakePixelPerfect();
		transform.FindChild("buy").GetComponentInChildren<UILabel>().text = str[1];
		//购买数量
		if (para.shopNum == 1)//表示没有购买数量
		{
			transform.FindChild("cheng").gameObject.SetActive(false);
		}
		else
		{
			transform.FindChild("cheng").GetComponentInChildren<UILabel>().text =para.shopNum+"";
			transform.FindChild("cheng").gameObject.SetActive(true);
			
		}
		PlayerData();
	}
	//查看金钱状态 钱不够时价格显示红色
	public void PlayerData()	
	{
		if (!canBuy())
		{
			pricelabel.color =  Color.red;
		}
		else
		{
			pricelabel.color =  Color.white;
		}
	}
	private bool canBuy()                  //购买能力，钱的多少
	{        
		// Unity's object check is false once the label is destroyed, so a late playerChange logs
		// the error and reports the item as not affordable.
		if (pricelabel) 
		{
			// Type "1" compares against gold and any other type against diamonds; "1_100" with 80
			// gold returns false.
			if (str[0] == "1") 
			{
				return  int.Parse(str[1]) > PlayerDB.Ins.Gold ? false : true;
			}
			else//钻石
			{
				return int.Parse(str[1]) > PlayerDB.Ins.Diamonds ? false : true;
			}
		} 
		else 
		{
			Debug.LogError("获取道具价格错误!");//由于销毁时Event里面是null引用，报w错误，给予提示
			return false;
		}
	}
	private void BuyItem(GameObject go)
	{
		//购买条件
		if (!canBuy())
		{
			MessageBox.Show("抱歉！您的" + GetBuyType() + "不足，购买失败！", MessageBox.boxType.ok).OnComplete(() => { 
				temp=new GameObject();
				// The name chosen here, "zuanShi" or "jinBi", tells shopParent's shopView which
				// tab to open.
				if(GetBuyType()=="钻石"){
					temp.name="zuanShi";
					shopParent.GetComponent<shopView>().ToggleClick(temp);
				}else{
					temp.name="jinBi";
					shopParent.GetComponent<shopView>().ToggleClick(temp);
				}
			});
		}
		else
		{
			MessageBox.Show("是否花费" + str[1] + GetBuyType() + "购买该商品", MessageBox.boxType.okcance).OnComplete(() => {
				int gold,diamond;
				// The charge is computed from the whole price string, while affordability uses
				// only the first group.
				FPSUtil.ComputeExpend(shopData.price,out gold,out diamond,false);
				PlayerDB.Ins.CastMoney(gold,diamond,(s)=>{
					if(s){
						PlayerDB.Ins.AddItem(shopData.goodsID,shopData.shopNum);
						MessageBox.Show("恭喜您获得"+shopData.name+shopData.shopNum+"个，已经放入您的背包，请查收",MessageBox.boxType.ok);
					}else{
						Debug.LogError("走开，穷比！余额不足");
					}
				});
			});
		}
	}
	//获得购买类型
	string GetBuyType()
	{
		// Only "2" counts as diamonds; every other type reads as gold.
		return str[0] == "2" ? "钻石" : "金币";
	}


}
