/*
 * Base weapon behaviour with three activities: ready (equip), attack and reload. Each one runs
 * through Task, which calls a virtual Start hook for a wait time, waits, then calls a private INI
 * method that runs the End hook and clears the flags. Readying blocks attack and reload, reloading
 * blocks attack, and a running activity cannot be started again. readyComplete turns true only
 * when the ready sequence finishes, and CreateWeap or Hide clears it. Subclasses check
 * readyComplete before continuous fire through Attack(bool).
 */
using System.Collections;
using System;
using UnityEngine;
using System.Collections.Generic;

public class Weap : MonoBehaviour
{
    bool attackState;//正在攻击状态
    bool reloadState;//正在装弹状态
    bool readyState;//正在准备状态

    protected bool readyComplete;

    protected bool ReadyState { get { return readyState; } }
    protected bool ReloadState { get { return reloadState; } }
    //插入获得枪类型的属性
    public WeapType weapType
    {
        get
        {
            // data.type is shifted down by one, so type 1 maps to the enum value 0.
            return (WeapType)(weapdata.data.type - 1);
        }
    }
    protected WeapData weapdata;

    public WeapData WeapData
    {
        get { return weapdata; }
    }

    /// <summary>
    /// 初始化武器
    /// </summary>
    /// <param name="id">武器Id</param>
    public void CreateWeap(int id)
    {
        // Clearing readyComplete means a newly created weapon waits for Ready to finish before
        // subclasses treat it as usable.
        readyComplete = false;
        weapdata = new WeapData(id);
        // Init runs after weapdata is set, so overrides can read it.
        Init(id);
    }
    /// <summary>
    /// 武器初始化
    /// </summary>
    protected virtual void Init(int id)
    {
    }

    /// <summary>
    /// 准备开始的一些状态恢复方法
    /// </summary>
    protected virtual void ResetState()
    {
        attackState = false;
        reloadState = false;
        readyState = false;
    }

    /// <summary>
    /// 攻击
    /// </summary>
    public void Attack()
    {
        // Attacks are refused while readying or reloading, and a repeat call during an attack is
        // ignored until AttackINI clears the flag.
        if (readyState || reloadState) return;
        if (!attackState)
        {
            attackState = true;
            // Input listeners hear that an attack started; AttackINI sends the matching false.
            InputEvent.Ins.AttackExqute(true);
            StartCoroutine(Task(AttackStart, AttackINI));
        }
    }

    #region 主武器攻击
    /// <summary>
    /// 攻击开始
    /// </summary>
    /// <returns></returns>
    protected virtual float AttackStart()
    {
        return 0;
    }

    /// <summary>
    /// 结束
    /// </summary>
    protected virtual void AttackEnd()
    {

    }

    /// <summary>
    /// 初始状态
    /// </summary>
    private void AttackINI()
    {
        AttackEnd();
        InputEvent.Ins.AttackExqute(false);
        attackState = false;
    }
    #endregion

    #region 火焰 喷气攻击
    /// <summary>
    /// 攻击动画是否循环 true循环 false不循环
    /// </summary>
    public void AttackLoop(bool loop)
    {
        // Passes straight to the override without the state checks Attack() makes, so subclasses
        // must check readyComplete themselves.
        Attack(loop);
    }
    protected virtual void Attack(bool attack)
    {
    }
    #endregion

    /// <summary>
    /// 主武器攻击的 伤害
    /// </summary>
    public virtual void AttackDamage()
    {

    }

    public void Ready()
    {
        gameObject.SetActive(true);

        // The object is always activated, but the sequence starts only once; readyState stays true
        // until ResetState in ReadyINI clears it.
        if (!readyState)
        {
            readyState = true;
            StartCoroutine(Task(ReadyStart, ReadyINI));
        }
    }

    private void ReadyINI()
    {
        ReadyEnd();
        // ResetState clears all three flags, including readyState, after ReadyEnd has run;
        // readyComplete is set last.
        ResetState();
        readyComplete = true;
    }

    /// <summary>
    /// 装备开始
    /// </summary>
    /// <returns>等待时间</returns>
    protected virtual float ReadyStart()
    {
        return 0;
    }

    /// <summary>
    /// 装备后
    /// </summary>
    protected virtual void ReadyEnd()
    {

    }

    public IEnumerator Task(Func<float> start, Action end)
    {
        // A null start also skips the end action.
        if (start == null) yield break;
        float waitTime = start();
        // With no positive wait, the end action runs at once, inside the StartCoroutine call.
        if (waitTime > 0)
            yield return new WaitForSeconds(waitTime);
        if (end != null)
            end();
    }
    /// <summary>
    /// 换弹
    /// </summary>
    public void Reload()
    {
        if (readyState)
            return;

        if (!reloadState)
        {
            reloadState = true;
            StartCoroutine(Task(ReloadStart, ReloadINI));
        }
    }

    /// <summary>
    /// 装弹开始
    /// </summary>
    /// <returns>装弹时间</returns>
    protected virtual float ReloadStart()
    {
        return 0;
    }

    private void ReloadINI()
    {
        ReloadEnd();
        reloadState = false;
        // Reload may start during an attack, and because this also clears attackState, a new
        // Attack can begin once the reload ends.
        attackState = false;
    }

    protected virtual void ReloadEnd()
    {

    }

    /// <summary>
    /// A separate reload sequence that sets the flag after ReloadStart and clears it before
    /// ReloadEnd, without touching attackState.
    /// </summary>
    IEnumerator ReloadAction()
    {
        float time = ReloadStart();
        reloadState = true;
        yield return new WaitForSeconds(time);
        reloadState = false;
        ReloadEnd();
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public virtual void Hide()
    {
        // Stopping coroutines first means pending INI methods never run, so End hooks are skipped
        // and the closing input event is sent here when an attack was in progress.
        StopAllCoroutines();
        if (attackState) InputEvent.Ins.AttackExqute(false);
        ResetState();
        gameObject.SetActive(false);
        readyComplete = false;
    }
}
