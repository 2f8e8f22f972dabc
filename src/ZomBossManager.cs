/*
 * Drives a boss monster: it walks at the player, attacks within 5 units and takes damage through
 * ApplyDamage. On death it records the kill, plays Die and returns to MemPool after dieTime
 * seconds. Init must run on each spawn or reuse; it loads stats, resets animation and flags,
 * starts walking after a random delay and shows the boss health bar. While alive, Update also sets
 * the player's Left or Right flag whenever the boss is outside the camera's field of view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ZomBossManager : BaseMonster
{
    private monster data;

    public bool dieState;
    private int currentHP;

    /// <summary>
    /// 掉落物
    /// </summary>
    string drop;

    //减血飘字
    private HUDText text;


    int maxHP;
    int attack;

    bool move;
    Animation anim;

    private bool attackState;

    public float dieTime = 8;

    public int GetMonType()
    {
        return 1;
    }

    private void InitData(int monsterID, int batchid)
    {
        List<monster> monsters = Config.GetTable<monster>();
        data = monsters.Find(i =>
        {
            return i.ID == monsterID;
        });

        // batchid serves as both the level multiplier and the endlessMode row id: hp 500, addHp 50
        // and batchid 4 give 650.
        maxHP = data.hp + data.addHp * (batchid - 1);
        attack = data.attack + data.addAttack * (batchid - 1);

        currentHP = maxHP;

        // The drop string comes from the endlessMode table only, whatever mode is selected.
        drop = Config.GetTable<endlessMode>().Find(i => i.ID == batchid).drop;
    }

    /// <summary>
    /// 掉落物
    /// </summary>
    /// <returns>The drop item.</returns>
    string[] GetDropInfo()
    {
        return drop.Split('_');
    }

    /// <summary>
    /// 掉落钱
    /// </summary>
    int GetDropMoney()
    {
        string[] dropInfo = GetDropInfo();
        int dropMoney = 0;
        // Only type "1" drops pay out here; see MonsterValue.Drop for the string format.
        if (dropInfo[0] == "1" && Random.Range(1, 101) <= int.Parse(dropInfo[3]))
        {
            dropMoney = Random.Range(int.Parse(dropInfo[1]), int.Parse(dropInfo[2]) + 1);
        }
        return dropMoney;
    }

    private void GetHurt(int damage)
    {
        // Hits after death are ignored, so the kill is booked once.
        if (dieState)
        {
            return;
        }
        anim.CrossFade("Beattack");
        currentHP -= damage;

        InputEvent.Ins.BossHpChangeExqute(currentHP, maxHP);

        if (currentHP <= 0)
        {
            PlayerControl.Ins.Left = false;
            PlayerControl.Ins.Right = false;
            // Forces the bar to 0, since currentHP may have gone below zero.
            InputEvent.Ins.BossHpChangeExqute(0, maxHP);
            ZombieDeadManager.Ins.currentDeadCount++;
            ZombieDeadManager.Ins.sumDeadCount++;
            ZombieDeadManager.Ins.currentWaveDC++;
            ZombieDeadManager.Ins.CurrentScore += data.value;
            ZombieDeadManager.Ins.CurrentGold += GetDropMoney();
            InputEvent.Ins.ScoreChangeExqute(data.value);
            anim.CrossFade("Die", 0.1f, PlayMode.StopAll);//后播停前播
            move = false;
            dieState = true;
            // The corpse stays for dieTime seconds (8 by default) before going back to the pool.
            Invoke("Sleep", dieTime);
            //关掉碰撞器
            GetComponent<Collider>().enabled = false;
        }
    }

    private void Sleep()
    {
        MemPool.ins.Collect(gameObject);
    }

    private void Reset()
    {
        gameObject.SetActive(true);
        GetComponent<Collider>().enabled = true;
        anim = GetComponent<Animation>();
        // The hit reaction plays on layer 1, blended at half weight over the walk.
        AnimationState beattackState = anim["Beattack"];
        beattackState.layer = 1;
        beattackState.blendMode = AnimationBlendMode.Blend;
        beattackState.weight = 0.5f;
        move = true;
        dieState = false;
        attackState = false;
    }

    /// <summary>
    /// 对象池回收重新使用算法
    /// </summary>
    /// <param name="ID">Identifier.</param>
    /// <param name="batchID">Batch ID.</param>
    public void Init(int ID, int batchID)
    {
        InitData(ID, batchID);
        Reset();
        StartCoroutine("StartAction");
        InputEvent.Ins.BossCaution();
        InputEvent.Ins.BossHpChangeExqute(currentHP, maxHP);
    }

    IEnumerator StartAction()
    {
        // Waits a random time between 0 and one Walk clip length before walking.
        float randomWaitTime = Random.value * anim["Walk"].length;
        yield return new WaitForSeconds(randomWaitTime);
        anim.Play("Walk");
    }

    /// <summary>
    /// 攻击玩家
    /// </summary>
    void AttackPlayer()
    {
        float distance = Vector3.Distance(PlayerControl.Ins.transform.position, transform.position);

        //5米攻击距离
        if (distance <= 5f)
        {
            // Only Reset sets move back to true, so once in range the boss stops chasing until its
            // next Init.
            move = false;
            if (!attackState && !dieState)
            {
                StartCoroutine("AttackAction");
            }
        }
    }

    IEnumerator AttackAction()
    {
        anim.Rewind("Attack");
        anim.CrossFade("Attack");
        // attackState blocks new attacks until this time has passed.
        float time = anim["Attack"].length;
        attackState = true;
        // Damage lands at the start of the clip.
        PlayerControl.Ins.ApplyDamage(attack, gameObject);
        yield return new WaitForSeconds(time);
        attackState = false;
    }

    /// <summary>
    /// 角色移动
    /// </summary>
    void CharactorMove()
    {
        if (move)
        {
            CharacterController charactor = GetComponent<CharacterController>();
            if (charactor)
            {
                // The offset is not normalised, so speed grows with distance: 20 units away with
                // speed 5 moves 20 × 0.1 × 5 = 10 units per second.
                charactor.Move((PlayerControl.Ins.transform.position - transform.position) * Time.deltaTime * 0.1f * data.speed);
            }
        }
    }

    void Update()
    {
        AttackPlayer();
        CharactorMove();
        if (!dieState)
            GetHint();
    }

    public void ApplyDamage(string attackPos, Vector3 attackDir, int damage)
    {
        // attackPos and attackDir are ignored; every hit goes straight to GetHurt.
        GetHurt(damage);
    }
    
    /// <summary>
    /// 判断方位
    /// </summary>
    void GetHint()
    {
        #region 方位计算和显示
        //玩家正前方为X轴  玩家右边为Y轴  进行向量叉积
        Vector3 sideCross = Vector3.Cross(-1 * PlayerControl.Ins.transform.forward, (-PlayerControl.Ins.transform.position + transform.position).normalized);
        // Judge reports whether the cross product points up; that sign tells the player's two
        // sides apart.
        bool isLeft = Judge(sideCross);
        Vector3 frontCross = Vector3.Cross(-1 * PlayerControl.Ins.transform.right, (-PlayerControl.Ins.transform.position + transform.position).normalized);
        bool isFront = Judge(frontCross);
        Vector3 toBoss = transform.position - PlayerControl.Ins.transform.position;

        float angleFromForward = Vector3.Angle(toBoss, PlayerControl.Ins.transform.forward);
        // Compares the angle off the player's forward with the camera's fieldOfView; inside it
        // both flags stay off.
        if (angleFromForward < PlayerControl.Ins.eyeCamera.fieldOfView)
        {
            PlayerControl.Ins.Left = false;
            PlayerControl.Ins.Right = false;
        }
        else
        {
            PlayerControl.Ins.Left = false;
            PlayerControl.Ins.Right = false;
            // isFront only changes the log text: left always sets Left and right always sets
            // Right, whether front or back.
            if (isLeft && isFront)
            {
                Debug.Log("左前");
                PlayerControl.Ins.Left = true;
            }
            else if (isLeft && !isFront)
            {
                Debug.Log("左后");
                PlayerControl.Ins.Left = true;
            }
            else if (!isLeft && isFront)
            {
                Debug.Log("右前");
                PlayerControl.Ins.Right = true;
            }
            else
            {
                Debug.Log("右后");
                PlayerControl.Ins.Right = true;
            }
        }
        #endregion
    }

    bool Judge(Vector3 cross)
    {
        if (cross.y > 0)
        {
            return true;
        }
        return false;
    }
}
