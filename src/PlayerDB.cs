/*
 * Keeps one lazily created player profile. It is read from PlayerPrefs as LitJson JSON, or seeded
 * with starting diamonds, gold and six weapons when nothing is stored. Properties and methods
 * change that shared object and then raise playerChange, whose subscriber writes the whole profile
 * back, so each change is saved at once. The Gold and Diamonds setters report new and old values
 * to listeners. Weapon upgrade, cost and equip look weapons up in Config by ID. Scene loads store
 * their target on the instance and then switch to the loading scene.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

public class PlayerDB
{

    /// <summary>
    /// Target scene read once the loading scene runs; LoadScene and LoadGuanKa overwrite it.
    /// </summary>
    public string LoadLevelName = "VR";
    
    public const int WeapCount = 3;

    private static PlayerDB ins;
    /// <summary>
    /// The whole profile that gets serialized; values kept only in PlayerDB's own fields are not
    /// saved.
    /// </summary>
    private HostDB playerdata;
    
    private PatternType selectedPattern;
    public GameMode selectedMode;
    
    public string startView;
    
     //  0 没有发奖 1 已发了神秘宝箱 2 已发了普通宝箱  4 已经领取了神秘宝箱奖励
     public int boxState;

    private int qiandaoNum;

    private DateTime _lastQianDao = default(DateTime);

    /// <summary>
    /// Private, so instances come only from Ins; building one loads or seeds the profile.
    /// </summary>
    private PlayerDB()
    {
        InitPlayer();
    }

    public static PlayerDB Ins
    {
        get
        {
            // Uses the implicit bool conversion at the end of the class, which is false only for a
            // null reference.
            if (!ins)
            {
                ins = new PlayerDB();
            }
            return ins;
        }
    }

    /*
     * 
     * 增加物品
     * **/
    public void AddItems(IEnumerable<ItemStore> items)
    {
        if (items == null)
        {
            return;
        }
        if (items.Count() <= 0)
        {
            return;
        }
        // Each entry goes through AddItem, so every entry raises its own save.
        foreach (var item in items)
        {
            AddItem(item.id, item.num);
        }
    }
    /// <summary>
    /// 增加物品
    /// </summary>
    /// <param name="id">物品ID</param>
    /// <param name="num">增加的数量</param>
    public void AddItem(int id, int num)
    {
        // One entry per id: a known id adds num to its count (a negative num lowers it), and a new
        // id appends an entry.
        var item = playerdata.itemStore.Find(i => i.id == id);
        if (item == null)
        {
            playerdata.itemStore.Add(new ItemStore() { id = id, num = num });
        }
        else
        {
            item.num += num;
        }
        PlayerChange();
    }

    /*
     * 胜利关卡信息
     * **/
    public List<PassInfo> PassInfo { get { return playerdata.passInfo; } }

    public void WritePassInfo(PassInfo pi)
    {

        // One result per level index: a repeat keeps the higher tjResult, e.g. stored 2 and new 3
        // gives 3, new 1 keeps 2; the other fields of a repeat pi are dropped.
        var stored = playerdata.passInfo.Find(i => i.gkindex == pi.gkindex);
        if (stored == null)
        {
            playerdata.passInfo.Add(pi);
        }
        else
        {
            if (stored.tjResult <= pi.tjResult)
            {
                stored.tjResult = pi.tjResult;
            }
        }
        PlayerChange();
    }

    public int zjState
    {
        get { return playerdata.zjState; }
        set
        {
            playerdata.zjState = value;
            PlayerChange();
        }
    }

    public int jqState
    {
        get { return playerdata.jqState; }
        set
        {
            playerdata.jqState = value;
            PlayerChange();
        }

    }

    public int BoxState
    {
        get
        {
            return playerdata.boxState;
        }
        set
        {
            playerdata.boxState = value;
            PlayerChange();
        }
    }

    /// <summary>
    /// Returns the live list; edits made through it are saved only when something later calls
    /// PlayerChange.
    /// </summary>
    public List<GunStore> GetweapSotreList()
    {
        return playerdata.weapStoreList;
    }

    public int GetItem(int id)
    {
        // An id that was never added counts as 0.
        ItemStore entry = playerdata.itemStore.Find(i => i.id == id);
        if (entry == null)
        {
            return 0;
        }
        else
        {
            return entry.num;
        }
    }

    //保存玩家的数据到本地
    public void SavePlayerData()
    {
        // Same "playerDB" key that InitPlayer reads.
        string jsonData = JsonMapper.ToJson(playerdata);
        PlayerPrefs.SetString("playerDB", jsonData);
    }

    //获取玩家的数据
    public void InitPlayer()
    {
        if (PlayerPrefs.HasKey("playerDB"))
        {
            string jsonData = PlayerPrefs.GetString("playerDB");
            playerdata = JsonMapper.ToObject<HostDB>(jsonData);
        }
        else
        {
            playerdata = new HostDB()
            {
                diamond = 300,
                gold = 50000,

                //初始化武器
                weapStoreList = new List<GunStore>(),
                itemStore = new List<ItemStore>(),
                passInfo = new List<PassInfo>(),
            };

            // The first three weapons start equipped; the rest are owned but not equipped.
            playerdata.weapStoreList.Add(new GunStore() { weapID = 10021, eqump = true });//手枪3级
            playerdata.weapStoreList.Add(new GunStore() { weapID = 10001, eqump = true });//初始枪等级1
            playerdata.weapStoreList.Add(new GunStore() { weapID = 10101, eqump = true });//机枪1级
            playerdata.weapStoreList.Add(new GunStore() { weapID = 10121, eqump = false });//机枪3级
            playerdata.weapStoreList.Add(new GunStore() { weapID = 10161, eqump = false });//机枪6级
            playerdata.weapStoreList.Add(new GunStore() { weapID = 10041, eqump = false });//急速冲锋枪1级


            // These setters call PlayerChange, but the save is not subscribed until after this
            // block, so a fresh profile is first written on a later change.
            lastQianDao = new DateTime();
            QiandaoNum = 0;//签到重置
            passMaxGuankaIndex = 0;
        }
        // From here on every PlayerChange writes the full profile to PlayerPrefs.
        playerChange += SavePlayerData;
    }

    public PatternType SelectedPattern { get { return selectedPattern; } set { selectedPattern = value; } }


    //读取场景，可传一参数。 
    public static void LoadScene(string name, string startview = null)
    {
        // The target is kept on the singleton, which stays in memory across the scene switch so
        // the loading scene can read it.
        Ins.LoadLevelName = name;
        Ins.startView = startview;
        Application.LoadLevel("loading");
    }

    public int passMaxGuankaIndex { get { return playerdata.passMaxGuankaIndex; } set { playerdata.passMaxGuankaIndex = value; PlayerChange(); } }//当前最大完成关卡
    public int currentGuankaIndex { get; set; }
    public static void LoadGuanKa(int guankaIndex)
    {
        Debug.LogError("载入关卡：" + guankaIndex);
        // The Config key is one above the index, so index 0 reads entry "1".
        var p = Config.GetInfo<pass>(guankaIndex + 1 + "");
        // An empty map or the literal "null" aborts before any state is changed.
        if (string.IsNullOrEmpty(p.map) || p.map == "null")
        {
            Debug.LogError("场景为空");
            return;
        }
        Ins.currentGuankaIndex = guankaIndex;
        Ins.LoadLevelName = p.map;
        // Clears startView so a value left by LoadScene is not reused.
        Ins.startView = string.Empty;
        Application.LoadLevel("loading");
    }

    public DateTime lastQianDao { get { return playerdata.lastQianDao; } set { playerdata.lastQianDao = value; PlayerChange(); } }

    public int QiandaoNum { get { return playerdata.qiandaoNum; } set { playerdata.qiandaoNum = value; PlayerChange(); } }


    //玩家状态改变后触发
    public System.Action playerChange;

    /// <summary>
    /// Shared notifier behind every setter; the null check covers having no subscribers.
    /// </summary>
    public void PlayerChange()
    {
        if (playerChange != null)
        {
            playerChange();
        }
    }

    public int Diamonds
    {
        get { return playerdata.diamond; }
        set
        {
            // Listeners get (new, old) before the assignment, so Diamonds still returns the old
            // value inside the callback.
            if (DiamondsChange != null)
            {
                DiamondsChange(value, playerdata.diamond);
            }
            playerdata.diamond = value;
            PlayerChange();
        }
    }

    public int Gold
    {
        get { return playerdata.gold; }
        set
        {
            if (GoldChange != null)
            {
                GoldChange(value, playerdata.gold);
            }
            playerdata.gold = value;
            PlayerChange();
        }
    }

    public void CastDiamonds(int num, System.Action<bool> result)
    {
        // Deducts first, then checks the sign, with or without a callback. With 100 diamonds and
        // num 150: -50, message, false, then +150 restores 100. Each assignment fires
        // DiamondsChange and a save.
        Diamonds = Diamonds - num;
        if (result != null || Diamonds < 0)
        {
            if (Diamonds < 0)
            {

                MessageBox.Show("抱歉！您的钻石不足，购买失败！", MessageBox.boxType.ok);
                if (result != null) result(false);
                Diamonds = Diamonds + num;
            }
            else
            {
                result(true);
            }
        }
    }

    public void CastGold(int num, System.Action<bool> result)
    {
        // Same deduct-then-check flow as CastDiamonds, on gold.
        Gold = Gold - num;
        if (result != null || Gold < 0)
        {
            if (Gold < 0)
            {
                MessageBox.Show("抱歉！您的金币不足，购买失败！", MessageBox.boxType.ok);
                if (result != null) result(false);
                Gold = Gold + num;
            }
            else
            {
                result(true);
            }
        }
    }

    /// <summary>
    /// 消耗货币
    /// </summary>
    /// <param name="goldNum">金币数量</param>
    /// <param name="diaNum">钻石数量</param>
    /// <param name="result">回调 true表示成功 false表示失败</param>
    public void CastMoney(int goldNum, int diaNum, System.Action<bool> result)
    {
        // Both balances are checked before either changes, so any shortfall leaves both untouched;
        // if both fall short, two messages are shown.
        bool r = true;
        if ((Gold - goldNum) < 0)
        {
            MessageBox.Show("抱歉！您的金币不足，购买失败！", MessageBox.boxType.ok);
            r = false;
        }
        if ((Diamonds - diaNum) < 0)
        {
            MessageBox.Show("抱歉！您的钻石不足，购买失败！", MessageBox.boxType.ok);
            r = false;
        }
        if (r)
        {
            Gold = Gold - goldNum;
            Diamonds = Diamonds - diaNum;
            if (result != null)
            {
                result(true);
            }
        }
        else
        {
            if (result != null)
            {
                result(false);
            }
        }
    }

    /// <summary>
    /// 升级武器
    /// </summary>
    /// <param name="id">等级1的武器ID</param>
    public void UpWeap(int id, Action<bool, int> result)
    {
        // The next level is ID+1, accepted only if Config has it under the same name, e.g. 10001
        // becomes 10002.
        gun g = Config.GetInfo<gun>(id + "");
        if (result != null)
        {
            if (g != null)
            {
                int nextid = g.ID + 1;
                gun g2 = Config.GetInfo<gun>(nextid + "");
                if (g2 != null && g2.name == g.name)
                {
                    int gold;
                    int dia;
                    // The price comes from the current level's entry, not the next one.
                    this.UpWeapExpend(g.ID, out gold, out dia);
                    if ((Gold - gold) >= 0 && (Diamonds - dia) >= 0)
                    {
                        Gold = Gold - gold;
                        Diamonds = Diamonds - dia;
                        // The owned entry is rewritten in place, so its equipped flag carries over
                        // to the upgraded ID.
                        var gs = playerdata.weapStoreList.Find(i => i.weapID == id);
                        if (gs != null)
                        {
                            gs.weapID = g2.ID;
                        }
                        result(true, g2.ID);
                        PlayerChange();
                    }
                    else
                    {
                        // The label depends on which cost is nonzero. It also picks the shop tab
                        // that opens after the message box closes.
                        string ty = gold > 0 ? "金币" : dia > 0 ? "钻石" : "金币和钻石";
                        MessageBox.Show(string.Format("你的{0}不足升级失败", ty), MessageBox.boxType.ok).OnComplete(() =>
                        {
                            string t = string.Empty;
                            if (ty == "金币")
                            {
                                t = "jinBi";
                            }
                            else if (ty == "钻石" || ty == "金币和钻石")
                            {
                                t = "zuanShi";
                            }
                            ViewManager.Ins.Show<shopView>(new ViewArgs() { args_string = t }, null);
                        });
                        // false is reported at once; the shop opens later, when the message box
                        // completes.
                        result(false, 0);
                    }
                }
                else
                {
                    result(false, 0);
                }
            }
            else
            {
                result(false, 0);
            }
        }
        else
        {
            Debug.LogError("没有回调");
        }
    }

    /// <summary>
    /// expend is "type_amount": "1_500" gives gold 500, "2_20" gives diamonds 20, and any other
    /// shape leaves both 0.
    /// </summary>
    public void UpWeapExpend(int weapid, out int gold, out int diamonds)
    {
        gold = 0;
        diamonds = 0;
        var g = Config.GetInfo<gun>(weapid + "");
        var e = g.expend.Split('_');
        if (e.Length == 2)
        {
            if (e[0] == "1")
            {
                gold = int.Parse(e[1]);
            }
            if (e[0] == "2")
            {
                diamonds = int.Parse(e[1]);
            }
        }
    }

    /// <summary>
    /// 装备武器
    /// </summary>
    /// <param name="id">武器的ID</param>
    public void EquipWeap(int id)
    {
        gun data = Config.GetInfo<gun>(id.ToString());
        if (data == null)
        {
            return;
        }
        // Unequips the equipped weapon of the same type before equipping the new one, so one
        // weapon per type stays equipped.
        var equippedSameType = playerdata.weapStoreList.Find(i => i.gun.type == data.type && i.eqump);
        if (equippedSameType != null)
        {
            equippedSameType.eqump = false;
        }

        var gstore = playerdata.weapStoreList.Find(i => i.weapID == id);
        if (gstore != null)
        {
            gstore.eqump = true;
            PlayerChange();
        }
    }

    /// <summary>
    /// Raised by the Diamonds and Gold setters with (new value, old value).
    /// </summary>
    public System.Action<int, int> DiamondsChange;
    public System.Action<int, int> GoldChange;

    public int passMaxZJTempIndex = -1;
    public int zjguankaNum = 9;//总章节关卡数

    public int guankaMax = 27;

    //增加速度
    public float Increase = 1f;
    public bool shake = true;

    /// <summary>
    /// Lets Ins test the instance with !ins.
    /// </summary>
    public static implicit operator bool(PlayerDB exists)
    {
        return !object.ReferenceEquals(exists, null);
    }
}
