/*
 * Adds nothing to BaseMonster beyond requiring a CharacterController, which Unity then adds with
 * it.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class ZombieManager : BaseMonster
{
}
