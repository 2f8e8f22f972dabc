/*
 * Entry point for hits on a monster. Attack adds a pooled fire effect for fire attacks, then
 * forwards every hit, whatever its type, to BaseMonster.Damage.
 */
using UnityEngine;

/// <summary>
/// 控制受攻击
/// </summary>
public class BeAttack : MonoBehaviour
{
    GameObject particle;
    public BaseMonster zombie;

    public enum WeapType
    {
        knife, shoot, launch
    }

    /// <summary>
    /// 攻击方法
    /// </summary>
    public void Attack(Vector3 attackDir, int damage, AttackType at)
    {
        switch (at) {
            case AttackType.knife:
                break;
            case AttackType.shoot:
                break;
            case AttackType.fire:
                // The particle field holds at most one fire effect, so later fire hits add none
                // while it still exists. It is handed to CollectAndDestory with 4 as its delay
                // argument.
                if (!particle) {
                    particle = MemPool.ins.Create("fire03", transform.localPosition, transform.localRotation, Vector3.one, transform);
                    particle.name = "fire03";
                    MemPool.ins.CollectAndDestory(particle, 4);
                }
                break;
        }
        // The monster is looked up on the first hit if none was assigned in the inspector, then
        // kept for later hits.
        if (!zombie) zombie = GetComponent<BaseMonster>();
        zombie.Damage(transform, attackDir, damage);
    }

}
