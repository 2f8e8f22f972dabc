/*
 * Detail panel for a weapon: shows a gun's level, stars, attack and crit beside the next grade's,
 * the player's gold and the buy or upgrade price, and handles buying, upgrading and equipping.
 * Init must run before SetData. It wires the buttons, subscribes DataChange to playerChange
 * (OnDisable removes it) and caches the player's weapon store. A gun counts as owned when the
 * store holds a gun of the same name, and the panel then shows the owned grade.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeapNote : MonoBehaviour {
    private gun data;
    public gun data_
    {
        get { return data; }
        set { data = value; }
    }
    public UILabel GoldNum;
    public UILabel level;
    public UILabel name;
    public GameObject[] stars;

    public UILabel damage;
    public UILabel nextDamage;
    public UILabel crit;
    public UILabel nextCrit;
    /// <summary>
    /// 装备：显示装备 或显示正在使用 两个按钮的开关
    /// </summary>
    public GameObject equip;
    public GameObject equiping;
    public GameObject upgrade;
    public UILabel upPrice;
    private List<GunStore> tempList;//玩家武器仓库
    private bool isEquip;
    private GunStore temp;
    private List<shop> shop_;
    private WeapModelSelect ModelSelect;
    // Use this for initialization
    public void Init()
    {
        UIEventListener.Get(equip).onClick = equipClick;
        UIEventListener.Get(upgrade).onClick = buyClick;
        ModelSelect = GameObject.Find("Table").GetComponentInChildren<WeapModelSelect>();
        PlayerDB.Ins.playerChange += DataChange;
        tempList = PlayerDB.Ins.GetweapSotreList();

    }

    public void CheckWeapStore()
    {
    
            // temp is overwritten on every lookup, so it becomes null for guns the player does not
            // own. buyClick and equipClick branch on it.
            temp = tempList.Find(i => (i.gun.name == data_.name));
            if (temp != null)
            {
                data_ = temp.gun;
                isEquip = temp.eqump;
            }
        
    }
    public void SetData(gun gunData)
    {
        data_ = gunData;
        CheckWeapStore();
        

        GoldNum.text = PlayerDB.Ins.Gold.ToString();
        level.text = "lv." + data_.grade;
        name.text = data_.name;
        for (int i = 0; i < stars.Length; i++)
        {
            if (i < data_.star)
            {
                stars[i].SetActive(true);
            }
            else
            {
                stars[i].SetActive(false);
            }
        }


        damage.text = data_.attack + "";
        crit.text = data_.crit + "";

        // When row ID+1 has the same name, it is treated as the next grade: its attack goes to
        // nextDamage and its crit to nextCrit. At the top grade they repeat the current values.
        gun tempdata = Config.GetInfo<gun>((data_.ID + 1) + "");
        if (tempdata != null && tempdata.name == data_.name)
        {
            nextDamage.text = tempdata.attack + "";
            nextCrit.text = tempdata.crit + "";
        }
        else
        {
            nextDamage.text = data_.attack + "";
            nextCrit.text = data_.crit + "";
        }

        // Unowned guns take their price from the shop row whose goodsID is the gun ID and show the
        // equip button. Owned guns show that button only when not equipped, and are priced from
        // expend.
        if (temp == null)
        {
            shop_ = Config.GetTable<shop>();
            string str = shop_.Find(i => (i.goodsID == data_.ID)).price;
            upPrice.text = GetExpend(str);
            EquipBtnEnable(temp == null);
        }
        else
        {
            EquipBtnEnable(!isEquip);
            upPrice.text = GetExpend(data_.expend);
        }
        DataChange();
    }

    private string GetExpend(string str)
    {
        // A first part of 1 returns the second part as it is; any other first part multiplies it
        // by 115. So "1_300" gives "300" and "2_10" gives "1150".
        if (int.Parse(str.Split('_')[0]) == 1)
        {
            return str.Split('_')[1];
        }
        else
        {
            return (int.Parse(str.Split('_')[1]) * 115) + "";
        }
    }
    private void EquipBtnEnable(bool b)
    {
        equip.SetActive(b);
        equiping.SetActive(!b);
    }
    public void DataChange()
    {
        GoldNum.text = PlayerDB.Ins.Gold.ToString();
        if (int.Parse(upPrice.text) > PlayerDB.Ins.Gold)
        {
            upPrice.color = Color.red;
        }
        else
        {
            upPrice.color = Color.white;
        }
    }
    public void equipClick(GameObject go)
    {
        // Only owned guns can be equipped; after equipping, the models on the table are refreshed.
        if (temp == null)
        {
            return;
        }
        PlayerDB.Ins.EquipWeap(data_.ID);
        EquipBtnEnable(false);
        ModelSelect.Init();
    }
    public void buyClick(GameObject go)
    {
        // The price in upPrice is parsed back here, so it must stay a plain number. Too little
        // gold only turns it red.
        if (int.Parse(upPrice.text) > PlayerDB.Ins.Gold)
        {
            upPrice.color = Color.red;
            return;
        }
        if (temp == null)
        {
            Debug.LogError("buy");
            PlayerDB.Ins.CastGold(int.Parse(upPrice.text), s =>
            {
                if (s)
                {
                    // The new entry holds only weapID and an unequipped flag. The store is then
                    // read again so that CheckWeapStore can set temp, and the panel switches to
                    // upgrade pricing.
                    List<GunStore> llst = PlayerDB.Ins.GetweapSotreList();
                    GunStore store = new GunStore();
                    store.weapID = data_.ID;
                    store.eqump = false;
                    llst.Add(store);
                    tempList = PlayerDB.Ins.GetweapSotreList();
                    CheckWeapStore();
                    upPrice.text = GetExpend(data_.expend);
                    EquipBtnEnable(true);
                }
                else
                { }
            });
            
        }
        else 
        {
            Debug.LogError("upgrade");
            gun ds=Config.GetInfo<gun>((data_.ID + 1) + "");
            // Upgrading stops when no next grade exists; on success the panel reloads with row
            // ID+1.
            if (ds == null || ds.name != data_.name)
            {
                return;
            }
            else
            {
                PlayerDB.Ins.UpWeap(data_.ID, (s, targetID) =>
                {
                    if (s)
                    {
                        SetData(Config.GetInfo<gun>((data_.ID + 1) + ""));
                    }
                    else
                    { }
                });
            }
        }
    }
    public void OnDisable()
    {
        PlayerDB.Ins.playerChange -= DataChange;
    }
}
