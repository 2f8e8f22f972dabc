/*
 * Attack behaviour for a BaseMonster: plays a random attack sound, restarts the Attack clip from
 * its first frame, and deals full damage immediately. It returns the clip duration in seconds;
 * AttackComplete clears attackState.
 */
using UnityEngine;

public class ZomAttack :IzomAttack
{
    public float Attack(BaseMonster monster)
    {
        Debug.LogError("攻击");
        MonsterUtil.PlayVoice(monster.audiofx, monster.attackSnd);
        AnimationState state = monster.anim["Attack"];
        state.speed = 1f;
        float time = state.length / state.speed;
        state.layer = 0;
        monster.anim.Rewind("Attack");
        monster.anim.CrossFade("Attack", 0.1f, PlayMode.StopAll);
        monster.attackState = true;
        PlayerControl.Ins.ApplyDamage(monster.data.attack, monster.gameObject);
        return time;
    }

    public void AttackComplete(BaseMonster monster)
    {
        monster.attackState = false;
    }
}
