/*
 * Static helpers shared by the monster behaviours. They copy poses between a monster and its
 * ragdoll, toggle colliders, play particles and random sounds, check range, drive flying movement,
 * show damage numbers and book kills. The static constructor fills bodyDic once, mapping rig bone
 * names to hit zones. Most helpers read the player through PlayerControl.Ins and record kills on
 * ZombieDeadManager.Ins, so both singletons must exist before those calls. GetMonsterNum totals
 * the monster count configured for a pass.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class MonsterUtil
{
    /// <summary>
    /// Only the four listed bone names resolve; a hit on any other bone finds no entry.
    /// </summary>
    public static Dictionary<string, BodyPos> bodyDic;

    static MonsterUtil()
    {
        Dictionary<string, BodyPos> dicPos = new Dictionary<string, BodyPos>();
        dicPos.Add("Bip001 L Clavicle", BodyPos.LHand);
        dicPos.Add("Bip001 R Clavicle", BodyPos.RHand);
        dicPos.Add("Bip001 Head", BodyPos.Head);
        dicPos.Add("Bip001 Pelvis", BodyPos.Body);
        bodyDic = dicPos;
    }

    /// <summary>
    /// 科隆骨骼
    /// </summary>
    /// <param name="src">Source.</param>
    /// <param name="target">Target.</param>
    public static void SetBone(Transform src, Transform target)
    {
        // Both arrays include the roots and inactive children; matching by name costs source count
        // × target count comparisons.
        Transform[] targetBones = target.GetComponentsInChildren<Transform>(true);
        Transform[] srcBones = src.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < srcBones.Length; i++)
        {
            for (int j = 0; j < targetBones.Length; j++)
            {
                if (srcBones[i].name == targetBones[j].name)
                {
                    // Position and rotation are copied in world space, while scale is copied as
                    // local scale.
                    targetBones[j].position = srcBones[i].position;
                    targetBones[j].rotation = srcBones[i].rotation;
                    targetBones[j].localScale = srcBones[i].localScale;
                    // Stops at the first same-named target, so when names repeat in the target
                    // only the first one is posed.
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 骨骼替换
    /// </summary>
    /// <param name="src">Source.</param>
    /// <param name="dst">Dst.</param>
    public static void CopyBone(Transform src, GameObject dst)
    {
        // The root takes the source's world pose. Each child is then matched by name among the
        // source's direct children and recursed into, so subtrees with no counterpart keep their
        // pose.
        dst.transform.position = src.position;
        dst.transform.rotation = src.rotation;
        foreach (Transform child in dst.transform)
        {
            Transform new_src_child = src.Find(child.name);
            if (new_src_child)
            {
                CopyBone(new_src_child, child.gameObject);
            }
        }
    }

    /// <summary>
    /// 开关碰撞器
    /// </summary>
    /// <param name="target">Target.</param>
    /// <param name="onORoff">If set to <c>true</c> on O ro off.</param>
    public static void TurnOnOffColider(Transform target, bool onORoff)
    {
        // Without includeInactive, colliders on inactive objects are not found and keep their
        // state.
        Collider[] colliders = target.GetComponentsInChildren<Collider>();
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].enabled = onORoff;
        }
    }

    /// <summary>
    /// 播放粒子特效
    /// </summary>
    /// <param name="particle">Particle.</param>
    public static void PlayParticle(GameObject particle)
    {
        if (!particle)
        {
            return;
        }
        ParticleSystem[] particleSystems = particle.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < particleSystems.Length; i++)
        {
            particleSystems[i].Play();
        }
    }

    /// <summary>
    /// 播放随机音效
    /// </summary>
    /// <param name="audiosource">Audiosource.</param>
    /// <param name="clips">Clip.</param>
    public static void PlayVoice(AudioSource audiosource, List<AudioClip> clips)
    {
        if (audiosource && clips != null && clips.Count > 0)
        {
            // Integer Random.Range excludes its upper bound, so the index runs from 0 to Count-1.
            int index = UnityEngine.Random.Range(0, clips.Count);
            Voice.PlayOneShot(audiosource, clips[index], voiceType.forward);
        }
    }

    /// <summary>
    /// 玩家是否在攻击范围内
    /// </summary>
    /// <returns>The check.</returns>
    /// <param name="src">Source.</param>
    public static bool AttackCheck(Transform src, float attackRange)
    {
        // Compares squared distances to skip a square root: a range of 5 accepts squared distances
        // up to 25.
        float dis = Vector3.SqrMagnitude(src.position - PlayerControl.Ins.transform.position);
        return dis <= attackRange * attackRange;
    }

    /// <summary>
    /// 飞行
    /// </summary>
    /// <param name="src">Source.</param>
    public static void Fly(CharacterController src, float flyHeight)
    {
        // Aims at a point flyHeight above the player and moves at a fixed 2 units per second,
        // whatever the distance.
        Vector3 direction = (PlayerControl.Ins.transform.position - src.transform.position + new Vector3(0, flyHeight, 0)).normalized;
        src.Move(direction * Time.deltaTime * 2);
    }

    /// <summary>
    /// 伤害飘字
    /// </summary>
    /// <param name="target">Target.</param>
    /// <param name="value">Value.</param>
    /// <param name="damageType">Damage type.</param>
    public static void DamageText(Character target, int value, DamageType damageType)
    {
        // CreateEnemy places it at world (1,1,1) and activates it; the lines below hide it, park
        // it far away, reparent it and reset its scale before HUDTxt is set up.
        GameObject hud = MemPool.ins.CreateEnemy(MemPool.PoolType.HUD, PlayerControl.Ins.tipuiNode);
        hud.SetActive(false);
        hud.transform.position = new Vector3(1000, 1000, 1000);
        hud.transform.parent = PlayerControl.Ins.tipuiNode;
        hud.transform.localScale = Vector3.one;
        HUDTxt _hudTxt = hud.GetComponent<HUDTxt>();
        _hudTxt.SetTarget(target.txtPos, value);
        Vector3 first = new Vector3(0.6f, 0.6f, 0.6f);
        Vector3 last = Vector3.one;
        // A crit tweens from 0.6 to full size; other hits tween from 0.6 to 0.6 and stay small.
        if (damageType == DamageType.Crit)
        {
            _hudTxt.TweenScaleStart(first, last);
        }
        else
        {
            _hudTxt.TweenScaleStart(first, first);
        }
    }

    /// <summary>
    /// 标记怪物死亡为方向面朝向的那个方向
    /// </summary>
    public static void MonsterCount(MonsterValue value)
    {
        // Clears the player's side flags, which ZomBossManager.GetHint sets while a boss is out of
        // view.
        PlayerControl.Ins.Left = false;
        PlayerControl.Ins.Right = false;
        ZombieDeadManager.Ins.currentDeadCount++;
        ZombieDeadManager.Ins.currentWaveDC++;
        ZombieDeadManager.Ins.sumDeadCount++;
        ZombieDeadManager.Ins.CurrentScore += value.Score;
        // Drop rolls again on each read, so gold and diamonds come from two separate rolls of the
        // same drop string.
        ZombieDeadManager.Ins.CurrentGold += value.Drop[0];
        ZombieDeadManager.Ins.CurrentDia += value.Drop[1];

        if (value.itemDrop != null && value.itemDrop.Count > 0)
        {
            // AddItem merges the items by id into the running item list.
            ZombieDeadManager.Ins.AddItem(value.itemDrop);
        }

        InputEvent.Ins.MonsterDieExqute();
    }

    public static int GetMonsterNum(int id)
    {
        pass info = Config.GetInfo<pass>(id + string.Empty);
        // Entries are separated by ';' with the trailing one trimmed, and each entry is split on
        // '_' with fields 1 and 2 multiplied. For "5_3_4;6_2_1;" the total is 3×4 + 2×1 = 14.
        string[] monsters = info.monsterID.TrimEnd(';').Split(';');
        int num = 0;
        for (int i = 0, iMax = monsters.Length; i < iMax; i++)
        {
            string[] m = monsters[i].Split('_');
            num += (int.Parse(m[1]) * int.Parse(m[2]));
        }

        return num;
    }
}
