/*
 * Defines the argument object passed between views, and the base class that ViewManager activates,
 * initialises and hides when it switches screens.
 */
using UnityEngine;
using System;

/// <summary>
/// 参数传递
/// </summary>
public class ViewArgs : EventArgs
{
    //传递对象
    public object args;
    public string args_string;
    public int args_int;
    public float args_float;
    public Vector3 args_vector3;
    public GameObject args_gameObject;
    //接收者
    public GameObject sender;
}

/// <summary>
///内容视图基类
/// </summary>
public class BaseView : MonoBehaviour
{
    public ViewArgs args;
    /// <summary>
    /// 注册前描述 包括设置显示(setActive true)，传参
    /// </summary>
    public void Pretreatment()
    {

    }
    /// <summary>
    /// 初始化完成
    /// </summary>
    public virtual void Init()
    {
    }
    /// <summary>
    /// 隐藏完成
    /// </summary>
    public virtual void Hide()
    {
    }
    public void ReturnPre()
    {
        GoBack();
    }
    public void ReturnComplete()
    {

    }
    public virtual void GoBack()
    {
        // ViewManager.ShowView assigns args and sets sender to the view that was current before
        // this one. That view's name is its registry key, so showing it by name returns to that
        // screen.
        if (args.sender)
        {
            ViewManager.Ins.Show(args.sender.name, null);
        }
    }

    public void OnDestroy()
    {
        Hide();
    }

}
