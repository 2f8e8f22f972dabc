/*
 * Damage behaviour for a BaseMonster. A hit on the head bone kills outright. Any other hit plays a
 * hurt sound and a blended Beattack reaction, subtracts the damage and updates the boss bar for
 * types 2 and 4, then calls Die once hit points reach 0. It returns false only when a non-head hit
 * kills.
 */
using UnityEngine;

public class ZomDamage : IzomDamage
{
    public bool Damage(BaseMonster monster, Transform attackPos, Vector3 attackDir, int damage)
    {
        BodyPos pos;
        if (MonsterUtil.bodyDic.TryGetValue(attackPos.name, out pos))
        {
            if (pos == BodyPos.Head)
            {
                monster.currentHP = 0;
                monster.Die(attackPos, attackDir);
                return true;
            }
        }
        MonsterUtil.PlayVoice(monster.audiofx, monster.beattackSnd);
        Animation anim = monster.GetComponent<Animation>();
        anim["Walk"].layer = 0;
        AnimationState beattackState = anim["Beattack"];
        beattackState.layer = 1;
        beattackState.blendMode = AnimationBlendMode.Blend;
        // Beattack on layer 1 at weight 0.7 blends over Walk on layer 0 instead of replacing it.
        beattackState.weight = 0.7f;
        anim.CrossFade("Beattack");
        monster.currentHP -= damage;
        if (monster.data.type == 2 || monster.data.type == 4)
        {
            InputEvent.Ins.BossHpChangeExqute(monster.currentHP, monster.data.maxHP);
        }
        if (monster.currentHP <= 0)
        {
            monster.Die(attackPos, attackDir);
            return false;
        }
        return true;
    }
}
