/*
 * Loads a transition prefab under a UI root, keeps the source and destination objects, and runs an
 * effect that a subclass defines. Callers use Create, then Init, then Begin. The subclass's
 * Transition must call Complete, which passes dst to the callback and destroys the transition
 * object.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class BaseTransition : MonoBehaviour
{
    const string transitionpath = "Transition/";
    Action<GameObject> completeEvent;
    protected GameObject src, dst;

    public static BaseTransition Create(string transition, Transform root)
    {
        string path = transitionpath + transition;
        GameObject trns = UIUtil.AddChildFromRes(path, root);
        UIPanel panel = trns.GetComponent<UIPanel>();
        panel.name = transition;
        // NGUI draws panels with a higher depth on top, so depth 50 places the transition above
        // panels with a lower depth.
        panel.depth = 50;
        return trns.GetComponent<BaseTransition>();
    }

    /// <summary>
    /// 设置场景
    /// </summary>
    /// <param name="src"></param>
    public void Init(GameObject src, GameObject dst)
    {
        this.src = src;
        this.dst = dst;
    }

    public void Begin(Action<GameObject> complete)
    {
        completeEvent = complete;
        Transition();
    }
    public virtual void Transition()
    {

    }
    //过渡完成
    public void Complete()
    {
        Debug.LogError("完成过渡");
        if (completeEvent != null)
        {
            completeEvent(dst);
        }
        Destroy(gameObject);
    }
}
