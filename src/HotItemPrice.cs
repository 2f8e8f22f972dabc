/*
 * Shows one shop item priced in both gold and diamonds. SetData first calls Init, which finds the
 * child widgets, subscribes to playerChange and wires the two buy buttons. It then fills in the
 * icons, the quantity badge and the two prices split out by FPSUtil.ComputeExpend. Each price
 * label turns red when the player cannot afford it and is rechecked on every player change. When
 * buying, the label text is parsed back as the price. On short funds, a named temporary GameObject
 * tells the parent shopView which currency tab to open.
 */
using UnityEngine;

public class HotItemPrice : MonoBehaviour
{
	//价格
	private UILabel l_gold;
	private UILabel l_dia;
	private UI2DSprite icon;
	private UI2DSprite namespr;
	private UILabel Num;
	//商品数据
	shop sh;

	GameObject temp;

	//初始化
	void Init()
	{
		l_gold = transform.FindChild("JinbiBuy").GetComponentInChildren<UILabel>();
		l_dia = transform.FindChild("zuanShiBuy").GetComponentInChildren<UILabel>();
		icon = transform.FindChild("iconBG").GetChild(0).GetComponent<UI2DSprite>();
		Num = transform.FindChild("cheng").GetComponentInChildren<UILabel>();
		namespr = transform.FindChild("nameSpr").GetComponent<UI2DSprite>();

		PlayerDB.Ins.playerChange += this.PlayerData;
		PlayerData();
		UIEventListener.Get(transform.FindChild("JinbiBuy").gameObject).onClick = BuybyGold;
		UIEventListener.Get(transform.FindChild("zuanShiBuy").gameObject).onClick = BuybyDiamond;
	}
	//设置数据
	public void SetData(shop item)
	{
		Init();
		sh = item;
		var list = Config.GetTable<global::item>();
		icon.sprite2D = Resources.Load<Sprite>("shop/"+list.Find(i => i.ID == item.goodsID).icon1);
		icon.MakePixelPerfect();
		namespr.sprite2D = Resources.Load<Sprite>("shop/"+list.Find(i => i.ID == item.goodsID).icon2);
		namespr.MakePixelPerfect();
		// A quantity of 1 hides the "cheng" badge; anything else shows the number.
		if (item.shopNum == 1)
		{
			transform.FindChild("cheng").gameObject.SetActive(false);
		}
		else
		{
			transform.FindChild("cheng").gameObject.SetActive(true);
			Num.text=item.shopNum + "";
		}

		int tempG=0, tempD=0;
		FPSUtil.ComputeExpend(item.price,out tempG,out tempD,true);
		l_gold.text=tempG+"";
		l_dia.text=tempD+"";

   	}
	//价格检测
	void canBuy()
	{
		// The check parses the label text, so both labels must hold plain integers.
		if (int.Parse(l_gold.text) > PlayerDB.Ins.Gold)
		{
			l_gold.color = Color.red;
		}
		else
		{
			l_gold.color = Color.white;
		}

		if (int.Parse(l_dia.text) > PlayerDB.Ins.Diamonds)
		{
			l_dia.color = Color.red;
		}
		else
		{
			l_dia.color =  Color.white;
		}
	}
	void OnDisable()
	{
    	// Destroys the temporary tab-switch object and removes the playerChange subscription added
    	// in Init.
    	Destroy(temp);
		PlayerDB.Ins.playerChange -= this.PlayerData;
	}
	public void PlayerData()
	{
		canBuy();
	}
	//付款买东西 金币
	void BuybyGold(GameObject go)
	{
		if(int.Parse(l_gold.text)>PlayerDB.Ins.Gold)
		{
			MessageBox.Show("抱歉！您的金币不足，购买失败！",MessageBox.boxType.ok).OnComplete(()=>{
				// shopView is found two levels up, and the object's name "jinBi" picks the gold
				// tab.
				temp=new GameObject();
				temp.name="jinBi";
				transform.parent.parent.GetComponent<shopView>().ToggleClick(temp);
			});
		}else{
			MessageBox.Show("是否花费"+l_gold.text+"金币购买该商品",MessageBox.boxType.okcance).OnComplete(()=>{
				// The item is added, and the success message shown, only when CastGold reports
				// success.
				PlayerDB.Ins.CastGold(int.Parse(l_gold.text),(s)=>{
					if(s){
						PlayerDB.Ins.AddItem(sh.goodsID,sh.shopNum);
						MessageBox.Show("恭喜您获得"+sh.name+sh.shopNum+"个，已经放入您的背包，请查收",MessageBox.boxType.ok);
					}
				});
			});
		}

	}
	//钻石付款
	void BuybyDiamond(GameObject go)
	{
	
		if(int.Parse(l_dia.text)>PlayerDB.Ins.Diamonds)
		{
			MessageBox.Show("抱歉！您的钻石不足，购买失败！",MessageBox.boxType.ok).OnComplete(()=>{
				// The name "zuanShi" sends shopView to the diamond tab.
				temp=new GameObject();
				temp.name="zuanShi";
				transform.parent.parent.GetComponent<shopView>().ToggleClick(temp);
			});
		}else{
			MessageBox.Show("是否花费"+l_dia.text+"钻石购买该商品",MessageBox.boxType.okcance).OnComplete(()=>{
				PlayerDB.Ins.CastDiamonds(int.Parse(l_dia.text),(s)=>{
					if(s){
						PlayerDB.Ins.AddItem(sh.goodsID,sh.shopNum);
						MessageBox.Show("恭喜您获得"+sh.name+sh.shopNum+"个，已经放入您的背包，请查收",MessageBox.boxType.ok);
					}
				});
			});
		}
	}
 
}
