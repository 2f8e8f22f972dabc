/*
 * Manages the weapon list screen, which has one tab button per weapon type, each paired by name
 * with a UITable and a tween. Init wires the tabs, opens the tab named in the view arguments or
 * else the first one, and puts the icons of equipped guns in the left-hand slots. Switching tabs
 * clears the table and rebuilds it, together with the Navigate rows, in the LoadData coroutine;
 * the tween plays once the table has settled. Item callbacks either equip a gun or open
 * gunUpgrades with its ID. The gold and diamond labels follow PlayerDB.playerChange until Hide.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
/// <summary>
/// 武器界面管理器
/// </summary>
public class gunView : BaseView
{
    public GameObject gunItem;
    public Sprite normal;//按钮默认
    public Sprite selected;//按钮选中

    public List<UITable> barTable;//子表集合
    public List<GameObject> barList;//跳转按钮集合
    public List<UITweener> weapPos;//各子表的切换动画
    public UILabel goldNum;//金币数
    public UILabel diamondsNum;//钻石数
    public UI2DSprite[] show;//左侧显示当前装备几类武器

    /// <summary>
    /// The tab button last marked selected. It is reset to the normal sprite on the next switch.
    /// </summary>
    private GameObject preSelected; //按钮上一次选中的
    /// <summary>
    /// The item last marked equipped on this screen. Equipment flips it back to the unequipped
    /// look.
    /// </summary>
    private weapItem preWeap; //武器上次选中的
    public override void Hide()
    {
        PlayerDB.Ins.playerChange -= PlayerData;
    }

    public void PlayerData()
    {
        goldNum.text = PlayerDB.Ins.Gold + "";
        diamondsNum.text = PlayerDB.Ins.Diamonds + "";
    }

    public override void Init()
    {
        PlayerData();
        PlayerDB.Ins.playerChange += PlayerData;//监听数据变化

        for (int i = 0; i < barList.Count; i++)
        {
            UIEventListener.Get(barList[i]).onClick = ToggleButton;
        }
        // A caller can open a given tab by passing its button name in args_string. An unknown or
        // missing name falls back to the first tab.
        GameObject target = barList.Find(i => { return i.name == args.args_string; });
        if (target)
        {
            ToggleButton(target);
        }
        else
        {
            ToggleButton(barList[0]);
        }
        List<GunStore> ownedGuns = PlayerDB.Ins.GetweapSotreList();
        foreach (GunStore item in ownedGuns)
        {
         
            if (item.eqump)
            {
                gun g = Config.GetInfo<gun>(item.weapID.ToString());
                // Gun type is 1-based while the slot array is 0-based, so type 1 fills show[0].
                // The slot's draw depth is also raised to 10.
                show[g.type - 1].depth = 10;
                show[g.type - 1].sprite2D = FPSUtil.GetSprite<Sprite>(g.fileName, ResType.equipIcon);//左侧显示当前3类武器
                show[g.type - 1].MakePixelPerfect();
                
            }
            
        }

    }
    /// <summary>
    /// 模式选择
    /// </summary>
    /// <param name="go"></param>
    public void ToggleButton(GameObject go)
    {
        if (preSelected != null && preSelected.name != go.name)
        {
            preSelected.GetComponent<UI2DSprite>().sprite2D = normal;
        }

        go.GetComponent<UI2DSprite>().sprite2D = selected;

        for (int i = 0; i < barTable.Count; i++)
        {
            UITable table = barTable[i];
            // Tabs and tables are matched by name: a button named X shows the table named XTable
            // and activates the tween object at the same list index. Every other tween object is
            // hidden.
            bool state = (table.name == (go.name + "Table"));
            weapPos[i].gameObject.SetActive(state);
            if (state)
            {
                ResetPos(table, i);
                StartCoroutine(LoadData(barTable[i], i, index =>
                {
                    weapPos[index].PlayForward();
                }));
            }
        }
        preSelected = go;
    }

    /// <summary>
    /// 数据重置
    /// </summary>
    /// <param name="node"></param>
    /// <param name="index"></param>
    void ResetPos(UITable node, int index)
    {
        // Rewinds the tween, removes the previous item objects and scrolls the clipping panel back
        // to its start before the coroutine refills it.
        weapPos[index].ResetToBeginning();
        NGUITools.DestroyChildren(node.transform);
        node.GetComponentInParent<UIPanel>().clipOffset = Vector2.zero;
    }
    /// <summary>
    /// 加载数据
    /// </summary>
    /// <param name="node"></param>
    /// <param name="index"></param>
    /// <param name="complete"></param>
    /// <returns></returns>
    IEnumerator LoadData(UITable node, int index, System.Action<int> complete)
    {
       
        List<gun> gunList = Config.GetTable<gun>();

        // Only grade-1 entries of the tab's type are listed, where the type is the table index
        // plus one. Higher-grade entries of the same type are left out.
        IEnumerable<gun> gundata = gunList.Where(it => (it.type == (index + 1) && it.grade == 1));
        if (gundata == null)
        {
            Debug.LogError("载入枪数据出错了");
        }

        GetComponent<Navigate>().RemoveRows();

        ListWrapper row = null;
        int i = 0;
        foreach (gun item in gundata)
        {
            GameObject zhuGun = Instantiate(gunItem);
            weapItem weap = zhuGun.GetComponent<weapItem>();
            weap.Set(item);
            zhuGun.transform.parent = node.transform;
            zhuGun.SetActive(true);
            zhuGun.transform.localPosition = Vector3.zero;
            zhuGun.transform.rotation = Quaternion.identity;
            zhuGun.transform.localScale = Vector3.one;

            // Items are paired into navigation rows: item 0 opens a row, item 1 joins it, item 2
            // opens the next row, and so on. An item adds its unequip and upgrade objects as cells
            // only when its notGet object is inactive, so a row can hold zero, two or four cells.
            if (i % 2 == 0)
            {
                row = new ListWrapper() { cells = new List<GameObject>() };
                GetComponent<Navigate>().AddRow(row);
            }
            if (!weap.notGet.activeSelf)
            {
                row.cells.Add(weap.unequp);
                row.cells.Add(weap.upGrage);
            }
            i++;
        }
        node.repositionNow = true;
        // The short wait gives the table time to reposition before the tween plays through the
        // complete callback.
        yield return new WaitForSeconds(0.1f);
        if (complete != null) { complete(index); }
        ViewManager.Ins.fVoice.clip = Resources.Load<AudioClip>("music/UIswitch/gun");
        ViewManager.Ins.fVoice.reverbZoneMix = 0;
        Voice.PlayOneShot(ViewManager.Ins.fVoice, ViewManager.Ins.fVoice.clip, 1/ViewManager.Ins.fVoice.volume,voiceType.forward);
    }
    #region 武器升级
    public void WeapUpgrad(weapItem item)
    {
        ViewArgs arg = new ViewArgs { args_int = item.weapID };
        ViewManager.Ins.Show<gunUpgrades>(arg);
    }
    /// <summary>
    /// Updates the look of the previously equipped item and the new one, puts the gun's icon in its
    /// type slot, and then records the choice in PlayerDB.
    /// </summary>
    public void Equipment(weapItem item)
    {
        if (preWeap != null)
        {
            preWeap.unequp.SetActive(true);
            preWeap.equp.SetActive(false);
        }
        item.equp.SetActive(true);
        item.unequp.SetActive(false);
        preWeap = item;
        gun g = Config.GetInfo<gun>(item.weapID.ToString());
        show[g.type - 1].depth = 10;
        show[g.type - 1].sprite2D = FPSUtil.GetSprite<Sprite>(g.fileName, ResType.equipIcon);//左侧显示当前3类武器
        show[g.type - 1].MakePixelPerfect();
        PlayerDB.Ins.EquipWeap(item.weapID);
    }
    #endregion
    #region 返回按钮
    public void BackClick()
    {
        GoBack();
    }
    public override void GoBack()
    {
        // Returns to the main view unless this screen was opened from breakthrough, in which case
        // the base back navigation runs.
        if (args.sender != ViewManager.Ins.GetView<breakthrough>().gameObject)
        {
            ViewManager.Ins.Show<mainView>();
            return;
        }
        base.GoBack();
    }
    #endregion
    public void Upfrades(GameObject go)
    {
        ViewManager.Ins.Show<gunUpgrades>();
    }

    #region 宝石跳转
    public void GoldClick(GameObject go)
    {
        ViewArgs arg = new ViewArgs { args_string = go.name };
        ViewManager.Ins.Show<shopView>(arg);
    }
    public void DiamandClick(GameObject go)
    {
        ViewArgs arg = new ViewArgs { args_string = go.name };
        ViewManager.Ins.Show<shopView>(arg);
    }
    #endregion
}
