using UnityEngine;

public class ZomLuRen : CharacterSystem
{
    /// <summary>
    /// This Init replaces the base one, so the agent speed is never set from monsterdata.
    /// </summary>
    public override void Init()
    {
        Debug.LogError("LUREN  POS:" + transform.position);
    }
    public override void Die()
    {
        DieParticle();
    }
}
