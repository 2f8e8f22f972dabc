/*
 * When the player finishes initialising, this loads the current level's spawn points and starts
 * spawning the monster groups listed in that level's pass row. AttackNum walks the groups in
 * order, and SpawnMonster spawns each group's waves one at a time. The shared spawnMonsterState
 * flag holds the next group back until the current one finishes. Each monster appears beside a
 * spawn point with a smoke effect. GetVec hands out the points without repeats by moving them
 * between spawnPoints and usedSpawnPoints.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class EnemySpawn : MonoBehaviour
{

	/// <summary>
	/// 怪物地址
	/// </summary>
	[NonSerialized]
	public List<GameObject> monsterList;

	List<Vector3> spawnPoints = new List<Vector3>();        //刷怪点列表
	/// <summary>
	/// Holds points already handed out by GetVec; once spawnPoints is empty the two lists swap roles.
	/// </summary>
	List<Vector3> usedSpawnPoints = new List<Vector3>();

	private List<pass>                  data;
	private int maxtime;             //刷怪间隔
	private float timespan;          //刷活着的怪的时间
	private GameObject go = null;          //烟雾
	private float                   spawnRange = 1f;
	private bool                spawnMonsterState; //怪物是否刷新完毕
	// Use this for initialization
	void Start()
	{
		data = Config.GetTable<pass>();
		go = Resources.Load("yan") as GameObject;
		InputEvent.Ins.PlayerInitComplete += InitPlayer;
	}
	//初始化刷怪点
	public void InitPlayer()
	{
		spawnPoints.Clear ();
		// The table key is the 1-based level number as a string, so index 0 reads row "1".
		pass p=Config.GetInfo<pass>((PlayerDB.Ins.currentGuankaIndex+1)+"");
		// mPoint is a ';'-separated list, and each entry is parsed by ToVector3.
		string[] listPoints = p.mPoint.Split(';');
		foreach (var item in listPoints)
		{
			spawnPoints.Add(item.ToVector3());
		}

		CreatStart(PlayerDB.Ins.currentGuankaIndex+1);
	}
	/// <summary>
	/// 获取关卡的怪难度
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	private pass GetBatch(int id)
	{
		return data.Find(i => i.ID == id);
	}

	private int GetMaxTime(int id)
	{
		pass batch = GetBatch(id);
		return batch.maxTime;
	}

	private float GetTimeSpan(int id)
	{
		pass batch = GetBatch(id);
		// The float cast keeps the fraction; with maxTime 30, mixTime 10 and group 4 this gives 5
		// seconds, the amount by which each later wave's timeout shrinks.
		return (batch.maxTime - batch.mixTime) / (float)batch.group;
	}

	public void CreatStart(int id)
	{
		pass batch = GetBatch(id);
		maxtime = GetMaxTime(id);
		timespan = GetTimeSpan(id);

		//1_1_3;2_3_5
		StartCoroutine(AttackNum(batch.monsterID, batch));
	}



	/// <summary>
	/// 协成处理刷怪
	/// </summary>
	/// <param name="attackCmd">刷怪指令</param>
	/// <param name="p">关卡数据</param>
	/// <returns></returns>
	/// 

	//怪物ID_每波怪物数_波数 这种格式，多组用;分隔
	private IEnumerator AttackNum(string attackCmd, pass p)
	{
		// Each group reads monsterID_countPerWave_waveCount. TrimEnd stops a trailing ';' from
		// producing an empty group, so "1_1_3;2_3_5;" yields two groups.
		foreach (var cmd in attackCmd.TrimEnd(';').Split(';'))
		{
			int wavenum = 0;
			int monsterNum = 0;
			var arr = cmd.Split('_');

			var monsterID = arr[0];
			monsterNum = int.Parse(arr[1]);
			wavenum = int.Parse(arr[2]);
			StartCoroutine(SpawnMonster(monsterID, wavenum, monsterNum, p));

			// StartCoroutine runs SpawnMonster up to its first yield, so the flag is already true
			// here and this loop holds the next group until the current one ends.
			while (spawnMonsterState)
			{
				yield return new WaitForFixedUpdate();
			}
		}
	}

	private IEnumerator SpawnMonster(string monsterID, int waveNum, int monsterNum, pass p)
	{

		spawnMonsterState = true;
		float monsterWaveTempTime = 0f;//每波间隔 即上波死亡到下波刷前等待时间
		for (int i = 0; i < waveNum; i++)
		{

			//每一波  
			int monWaveNum = 0;
			for (int j = 0; j < monsterNum; j++)
			{
				//生成怪物
				var obj = CreateMonster(monsterID);

				Character zombie = obj.GetComponent<Character>();
				if (zombie != null)
				{
					zombie.Create(int.Parse(monsterID), p.ID);
				}
				else
				{
					spawnMonsterState = false;
					yield break;
				}
				yield return new WaitForSeconds(0.5f);
				monWaveNum += 1;
			}
			//超时或全部小怪已经死亡的情况下进行下一波
			while (true)
			{
				// A wave ends when ZombieDeadManager's death count equals the number spawned in
				// this wave. The count and the wait are then reset so they start again for the next wave.
				if (monWaveNum == ZombieDeadManager.Ins.currentWaveDC)
				{
					ZombieDeadManager.Ins.currentWaveDC = 0;
					monsterWaveTempTime = 0;
					break;
				}
				else
				{
					monsterWaveTempTime = monsterWaveTempTime + Time.deltaTime;
				}

				// The timeout is maxtime - timespan*i, for example 30, 25 and 20 seconds for waves
				// 0 to 2. It counts only time spent waiting here, added once per fixed-update
				// wait.
				if (monsterWaveTempTime >= maxtime - timespan * i)
				{
					monsterWaveTempTime = 0;
					break;
				}

				yield return new WaitForFixedUpdate();
			}
		}
		//刷新结束
		spawnMonsterState = false;
	}
	/// <summary>
	/// 创建怪
	/// </summary>
	/// <returns>The monster.</returns>
	GameObject CreateMonster(string monsterID)
	{
		var monsterDataList = Config.GetTable<monster>();
		var monsterData = monsterDataList.Find(i => (i.ID + "").Equals(monsterID));
		// A random offset from 0 to spawnRange on x and z keeps monsters drawn from the same point
		// from stacking exactly.
		Vector3 VecPos = GetVec() + new Vector3(UnityEngine.Random.value * spawnRange, 0, UnityEngine.Random.value * spawnRange);

		GameObject monsterPrefab = MemPool.ins.CreateMonster(monsterData.image);

		GameObject monsterObj = Instantiate(monsterPrefab);
		monsterObj.name = monsterData.image;

		//烟雾
		GameObject temgo = Instantiate(go);
		temgo.transform.position = VecPos;
		temgo.transform.rotation = Quaternion.identity;
		temgo.transform.localScale = Vector3.one;
		temgo.PlayAllParticle(true);
		temgo.AddComponent<AutoDestroy>();

		//显示怪物
		monsterObj.SetActive(true);
		monsterObj.transform.position = VecPos;
		return monsterObj;
	}

	void OnDestroy()
	{
		InputEvent.Ins.PlayerInitComplete -= InitPlayer;
	}
	private Vector3 GetVec()
	{
		// After every point has been used once, draws come from usedSpawnPoints and go back into spawnPoints. With
		// 3 points, the 4th draw takes from usedSpawnPoints.
		List<Vector3> current = spawnPoints.Count > 0 ? spawnPoints : usedSpawnPoints;
		List<Vector3> other = spawnPoints.Count > 0 ? usedSpawnPoints : spawnPoints;
		int ran = UnityEngine.Random.Range(0, current.Count);

		var pos = current[ran];
		other.Add(current[ran]);
		current.RemoveAt(ran);
		return pos;
	}
}
