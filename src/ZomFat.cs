/*
 * The fat zombie's death swaps in its named ragdoll at the same position and rotation, with no
 * pose copy or force, and removes it after dieLifeTime.
 */
using UnityEngine;

[RequireComponent(typeof(NavMeshAgent))]
public class ZomFat : CharacterSystem
{

    public override void Die()
    {
        string ragdollName = transform.name;
        ragdollName += "_ragdoll";
        GameObject ragdollPrefab = MemPool.ins.CreateRagdoll(ragdollName);
        GameObject ragdoll = Instantiate(ragdollPrefab);
        ragdoll.transform.position = transform.position;
        ragdoll.transform.rotation = transform.rotation;
        Destroy(ragdoll, dieLifeTime);
    }
}
