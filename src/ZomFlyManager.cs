/*
 * A BaseMonster that requires a CharacterController and holds a flyHeight that defaults to 4.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class ZomFlyManager : BaseMonster
{
    public float flyHeight = 4f;
}
