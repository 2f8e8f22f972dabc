/*
 * Drives a zombie's attack animation state and deals damage at most once per loop of the clip. On
 * entry the parent's NavMeshAgent is switched off and its NavMeshObstacle on, so the zombie stands
 * still and blocks others. Exit reverses both.
 */
using UnityEngine;

public class zomAttack : StateMachineBehaviour {
    bool attack = false;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        attack = false;
        var agent = animator.GetComponentInParent<UnityEngine.NavMeshAgent>();
        var obstacle = animator.GetComponentInParent<UnityEngine.NavMeshObstacle>();
        agent.enabled = false;
        obstacle.enabled = true;
    }

    // OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // Keeps only the fractional part of the loop position, for example 2.45 becomes 0.45.
        float pos = stateInfo.normalizedTime - Mathf.Floor(stateInfo.normalizedTime);
        if(pos > 0.3f) {
            // The flag is armed during the first 30% of each loop and cleared after the hit. Each
            // pass beyond 0.3 therefore applies the monster's attack value to the player only
            // once.
            if(attack) {
                var monster = animator.GetComponentInParent<Character>();
                if(monster && monster.monsterdata != null) {
                    PlayerControl.Ins.ApplyDamage(monster.monsterdata.attack, monster.gameObject);
                } else {
                    Debug.LogError("没有怪物数据");
                }
                attack = false;
            }
        } else {
            attack = true;
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        var agent = animator.GetComponentInParent<UnityEngine.NavMeshAgent>();
        var obstacle = animator.GetComponentInParent<UnityEngine.NavMeshObstacle>();
        agent.enabled = true;
        obstacle.enabled = false;
    }
}
