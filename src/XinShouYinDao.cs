/*
 * Tutorial hook. Awake registers this object as the static instance and stores step 1 in
 * PlayerPrefs if no step was saved. MainView and Breakthrough have empty bodies.
 */
using UnityEngine;

public class XinShouYinDao : MonoBehaviour
{
	public GameObject mainViewXinShou;//主界面新手引导
	public GameObject breakthroughXinShou;//突破界面新手引导
    
	private int step;//新手引导步骤
	private static XinShouYinDao ins;
	public static XinShouYinDao Ins { get { return ins; } }

	void Awake ()
	{
		ins = this;

		if(!PlayerPrefs.HasKey("step"))
		{
			PlayerPrefs.SetInt ("step",1);
		}
	}

	void Start ()
	{
		
	}

	/// <summary>
	/// 主界面，，固定显示的，都是第一步骤
	/// </summary>
	public void MainView ()
	{
		
	}

	/// <summary>
	/// 突破界面
	/// </summary>
	public void Breakthrough ()
	{
		
	}

	public GameObject passThrough;
	public GameObject start;

}
