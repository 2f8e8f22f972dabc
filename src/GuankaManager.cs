/*
 * Ends a level once enough monsters have died. The start time is taken when the player finishes
 * initialising, and each monster death compares the shared dead count with the level's total. Two
 * seconds after the total is reached, the battle-complete event fires and the result view opens.
 */
using UnityEngine;

public class GuankaManager:MonoBehaviour
{
    public int GuanKa;
    private int monsterSum;
 
    void Start()
    {
        // currentGuankaIndex is zero-based, while GetMonsterNum is passed the one-based level.
        monsterSum=MonsterUtil.GetMonsterNum(PlayerDB.Ins.currentGuankaIndex+1);
        InputEvent.Ins.MonsterDie += MonsterDie;
        InputEvent.Ins.PlayerInitComplete += PlayerInitComplete;
    }

    float startTime;
    private void PlayerInitComplete()
    {
        ViewManager.Ins.Show<zhanDouView>(node:PlayerControl.Ins.tipuiNode);
        startTime = ZombieDeadManager.Ins.tjjudge.startTime = Time.time;
    }

    private void MonsterDie()
    {
        if (monsterSum <= ZombieDeadManager.Ins.sumDeadCount)
        {
            ZombieDeadManager.Ins.tjjudge.CompleteTime = Time.time - startTime;                  
            ZombieDeadManager.Ins.tjjudge.GetResult();
            Invoke("MonsterResult", 2);
        }
    }

    private void MonsterResult()
    {
        InputEvent.Ins.zhandouCompleteExqute();
        ViewManager.Ins.Show<jieSuan>();
    }

    public void OnDestroy()
    {
        InputEvent.Ins.MonsterDie -= MonsterDie;
        InputEvent.Ins.PlayerInitComplete -= PlayerInitComplete;
    }
}
