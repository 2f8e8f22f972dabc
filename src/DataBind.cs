/*
 * Acts as a singleton hub: game code calls the Exqute methods to broadcast cooldown progress and
 * the weapon-cooldown end, and interface handlers subscribed to the matching delegates receive it.
 * Ins stays null until Awake runs.
 */
using System;
/// <summary>
/// 数据绑定 用来存放一些保存在内存里的全局数据
/// </summary>
using UnityEngine;

public class DataBind : MonoBehaviour
{
    static DataBind ins;
    public static DataBind Ins { get { return ins; } }

    #region 绑定对象

    public Action<int,int> hpCD;       //玩家hpcd
    public Action<int,int> shouleiCD;  //手雷cd
    public Action<float,float> weapCD;     //武器切换cd
    public Action weapCDEnd;   //武器cd结束

    #endregion


    void Awake()
    {
        ins = this;
    }

    public void hpCDExqute(int current,int max)
    {
        // The null check makes each broadcast do nothing when no handler has subscribed.
        if(hpCD != null)
        {
            hpCD(current, max);
        }
    }

    public void shouleiCDExqute(int current,int max)
    {
        if (shouleiCD != null)
        {
            shouleiCD(current, max);
        }
    }

    public void weapCDExqute(float current, float max)
    {
        if (weapCD != null)
        {
            weapCD(current,max);
        }
    }

    public void weapCDEndExqute()
    {
        if(weapCDEnd != null)
        {
            weapCDEnd();
        }
    }
}
