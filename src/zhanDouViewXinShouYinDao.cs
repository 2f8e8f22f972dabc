/*
 * Battle tutorial hook that exposes the last awakened instance through Ins. It holds references to
 * the battle, failure and exit objects, and its three methods have empty bodies.
 */
using UnityEngine;

public class zhanDouViewXinShouYinDao : MonoBehaviour
{
	public GameObject zhanDouViewXinShou;//战斗界面
	public GameObject failXinShou;//失败界面
	public GameObject exit;//出口门

	private static zhanDouViewXinShouYinDao ins;
	public static zhanDouViewXinShouYinDao Ins { get { return ins; } }

	void Awake ()
	{
		ins = this;
	}

	/// <summary>
	/// 战斗界面
	/// </summary>
	public void ZhanDouView ()
	{
		
	}
	/// <summary>
	/// 退人新手指导
	/// </summary>
	public void ExitXinShouYinDao ()
	{
		
	}

	/// <summary>
	/// 战败界面
	/// </summary>
	public void Fail ()
	{

	}
}
