/*
 * Builds a gun shop view. Each tab button chooses a shop type, and LoadData rebuilds the grid from
 * shop rows of type tab index + 2, in pages of up to six items added every 0.1 s. CreateTable
 * instantiates each item and registers its buy button with Navigate in rows of three. Gold and
 * diamond labels refresh through PlayerDB.playerChange, subscribed in Init and removed in Hide.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class gunShop : BaseView
{
    /// <summary>
    /// Tab buttons; a tab's list index picks the shop type.
    /// </summary>
    public List<GameObject> btns;

    //0按钮上，1按钮下
    public Sprite[] sprites;

    #region 获取武器商店数据
    //武器数据
    public List<GameObject> weaponStore;
    #endregion

    public GameObject table;

    /// <summary>
    /// Current tab; ToggleClick ignores clicks on it.
    /// </summary>
    private GameObject selected;
    public GameObject[] chongzhi;

    public GameObject gunItem;

    public UIGrid grid;

    public override void Init()
    {
        PlayerData();
        PlayerDB.Ins.playerChange += PlayerData;
        for (int i = 0; i < btns.Count; i++)
        {
            UIEventListener.Get(btns[i]).onClick = ToggleClick;
        }
        // Opening on the first tab builds its list.
        ToggleClick(btns[0]);
        UIEventListener.Get(chongzhi[0]).onClick = JumpGold;
        UIEventListener.Get(chongzhi[1]).onClick = JumpDiamond;
    }

    public override void Hide()
    {
        PlayerDB.Ins.playerChange -= PlayerData;
    }

    public void PlayerData()
    {
        chongzhi[0].GetComponentInChildren<UILabel>().text = PlayerDB.Ins.Gold + "";
        chongzhi[1].GetComponentInChildren<UILabel>().text = PlayerDB.Ins.Diamonds + "";
    }

    private void JumpGold(GameObject go)
    {
        ViewManager.Ins.Show<shopView>(new ViewArgs { args_string = go.name });
    }

    private void JumpDiamond(GameObject go)
    {
        ViewManager.Ins.Show<shopView>(new ViewArgs { args_string = go.name });
    }

    /// <summary>
    /// Swaps tab sprites, clears the grid and Navigate rows, hides the grid and stops any running
    /// LoadData before starting one for the new tab, so a previous tab's pages stop being added.
    /// </summary>
    private void ToggleClick(GameObject go)
    {
        if (go == selected)
        {
            return;
        }
        if (selected != null)
        {
            selected.GetComponent<UI2DSprite>().sprite2D = sprites[0];
        }
        go.GetComponent<UI2DSprite>().sprite2D = sprites[1];
        int index = btns.FindIndex(i => i.name == go.name);

        NGUITools.DestroyChildren(grid.transform);//每次删除所有的子物体
        GetComponent<Navigate>().RemoveRows();
        grid.gameObject.SetActive(false);
        StopAllCoroutines();
        StartCoroutine(LoadData(index));
        selected = go;
    }

    public void BackClick()
    {
        GoBack();
    }

    /// <summary>
    /// Returns through the base view only when opened from the breakthrough view; any other sender
    /// goes to mainView.
    /// </summary>
    public override void GoBack()
    {
        if (args.sender != ViewManager.Ins.GetView<breakthrough>().gameObject)
        {
            ViewManager.Ins.Show<mainView>(null);
        }
        else
        {
            base.GoBack();
        }
    }


    /// <summary>
    /// Orders pages by their numeric names, so "2" sorts before "10".
    /// </summary>
    public static int SortByIndex(Transform a, Transform b)
    {
        return int.Parse(a.name) - int.Parse(b.name);
    }


    /// <summary>
    /// Tab 0 lists shop type 2, tab 1 type 3. Rows buffer in temp and flush into a new page at six
    /// rows or at the last row; 14 rows give pages 1, 2 and 3 holding 6, 6 and 2. The grid is shown
    /// and the sound played only after all pages exist.
    /// </summary>
    private IEnumerator LoadData(int index)
    {
        List<shop> gunList = Config.GetTable<shop>();
        var gundata = gunList.FindAll(a => a.type == index + 2);
        if (gundata == null)
        {
            Debug.LogError("载入枪数据出错");
        }
        List<shop> temp = new List<shop>(6);
        int dataCount = 0;
        for (int i = 0; i < gundata.Count; i++)
        {
            temp.Add(gundata[i]);
            if (temp.Count >= 6 || i == gundata.Count - 1)
            {
                GameObject tableclon = Instantiate(table);
                tableclon.SetActive(true);
                dataCount++;
                tableclon.name = dataCount + "";
                tableclon.transform.parent = grid.transform;
                tableclon.transform.localPosition = Vector3.zero;
                tableclon.transform.localScale = Vector3.one;
                UIGrid tab = tableclon.transform.GetChild(0).GetComponent<UIGrid>();
                tab.onCustomSort = SortByIndex;
                CreateTable(tab, temp);
                temp.Clear();
                tab.repositionNow = true;
                yield return new WaitForSeconds(0.1f);
            }
        }
        grid.repositionNow = true;
        yield return new WaitForSeconds(0.1f);
        grid.gameObject.SetActive(true);
        ViewManager.Ins.fVoice.clip = Resources.Load<AudioClip>("music/UIswitch/gun");
        ViewManager.Ins.fVoice.reverbZoneMix = 0;
        Voice.PlayOneShot(ViewManager.Ins.fVoice, ViewManager.Ins.fVoice.clip, 1 / ViewManager.Ins.fVoice.volume, voiceType.forward);
    }
    /// <summary>
    /// Every third item opens a new Navigate row, so a six-item page adds two rows of three.
    /// global::gun is needed because the loop variable is named gun.
    /// </summary>
    public void CreateTable(UIGrid table, IEnumerable<shop> guns)
    {
        int index = 0;
        ListWrapper wrapper = null;
        foreach (var gun in guns)
        {
            var gunInfo = Config.GetInfo<global::gun>(gun.goodsID + "");
            GameObject oneItem = Instantiate(gunItem);
            oneItem.transform.parent = table.transform;
            oneItem.transform.localPosition = Vector3.zero;
            oneItem.transform.localScale = Vector3.one;
            oneItem.SetActive(true);
            var item = oneItem.GetComponent<shopItem>();
            item.Set(gunInfo);
            if (index % 3 == 0)
            {
                wrapper = new ListWrapper { cells = new List<GameObject>() };
                GetComponent<Navigate>().AddRow(wrapper);
            }
            wrapper.cells.Add(item.buyBtn);
            index++;
        }
    }

    public void BuyWeap(shopItem item)
    {
    }

    public void ReturnClick()
    {
        GoBack();
    }
}
