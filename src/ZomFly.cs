/*
 * The flying enemy always dies by playing the "dieFlyEffect" particle at its position, which is
 * removed after dieLifeTime.
 */
using UnityEngine;

[RequireComponent(typeof(NavMeshAgent))]
public class ZomFly : CharacterSystem
{
    public float flyHeight = 4f;

    public override void Die()
    {
        GameObject dieEffect = MemPool.ins.Create("dieFlyEffect", transform.position, transform.rotation, Vector3.one, null);
        dieEffect.SetActive(true);
        MonsterUtil.PlayParticle(dieEffect);
        Destroy(dieEffect, dieLifeTime);
    }
}
