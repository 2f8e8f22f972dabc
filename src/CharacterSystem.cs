/*
 * Default death and speed setup for enemies driven by a NavMeshAgent. Die picks a ragdoll most of
 * the time and a particle effect otherwise. Both results are destroyed after dieLifeTime.
 */
using System;
using UnityEngine;

public class CharacterSystem : Character
{
    public float dieLifeTime = 1.5f;
    NavMeshAgent agent;

    /// <summary>
    /// Init copies the speed from monsterdata, so Create must have set monsterdata first.
    /// </summary>
    public override void Init()
    {
        agent = GetComponent<NavMeshAgent>();
        agent.speed = monsterdata.Speed;
    }

    public override void Die()
    {
        // Random.value lies in [0,1], so the ragdoll is chosen about 90% of the time.
        if (UnityEngine.Random.value > 0.1f)
        {
            DieRagdoll();
        }
        else
        {
            DieParticle();
        }

    }

    public void DieRagdoll()
    {
        string ragdollName = transform.name;
        ragdollName += "_ragdoll";
        GameObject r = MemPool.ins.CreateRagdoll(ragdollName);
        GameObject go = Instantiate(r);
        MonsterUtil.CopyBone(transform.GetChild(0), go);
        Rigidbody[] rigid = go.GetComponentsInChildren<Rigidbody>(true);
        foreach (Rigidbody t in rigid)
        {
            // Explosions push each body outward from the hit point with force 2000 and radius 50.
            // Other hits get an impulse of five times the attack direction.
            if (attackargs.attackType == AttackType.explosion)
            {
                t.AddExplosionForce(2000, attackargs.attackPoint, 50);
            }
            else
            {
                t.AddForce(attackargs.attackDir * 5, ForceMode.Impulse);
            }
        }

        #region HitHead
        if (attackargs.posName == "Bip001 Head")
        {
            RagDoll ra = go.GetComponent<RagDoll>();
            if (!ra)
            {
                // Without a RagDoll component, the ragdoll is only given its timed Destroy.
                Destroy(go, dieLifeTime);
                return;
            }
            ra.head.enabled = false;
            // Blood spawns under the hit transform, and the headshot counter increases.
            GameObject bloodEffect = MemPool.ins.Create("blood", attackargs.src.localPosition, attackargs.src.localRotation, attackargs.src.localScale, attackargs.src);
            ZombieDeadManager.Ins.tjjudge.HitHeadCount++;
        }
        #endregion
        Destroy(go, dieLifeTime);
    }

    public void DieParticle()
    {
        GameObject d = MemPool.ins.Create("dieEffect", transform.position, transform.rotation, Vector3.one, null);
        d.SetActive(true);
        MonsterUtil.PlayParticle(d);
        Destroy(d, dieLifeTime);

    }
}
