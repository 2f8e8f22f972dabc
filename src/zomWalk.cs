/*
 * Makes the parent NavMeshAgent chase the player's current position every frame while in the walk
 * state. On exit it sets speed to zero, and on the next entry it restores the cached speed.
 */
using UnityEngine;

public class zomWalk : StateMachineBehaviour {
    float speed;
    UnityEngine.NavMeshAgent agent;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        agent = animator.GetComponentInParent<UnityEngine.NavMeshAgent>();
        if(agent) {
            // A speed of zero or less means the last exit stopped the agent, so the cached value
            // is used. For example, 2 is cached, exit sets 0, and re-entry restores 2.
            var oldSpeed = agent.speed <= 0 ? speed : agent.speed;
            speed = Mathf.Abs(agent.speed = oldSpeed);
        }
    }

     // OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
     override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The attack state disables the agent, so this skips pathing while it is off.
        if(agent && agent.enabled) {
            agent.SetDestination(PlayerControl.Ins.transform.position);
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(agent) {
            agent.speed = 0;
        }
    }
}
