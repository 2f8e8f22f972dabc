/*
 * Pushes an enemy back while the hit animation state plays by flipping its parent NavMeshAgent's
 * speed negative.
 */
using UnityEngine;

public class Beattack : StateMachineBehaviour
{
    public GameObject go;
    //被攻击回弹
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {       
        var agent = animator.GetComponentInParent<UnityEngine.NavMeshAgent>();
        agent.speed = -agent.speed;
    }
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        var agent = animator.GetComponentInParent<UnityEngine.NavMeshAgent>();
        // Abs gives a positive speed whatever sign earlier entries left.
        agent.speed = Mathf.Abs(agent.speed);
    }
}
