/*
 * Acts as the central event hub: other components subscribe to its public delegates, and each
 * Exqute method invokes its delegate only when something is subscribed. Every frame, Update
 * advances the stick polling in CPInput and turns the OK button and the four stick directions into
 * fire, weapon change, reload, heal and grenade events. The static instance is set in Awake, so
 * subscribers that read Ins in Start depend on this object having awoken first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InputEvent : MonoBehaviour
{
    static InputEvent ins;

    public Action<bool> FirePress;//开火交互用
    public Action FireDown;//开火单击专用
    public Action ReloadDown;//替弹
    public Action<int> ChangeWeap;//切换武器
    public Action<bool> Attack;//攻击按键响应
    public Action<int> ChangeWeapComplete;//武器切换类型

    public Action<int> Damage;//玩家受到伤害
    public Action<string, string> AmmoNum;//弹药修改

    public Action<int> ScoreChange;//分数改变
    public Action<int> GoldChange;//金币改变

    public Action BossHint;//boss警示
    public Action<int, int> BossHpChange;//血量改变
    public Action<GameObject> InView;//进入镜头
    public Action PlayerInitComplete;//玩家初始化完毕(（初始出武器后）
    public Action ThrowShouLei;
    public Action MonsterDie;//怪物死亡
    public Action zhandouComplete;//战斗结束

    public Action Cure;//治疗
    public Action<string> computeCD;
    public Action<int, bool> judge;
    public Action DieEvent;
    /// <summary>
    /// Latch that makes holding OK raise FireDown and FirePress(true) only once per press.
    /// </summary>
    bool enter = false;
    /// <summary>
    /// Holds the last weapon slot requested with UP, cycling through 1, 2, 3, 0.
    /// </summary>
    int weapIndex = 0;
    CPInput input = new CPInput();
    public static InputEvent Ins
    {
        get {return ins;}
    }

    void Awake()
    {
        ins = this;
    }

    public void ComputeCDExqute(string name)
    {
        if (computeCD != null)
        {
            computeCD(name);
        }
    }
    public void CureExqute()
    {
        if (Cure != null)
        {
            Cure();
        }
    }

    public void zhandouCompleteExqute()
    {
        if (zhandouComplete != null)
        {
            zhandouComplete();
        }
    }

    public void PlayerInitCompleteExqute()
    {
        if (PlayerInitComplete != null)
        {
            PlayerInitComplete();
        }
    }

    public void ChangeWeapExqute(int index)
    {
        if (ChangeWeap != null)
        {
            ChangeWeap(index);
        }
    }
    public void ChangeWeapCompleteExqute(int index)
    {

        if (ChangeWeapComplete != null)
        {
            ChangeWeapComplete(index);
        }
    }
    public void AttackExqute(bool state)
    {
        if (Attack != null)
        {
            Attack(state);
        }
    }
    public void ReloadDownExqute()
    {
        if (ReloadDown != null)
        {
            ReloadDown();
        }
    }
    public void FirePressExqute(bool firePress)
    {
        if (FirePress != null)
        {
            FirePress(firePress);
        }
    }
    public void FireDownExqute()
    {
        if (FireDown != null)
        {
            FireDown();
        }
    }
    public void DamageExqute(int damagevalue)
    {
        if (Damage != null)
        {
            Damage(damagevalue);
        }
    }
    public void AmmoNumExqute(string current, string max)
    {
        if (AmmoNum != null)
        {
            AmmoNum(current, max);
        }
    }

    public void ScoreChangeExqute(int value)
    {
        if (ScoreChange != null)
        {
            ScoreChange(value);
        }
    }
    public void GoldChangeExqute(int value)
    {
        if (GoldChange != null)
        {
            GoldChange(value);
        }
    }

    public void DieExqute()
    {
        if (DieEvent != null)
        {
            DieEvent();
        }
    }

    public void BossCaution()
    {
        if (BossHint != null)
        {
            BossHint();
        }
    }
    public void BossHpChangeExqute(int value,int max)
    {
        if (BossHpChange != null)
        {
            BossHpChange(value,max);
        }
    }
    public void InViewExqute(GameObject go)
    {
        if (InView!=null)
        {
            InView(go);
        }
    }

    public void ThrowShouLeiExqute()
    {
        if (ThrowShouLei!=null)
        {
            ThrowShouLei();
        }
    }
    public void MonsterDieExqute()
    {
        if (MonsterDie!=null)
        {
            MonsterDie();
        }
    }

    public void jugdeExqute(int index,bool state)
    {
        if (judge!=null)
        {
            judge(index, state);
        }
    }
    /// <summary>
    /// Runs task(go) as a coroutine on this object; the time argument is not read.
    /// </summary>
    public void TaskAsync(GameObject go,float time,Func<GameObject,System.Collections.IEnumerator> task)
    {
        StartCoroutine(task(go));
    }
    void Update()
    {
        // Must run before the button checks below, because stick directions only register when
        // their stamped frame equals the current frame.
        input.CPLoop();
        if (CPInput.GetButtonDown(MJKeyCode.OK) && !enter)
        {
            // FireDown is raised before FirePress(true), so single-shot listeners are notified
            // before hold listeners.
            FireDownExqute();
            FirePressExqute(true);
            enter = true;
        }
        // Release does not check enter, so any release ends the held fire state and re-arms the
        // latch.
        if (CPInput.GetButtonUp(MJKeyCode.OK))
        {
            FirePressExqute(false);
            enter = false;
        }

        if (CPInput.GetButtonDown(MJKeyCode.UP))
        {
            // Resetting to -1 when above 2 makes the increment wrap: 0 becomes 1, 1 becomes 2, 2
            // becomes 3, and 3 becomes 0.
            weapIndex = weapIndex > 2 ? -1 : weapIndex;
            ChangeWeapExqute(weapIndex+=1);
        }

        // DOWN, LEFT and RIGHT come only from the stick through CPInput, where DOWN means a
        // positive Vertical axis.
        if (CPInput.GetButtonDown(MJKeyCode.DOWN))
        {
            ReloadDownExqute();
        }

        if (CPInput.GetButtonDown(MJKeyCode.LEFT))
        {
            CureExqute();
        }

        if (CPInput.GetButtonDown(MJKeyCode.RIGHT))
        {
            ThrowShouLeiExqute();
        }
    }
}
