/*
 * Flying movement: heads for a point flyHeight above the player at a fixed 2 units per second,
 * ignoring the configured speed.
 */
using UnityEngine;

public class ZomMoveFly : IzomMove
{

    public void Move(BaseMonster monster)
    {
        #region 移动
        // While moveAnim is false, this crossfades to Walk on every call.
        if (!monster.moveAnim)
        {
            monster.anim.CrossFade("Walk");
        }
        if (monster.move)
        {
            // Needs a ZomFlyManager on the same object to supply flyHeight.
            ZomFlyManager zomFlyMana = monster.GetComponent<ZomFlyManager>();
            Vector3 wayDirection = (PlayerControl.Ins.transform.position - monster.transform.position + new Vector3(0, zomFlyMana.flyHeight, 0)).normalized;
            Vector3 movement = wayDirection * 2;
            monster.character.Move(movement * Time.deltaTime);
        }
        #endregion
    }

    public void StopMove(BaseMonster monster)
    {
    }
}
