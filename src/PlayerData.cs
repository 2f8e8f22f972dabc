/*
 * Holds the player's saved record: gold, diamonds, current level, owned items and guns, sign-in
 * state, reward-claim states and per-level pass results, with PassInfo pairing a level index with
 * its result.
 */
using System;
using System.Collections.Generic;

public class HostDB
{
	public int gold;
	public int diamond;
	public int currentGuanka = 1;
	public List<ItemStore> itemStore;	//道具数组
	public List<GunStore> weapStoreList;  //枪械数组
	//签到相关
	public DateTime lastQianDao;
	public int passMaxGuankaIndex;
	public int qiandaoNum;
	//成就领取状态
	public int zjState=0;
	public int boxState=0;
	public int jqState=0;
	//关卡那些通过了
	public List<PassInfo>passInfo;
}


public class PassInfo
{
	//关卡数
	public int gkindex=0;
	//通过结果
	public int tjResult=0;
}
