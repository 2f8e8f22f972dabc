/*
 * Runtime stats of one monster, built from its monster config row. The level comes from the pass
 * or endless-mode row that batchid points to, depending on the selected game mode. Stats grow
 * linearly with level, and drops are parsed from the batch row's drop string. Damage tracks hit
 * points and reports boss health.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonsterValue
{
    private monster data;
    private int level;
    private int id;

    public MonsterValue(int monsterID, int batchid)
    {
        data = Config.GetInfo<monster>(monsterID + string.Empty);
        id = batchid;
        // Level feeds the formulas below; level 1 gives the base values.
        level = PlayerDB.Ins.selectedMode == GameMode.Pass ? Config.GetInfo<pass>(batchid + string.Empty).level : Config.GetInfo<endlessMode>(batchid + string.Empty).grade;
        currentHp = maxHP;
    }

    public float currentHp { get; set; }

    public int maxHP
    {
        // Example: hp 100, addHp 20 and level 3 give 100 + 20×2 = 140.
        get { return data.hp + data.addHp * (level - 1); }
    }

    public int attack
    {
        get { return data.attack + data.addAttack * (level - 1); }
    }

    /// <summary>
    /// Looked up on every read, from the same table that supplied the level.
    /// </summary>
    private string drop
    {
        get { return PlayerDB.Ins.selectedMode == GameMode.Pass ? Config.GetInfo<pass>(id + string.Empty).drop : Config.GetInfo<endlessMode>(id + string.Empty).drop; }
    }

    public string Name
    {
        get { return data.name; }
    }

    public int Score
    {
        get { return data.value; }
    }
  
    //0 金币  1 钻石
    public int[] Drop
    {
        get
        {
            int[] amounts = new int[2];
            string[] dropinfo = drop.Split('_');
            // The format is type_min_max_percent. "1_5_10_50" gives 5 to 10 gold with a 50%
            // chance, since Random.Range(1,101) yields 1 to 100. Type "2" fills diamonds instead,
            // and any other type or a failed roll leaves both at 0.
            if (dropinfo[0] == "1" && Random.Range(1, 101) <= int.Parse(dropinfo[3]))
            {
                int min = int.Parse(dropinfo[1]);
                int max = int.Parse(dropinfo[2]);
                // The +1 is needed because integer Random.Range excludes its upper bound.
                amounts[0] = Random.Range(min, max + 1);
                amounts[1] = 0;
            }
            if (dropinfo[0] == "2" && Random.Range(1, 101) <= int.Parse(dropinfo[3]))
            {
                int min = int.Parse(dropinfo[1]);
                int max = int.Parse(dropinfo[2]);
                amounts[1] = Random.Range(min, max + 1);
                amounts[0] = 0;
            }
            return amounts;
        }
    }

    public List<ItemStore> itemDrop
    {
        get
        {
            // The literal "null" in config is treated like an empty field.
            if (string.IsNullOrEmpty(data.dropitems) || data.dropitems == "null")
            {
                return null;
            }
            // Every read builds new ItemStore objects, so callers can change them without
            // affecting later reads.
            string[] entries = data.dropitems.Split(';');
            List<ItemStore> items = new List<ItemStore>();
            for (int i = 0, iMax = entries.Length; i < iMax; i++)
            {
                string[] parts = entries[i].Split('_');
                ItemStore store = new ItemStore();
                store.id = int.Parse(parts[0]);
                store.num = int.Parse(parts[1]);
                items.Add(store);
            }
            return items;
        }
    }

    public float Speed
    {
        get { return data.speed; }
    }

    public bool live
    {
        get { return currentHp > 0; }
    }

    public int type
    {
        get { return data.type; }
    }

    /// <summary>
    /// 伤害检查，true 存活，false死亡
    /// </summary>
    /// <param name="value">Value.</param>
    public bool Damage(int value)
    {
        currentHp -= (value);
        // Types 2, 4 and 5 update the boss health bar; the reported value can go below zero.
        if (data.type == 2 || data.type == 4 || data.type == 5)
        {
            InputEvent.Ins.BossHpChangeExqute((int)currentHp, maxHP);
        }
        return currentHp > 0;
    }
}
