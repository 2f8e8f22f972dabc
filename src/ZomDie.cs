/*
 * Death behaviour: plays a death sound and books the kill through DieCount. It then either returns
 * the monster to the pool and shows a particle effect, or swaps it for a ragdoll. Types 3 and 4
 * always take the effect path; other types get a ragdoll about 90% of the time. DieRagDoll builds
 * the ragdoll key from the monster's pool key plus "RagDoll", so each such type needs a matching
 * prefab in the resource list.
 */
using UnityEngine;
using System.Collections;

public class ZomDie : IzomDie
{
    BaseMonster monster;

    public void Die(BaseMonster monster, Transform attackPos, Vector3 attackDir)
    {
        this.monster = monster;
        MonsterUtil.PlayVoice(monster.audiofx, monster.dieSnd);
        DieCount(monster);
        if (monster.data.type == 3 || monster.data.type == 4)
        {
            MemPool.ins.Collect(monster.gameObject);
            DieEffect(monster);
        }
        else
        {
            // Random.value lies in [0,1], so only values below 0.1, about 10%, take the effect
            // path.
            if (Random.value >= 0.1f)
            {
                DieRagDoll(monster, attackPos, attackDir);
            }
            else
            {
                MemPool.ins.Collect(monster.gameObject);
                DieEffect(monster);
            }
        }
    }

    public void DieCount(BaseMonster monster)
    {
        PlayerControl.Ins.Left = false;
        PlayerControl.Ins.Right = false;
        ZombieDeadManager.Ins.currentDeadCount++;
        ZombieDeadManager.Ins.currentWaveDC++;
        ZombieDeadManager.Ins.sumDeadCount++;
        ZombieDeadManager.Ins.CurrentScore += monster.data.Score;
        ZombieDeadManager.Ins.CurrentGold += monster.data.Drop[0];
        ZombieDeadManager.Ins.CurrentDia += monster.data.Drop[1];
        if (monster.data.itemDrop != null)
        {
            for (int i = 0; i < monster.data.itemDrop.Count; i++)
            {
                // Items are appended without merging by id, unlike ZombieDeadManager.ItemCount.
                ZombieDeadManager.Ins.itemStore.Add(monster.data.itemDrop[i]);
            }
        }
        monster.move = false;
        monster.dieState = true;

        // Cancels every pending Invoke on the monster component.
        monster.CancelInvoke();
    }

    protected virtual void DieEffect(BaseMonster monster)
    {
        // Types 3 and 4 use their own effect prefab name.
        string name = monster.data.type == 3 || monster.data.type == 4 ? "dieFlyEffect" : "dieEffect";
        GameObject effect = MemPool.ins.Create(name, monster.transform.position, monster.transform.rotation, Vector3.one);
        effect.SetActive(true);

        ParticleSystem[] pts = effect.GetComponentsInChildren<ParticleSystem>(true);
        for (int i = 0; i < pts.Length; i++)
        {
            pts[i].Play();
        }
    }

    protected virtual void DieRagDoll(BaseMonster monster, Transform attackPos, Vector3 attackDir)
    {
        MonsterUtil.TurnOnOffColider(monster.transform, false);
        // Example key: a monster pooled as "zom" uses "zomRagDoll".
        GameObject ragdoll = MemPool.ins.Create(monster.GetComponent<DBField>().type + "RagDoll", monster.transform.position, monster.transform.rotation, monster.transform.localScale);
        // Only plain zom monsters get their pose copied; other types show their ragdoll in its
        // default pose.
        if (monster.GetComponent<DBField>().type != MemPool.PoolType.zom.ToString())
        {
            if (ragdoll != null)
            {
                ragdoll.SetActive(true);
            }
            MemPool.ins.Collect(monster.gameObject);
            return;
        }
        RagDoll ragDollScript = ragdoll.GetComponent<RagDoll>();
        if (ragDollScript)
        {
            ragDollScript.Create(attackPos);
        }
        #region 替换骨骼
        MonsterUtil.TurnOnOffColider(monster.transform, false);
        // The pose is copied before activation so the ragdoll appears where the monster stood.
        MonsterUtil.SetBone(monster.transform, ragdoll.transform);
        ragdoll.SetActive(true);
        MemPool.ins.Collect(monster.gameObject);
        #endregion

        #region 布娃娃施加作用力
        Rigidbody[] rigidbody = ragdoll.GetComponentsInChildren<Rigidbody>(true);
        foreach (Rigidbody rigi in rigidbody)
        {
            // Turning off kinematic hands the bodies to physics, so the ragdoll falls from the
            // copied pose.
            rigi.isKinematic = false;
        }
        #endregion
    }

    public IEnumerator ShowRagdollAfterDelay(GameObject ragdoll)
    {
        yield return new WaitForSeconds(0.2f);
        MemPool.ins.Collect(this.monster.gameObject);
        ragdoll.SetActive(true);
        ragdoll.transform.GetChild(0).gameObject.SetActive(true);
    }
}
