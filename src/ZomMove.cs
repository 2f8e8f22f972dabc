/*
 * Ground movement: while move is set, keeps Walk playing and steps the CharacterController
 * straight at the player. It moves at twice the configured speed per second.
 */
using UnityEngine;

public class ZomMove : IzomMove
{
    public void Move(BaseMonster monster)
    {
        #region 移动
        if (monster.move)
        {
            // Checking IsPlaying avoids restarting the crossfade every frame.
            if (!monster.anim.IsPlaying("Walk"))
            {
                monster.anim.CrossFade("Walk");
            }
            Vector3 wayDirection = (PlayerControl.Ins.transform.position - monster.transform.position).normalized;
            Vector3 movement = wayDirection * monster.data.Speed * 2;
            monster.character.Move(movement * Time.deltaTime);
        }
        #endregion  
    }

    public void StopMove(BaseMonster monster)
    {
       
    }
}
