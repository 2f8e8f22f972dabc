/*
 * Turns off physics collisions between the die and enemy layers once at start.
 */
using UnityEngine;

/// <summary>
/// 玩家死亡控制器
/// </summary>
public class PlayerDie : MonoBehaviour
{
	void Start ()
	{
	    Physics.IgnoreLayerCollision(LayerMask.NameToLayer("die"),LayerMask.NameToLayer("enemy"));
	}
	
}
