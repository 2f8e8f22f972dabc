/*
 * Holds a level's running totals: kills, score, gold, diamonds and collected items. The death code
 * updates them directly, and score changes go out through ScoreChangeExqute. Awake publishes the
 * instance as Ins. Start clears the totals and builds a tjJudge for the current stage index from
 * PlayerDB.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZombieDeadManager : MonoBehaviour
{
    /// <summary>
    /// 当前死亡数
    /// </summary>
    public int currentDeadCount;
    /// <summary>
    /// 当前波死亡数
    /// </summary>
    public int currentWaveDC;
    /// <summary>
    /// 通关状态 1 通关 2失败
    /// </summary>
    public int tjState;
    /// <summary>
    /// 总死亡数目
    /// </summary>
    public int sumDeadCount;
    /// <summary>
    /// 当前波数
    /// </summary>
    public int currentWaveNum;

    /// <summary>
    /// 当前分数
    /// </summary>
    private int currentScore;

    /// <summary>
    /// 当前金币
    /// </summary>
    public int CurrentGold;
    /// <summary>
    /// 当前钻石
    /// </summary>
    public int CurrentDia;

    //通关判断类
    public tjJudge tjjudge;

    public List<ItemStore> itemStore = new List<ItemStore>();

    public static ZombieDeadManager Ins { get; private set; }

    void Awake()
    {
        Ins = this;
    }

    void Start()
    {
        ResetState();
    }

    /// <summary>
    /// 当前分数
    /// </summary>
    /// <value>The current score.</value>
    public int CurrentScore
    {
        get { return currentScore; }
        set
        {
            // The event fires only on a real change, so setting the same score again stays silent.
            if (value != currentScore)
            {
                currentScore = value;
                InputEvent.Ins.ScoreChangeExqute(currentScore);
            }
        }
    }

    public void AddItem(IEnumerable<ItemStore> items)
    {
        foreach (ItemStore store in items)
        {
            ItemCount(store);
        }
    }

    /// <summary>
    /// 增加物品
    /// </summary>
    /// <param name="store">Store.</param>
    public void ItemCount(ItemStore store)
    {
        // Merges by id: adding id 7 × 2 and then id 7 × 3 leaves one entry with num 5. The first
        // ItemStore object is kept and changed in place.
        ItemStore existing = itemStore.Find(i => i.id == store.id);
        if (existing == null)
        {
            itemStore.Add(store);
        }
        else
        {
            existing.num += store.num;
        }
    }

    public void ResetState()
    {
        currentDeadCount = 0;
        sumDeadCount = 0;
        CurrentGold = 0;
        CurrentScore = 0;
        currentWaveNum = 0;
        tjState = 0;
        // Reads PlayerDB.Ins, so PlayerDB must be set up before this Start runs.
        tjjudge = new tjJudge(PlayerDB.Ins.currentGuankaIndex);
    }
}
