/*
 * Spawns monsters in waves for the selected play mode once the player has finished initialising.
 * The endlessMode rows for that mode form batches. CreatControl runs the batches in table order
 * and waits until the dead count reaches each batch's total. AttackNum runs the entries of a batch
 * one after another, and SpawnMonster creates each wave of an entry, then waits until its monsters
 * die or a shrinking time limit runs out. The coroutines coordinate through spawnMonsterState and
 * the counters on ZombieDeadManager. In VR mode monsters appear at child spawn points, and in
 * other modes on a random ring around the player.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyCreat : MonoBehaviour
{
    public float minDis = 25;
    public float maxDis = 45;
    private List<endlessMode> elm;
    private List<GameObject> batchmonster = new List<GameObject>(100);
    private List<GameObject> monsterCache = new List<GameObject>(25);
    private GameObject go;//生成时候创建的预制体;
    public float spawnRange = 5f;
    private List<GameObject> spawnPoints = new List<GameObject>();
    private List<GameObject> usedSpawnPoints = new List<GameObject>();
    void Start()
    {
        // Every child of this object becomes a spawn point; spawning waits for the
        // PlayerInitComplete event, and OnDestroy removes the handler.
        for (int i = 0; i < transform.childCount; i++)
        {
            spawnPoints.Add(transform.GetChild(i).gameObject);
        }
        go = Resources.Load("yan") as GameObject;
        elm = Config.GetTable<endlessMode>().FindAll(i => i.type == (int)PlayerDB.Ins.SelectedPattern);
        InputEvent.Ins.PlayerInitComplete += CreatStart;
    }

    private endlessMode GetBatch(int id)
    {
        // Returns null when no row has this grade, and the callers below then throw.
        return elm.Find(i => i.grade == id && (int)PlayerDB.Ins.SelectedPattern == i.type);
    }

    private int GetMaxTime(int id)
    {
        endlessMode mode = GetBatch(id);
        return mode.maxTime;
    }

    private float GetTimeSpan(int id)
    {
        endlessMode mode = GetBatch(id);
        // Sets how much shorter each later wave's limit is: with maxTime 60, mixTime 30 and group
        // 5, the span is (60 - 30) / 5 = 6 seconds.
        return (mode.maxTime - mode.mixTime) / (float)mode.group;
    }

    void CreatStart()
    {
        ViewManager.Ins.Show<zhanDouView>(null, PlayerControl.Ins.tipuiNode);
        StartCoroutine(CreatControl());
    }
    private int GetBatchMonsterNum(int id)
    {
        int num = 0;
        endlessMode mode = GetBatch(id);
        // monsterID holds ';'-separated entries of the form id_count_waves, and the batch total is
        // the sum of count × waves; for example, 101_5_2;102_3_1 gives 10 + 3 = 13.
        string[] monsterIdStr = mode.monsterID.Split(';');
        for (int i = 0; i < monsterIdStr.Length; i++)
        {
            string[] childStr = monsterIdStr[i].Split('_');
            num += int.Parse(childStr[1]) * int.Parse(childStr[2]);
        }
        return num;
    }
    /// <summary>
    /// 一波怪死完再刷下一波
    /// </summary>
    /// <returns></returns>
    IEnumerator CreatControl()
    {
        for (int i = 0; i < elm.Count; i++)
        {
            endlessMode groupInfo = elm[i];
            // Wave numbers start at 1. The wait compares against GetBatchMonsterNum(i + 1), which
            // looks up grade i + 1, while AttackNum uses the row's own grade, so the grades need
            // to run 1, 2, 3 in row order.
            ZombieDeadManager.Ins.currentWaveNum = i + 1;
            StartCoroutine(AttackNum(groupInfo.monsterID, groupInfo.grade));
            while (true)
            {
                // Checked every physics step; the dead count must match the total exactly, and it
                // goes back to 0 before the next batch.
                if (ZombieDeadManager.Ins.currentDeadCount == GetBatchMonsterNum(i + 1))
                {
                    ZombieDeadManager.Ins.currentDeadCount = 0;
                    break;
                }
                yield return new WaitForFixedUpdate();
            }
        }
    }

    private void CreatSpecialMonster(endlessMode e, int batchid)
    {
        if (e.specialMonster == 0)
            return;
        // specialMonsterID has the form id_count_chance. rand runs from 1 to 100, so a chance of
        // 30 spawns the group when rand is 30 or less, which is 30% of the time.
        string[] special = e.specialMonsterID.Split('_');
        int rand = Random.Range(1, 101);
        if (rand > int.Parse(special[2]))
        {
            return;
        }
        for (int i = 0; i < int.Parse(special[1]); i++)
        {
            GameObject monsterObj = CreateMonster(special[0]);
            ZombieManager zombie = monsterObj.GetComponent<ZombieManager>();
            zombie.Init(int.Parse(special[0]), batchid);
        }
    }
    /// <summary>
    /// 单次波数攻击
    /// </summary>
    /// <param name="attackCmd"></param>
    /// <returns></returns>
    IEnumerator AttackNum(string attackCmd, int batchid)
    {
        string[] cmds = attackCmd.Split(';');
        foreach (var cmd in cmds)
        {
            /*@怪物ID_数量_波数 */
            int wavenum = 0;
            int monsterNum = 0;
            string[] parts = cmd.Split('_');
            string monsterID = parts[0];
            monsterNum = int.Parse(parts[1]);
            wavenum = int.Parse(parts[2]);
            // StartCoroutine runs SpawnMonster up to its first yield at once, so spawnMonsterState
            // is already true when the wait below first checks it.
            StartCoroutine(SpawnMonster(monsterID, wavenum, monsterNum, batchid));
            while (spawnMonsterState) //上一个波次刷完再刷下一波，没怪再重刷下一波
            {
                yield return new WaitForFixedUpdate();
            }
        }
    }
    /// <summary>
    /// Stays true while a SpawnMonster coroutine runs; AttackNum waits on it, so only one entry
    /// spawns at a time.
    /// </summary>
    private bool spawnMonsterState;
    IEnumerator SpawnMonster(string monsterID, int waveNum, int monsterNum, int batchid)
    {
        spawnMonsterState = true;
        int maxtime = GetMaxTime(batchid);
        float timespan = GetTimeSpan(batchid);
        float waveTime = 0;
        for (int k = 0; k < waveNum; k++)
        {
            int monWaveNum = 0;
            for (int i = 0; i < monsterNum; i++)
            {
                GameObject monsterObj = CreateMonster(monsterID);
                // Only objects with a Character component are set up with their ID and batch.
                Character zombie = monsterObj.GetComponent<Character>();
                if (zombie != null)
                {
                    zombie.Create(int.Parse(monsterID), batchid);
                }
                monsterCache.Add(monsterObj);
                batchmonster.Add(monsterObj);
                monWaveNum++;
            }
            while (true)
            {
                // A wave ends when the per-wave dead count equals the number spawned, or when the
                // wave's time limit passes; either way waveTime goes back to 0.
                if (monWaveNum == ZombieDeadManager.Ins.currentWaveDC)
                {
                    ZombieDeadManager.Ins.currentWaveDC = 0;
                    waveTime = 0;
                    break;
                }
                waveTime += Time.deltaTime;
                // The limit shrinks by timespan for each wave k: with maxTime 60 and a span of 6,
                // waves 0, 1 and 2 wait up to 60, 54 and 48 seconds.
                if (waveTime >= maxtime - timespan * k)
                {
                    waveTime = 0;
                    break;
                }
                yield return new WaitForFixedUpdate();
            }
        }
        spawnMonsterState = false;
    }


    /// <summary>
    /// 创建一个monsterObj
    /// </summary>
    /// <param name="monsterID"></param>
    /// <returns></returns>
    private GameObject CreateMonster(string monsterID)
    {
        
        // Table IDs are compared as strings with the monsterID text; if no row matches,
        // monsterProp is null.
        monster monsterProp = Config.GetTable<monster>().Find(i => (i.ID + string.Empty).Equals(monsterID));
        // In VR mode a spawn point is used; other modes use a ring position shifted by up to
        // spawnRange on x and z.
        Vector3 vec = PlayerDB.Ins.SelectedPattern == PatternType.VR ? GetVec() : GetRanVec() + new Vector3(Random.value * spawnRange, 0, Random.value * spawnRange);
        // A smoke effect, loaded from Resources in Start, is placed at the spawn position and
        // given AutoDestroy before the monster appears.
        GameObject smoke = Instantiate(go);
        smoke.transform.position = vec;
        smoke.transform.rotation = Quaternion.identity;
        smoke.transform.localScale = Vector3.one;
        WeapUtil.PlayAllParticle(smoke, true);
        smoke.AddComponent<AutoDestroy>();
        // The pooled prefab is copied with Instantiate, and the copy is named after the table's
        // image field.
        GameObject monsterPreb = MemPool.ins.CreateMonster(monsterProp.image);
        GameObject monsterObj = Instantiate(monsterPreb);
        monsterObj.name = monsterProp.image;
        if (!monsterObj)
        {
            Debug.LogError(monsterProp.image);
        }
        monsterObj.SetActive(true);
        monsterObj.transform.position = vec;
        return monsterObj;
    }
    public void OnDestroy()
    {
        InputEvent.Ins.PlayerInitComplete -= CreatStart;
    }
    private Vector3 GetRanVec()
    {
        float r = Random.Range(minDis, maxDis);
        float angle = Random.Range(0f, 360f);
        //定义怪物位置;
        Vector3 playerPosition = PlayerControl.Ins.transform.position;
        // The point lies r units from the player at the player's height; Mathf.Cos and Mathf.Sin
        // treat angle as radians.
        Vector3 spawnPosition = new Vector3(playerPosition.x + r * Mathf.Cos(angle), PlayerControl.Ins.transform.position.y, playerPosition.z + r * Mathf.Sin(angle));
        return spawnPosition;
    }
    private Vector3 GetVec()
    {
        // Points are used without repeats: each pick moves from the current list to the other one,
        // and once the current list is empty the two lists swap roles, so with 4 points each is
        // used once every 4 spawns.
        List<GameObject> current = spawnPoints.Count > 0 ? spawnPoints : usedSpawnPoints;
        List<GameObject> other = spawnPoints.Count > 0 ? usedSpawnPoints : spawnPoints;
        int idx = Random.Range(0, current.Count);
        Vector3 vector = current[idx].transform.position;
        other.Add(current[idx]);
        current.RemoveAt(idx);
        return vector;
    }
}
