/*
 * Shows ZombieDeadManager's match totals, credits gold and diamonds to PlayerDB, lays out drop
 * icons and passes the drops to PlayerDB.AddItems, all in Init. Both buttons and a three-second
 * timed call end in PlayerControl.GameOver.
 */
using System.Collections.Generic;
using UnityEngine;

public class FightResult : BaseView
{


	//胜利结算页面
	const float exitTime = 3.0f;
	//得分
	public UILabel score;	//得分	
	//金币
	public UILabel gold;	//获得金币	
	//波数
	public UILabel waveNum;	//一共杀死几波
	//掉落道具
	public List<GameObject> diaojuList;
	//两个按钮
	public GameObject[] btns;
	public override void Init ()
	{
		//设置得分	
		score.text = ZombieDeadManager.Ins.CurrentScore+"";
		//设置获得的金币		
		gold.text = ZombieDeadManager.Ins.CurrentGold + "";		
		//设置一共杀了几波
		waveNum.text = ZombieDeadManager.Ins.currentWaveNum + "";
		//赠与玩家战斗获得的金币
		PlayerDB.Ins.Gold += ZombieDeadManager.Ins.CurrentGold;
		// Each call of Init adds the match totals to PlayerDB again.
		PlayerDB.Ins.Diamonds += ZombieDeadManager.Ins.CurrentDia;
		//设置两个按钮
		UIEventListener.Get (btns[0]).onClick = OkClick;
		UIEventListener.Get (btns[1]).onClick = ShareClick;
		
		//激活装备道具
		for (int i = 0; i < diaojuList.Count; i++) {
			// Only the slot whose index equals the drop count minus one is shown: with two drops,
			// slot 1 is active; with no drops, no slot matches.
			diaojuList[i].SetActive(i == ZombieDeadManager.Ins.itemStore.Count-1);
			//显示数量名称图标
			if(diaojuList[i].activeSelf)
			{
				// Child j of the active slot shows drop j, so that slot needs at least as many
				// children as there are drops.
				for (int j = 0; j < ZombieDeadManager.Ins.itemStore.Count; j++) {
					//装备图标
					UI2DSprite zhuangbeiIcon = diaojuList[i].transform.GetChild (j).FindChild ("2D Sprite").
						GetComponent<UI2DSprite> ();
					//装备数量
					UILabel shuLiangLabel = diaojuList[i].transform.GetChild (j).FindChild ("shuLiang").GetComponentInChildren<UILabel> ();
					//先查找装备的，需要配表ID
					item itemInfo = Config.GetInfo<item> (ZombieDeadManager.Ins.itemStore [j].id + "");
					//图标
					zhuangbeiIcon.sprite2D = FPSUtil.GetSprite<Sprite>(itemInfo.icon3, ResType.dropIcon);
					//装备数量
					shuLiangLabel.text = ZombieDeadManager.Ins.itemStore [j].num + "";
				}
			}		

		}
		
		//获得道具装备给PlayerDB，保存到数据库
		PlayerDB.Ins.AddItems (ZombieDeadManager.Ins.itemStore);

		//延时三秒退出！
		Invoke ("OkClick", exitTime);
	}
	//确定退出	
	public void OkClick(GameObject go)
	{		
		PlayerControl.Ins.GameOver ();
	}
	
	/// <summary>
	/// Invoke calls methods by name with no arguments, so the timed exit lands on this overload.
	/// </summary>
	public void OkClick()
	{
		PlayerControl.Ins.GameOver ();
	}
	//分享	
	void ShareClick(GameObject go)
	{		
		PlayerControl.Ins.GameOver ();
	}
}
