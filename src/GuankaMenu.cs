/*
 * Builds one chapter page of the level menu and hands out its rewards. SetGuankaData reads the
 * player's progress to set the chapter title, arm the two chapter chest buttons from the chapter's
 * star total, and unlock, star and wire the level buttons, then selects the newest level. Level
 * clicks go to SelectGuanKa, which fills the description panel. Chest clicks run PlayBoxAnim,
 * whose completion callback grants rewards through ShowBox and records the claim in PlayerDB bit
 * masks. Init should run before repopulating, so that the first selection is not skipped.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class GuankaMenu : MonoBehaviour
{
    private GameObject preSelected;
    public GameObject description;
    public Sprite starBlack;
    public Sprite starWhite;
    public void Init()
    {
        preSelected = null;
    }
    public void SetGuankaData(chapter zj)
    { 
        // Chapter index of the newest unlocked level. For example, passMaxGuankaIndex 10 with 9
        // levels per chapter gives 1, so the chapter with ID 2 is current.
        int curzj = PlayerDB.Ins.passMaxGuankaIndex / PlayerDB.Ins.zjguankaNum;
        //设置章节标题
        transform.FindChild("zhangjie").GetComponentInChildren<UILabel>().text = zj.name;
        //获取关卡按钮
        Transform guanka = transform.FindChild("guanka");
        
        //判断是不是当前章节
       bool isCurZj = (curzj == (zj.ID-1 ));

        //滚动按钮设置
        Transform item = transform.FindChild("zhangjieBox");
        // Star total over this chapter's levels, tested below against the 18 and 27 thresholds.
        int star = GetZhanJieStarNum(zj.ID - 1);
        //设置18按钮
        int i = (zj.ID - 1) * 2;
            // A set bit i in zjState marks the chest as claimed, so light stays true only while it
            // is unclaimed.
            bool light = ((PlayerDB.Ins.zjState  & (1<<i) )<= 0);
            bool show = star >= 18 && light;
            // The inner marker shows only when the chest can be claimed; the whole first holder is
            // hidden once it is claimed.
            item.GetChild(0).GetChild(0).GetChild(0).gameObject.SetActive(show);
            item.GetChild(0).gameObject.SetActive(light);
            // ZjBoxClick parses this name back into an index.
            item.GetChild(0).GetChild(0).name = i + "";

            GameObject box18Btn = item.GetChild(0).GetChild(0).gameObject;
            DBField db = box18Btn.GetComponent<DBField>();
            if (!db) db = box18Btn.AddComponent<DBField>();
            // ID 1 means the chest can be claimed; for ID 0, ZjBoxClick pops a tip instead.
            db.ID = show ? 1 : 0;
            // Assigning onClick replaces any earlier handler, so repeated SetGuankaData calls do
            // not stack handlers.
            UIEventListener.Get(box18Btn).onClick = ZjBoxClick;
            //设置27按钮
            i= (zj.ID - 1) * 2 + 1;
            light = ((PlayerDB.Ins.zjState  & (1<<i) )<= 0);
            show = star >= 27 && light;
            item.GetChild(1).GetChild(0).GetChild(0).gameObject.SetActive(show);
            item.GetChild(1).GetChild(0).name = i + "";

            GameObject box27Btn= item.GetChild(1).GetChild(0).gameObject;
            db = box27Btn.GetComponent<DBField>();
            if (!db) db = box27Btn.AddComponent<DBField>();
            db.ID = show ? 1 : 0;
            UIEventListener.Get(box27Btn).onClick = ZjBoxClick;
        foreach (Transform child in guanka)
        {
            //将按钮根据名字的最后一个数字重新排序
            int guankaIndex = int.Parse(child.name.Substring(child.name.Length - 1));
             // Child names must end in one digit from 1 to 9. For example, with chapter ID 2 and 9
             // levels per chapter, a child whose name ends in 3 gets global index 9 + 2 = 11.
             int levelIndex = (zj.ID - 1) * PlayerDB.Ins.zjguankaNum + guankaIndex - 1;
             bool isPass = (PlayerDB.Ins.passMaxGuankaIndex >= ((zj.ID - 1) * PlayerDB.Ins.zjguankaNum + guankaIndex - 1));
            // Levels up to the newest unlocked one are opened, in this chapter or an earlier one;
            // every other child shows just its lock.
            if (isPass)
            {
                child.gameObject.SetActive(true);
                child.FindChild("guanka").gameObject.SetActive(true);
                child.FindChild("baoXiang").gameObject.SetActive(true);
                Transform guankaObj = child.FindChild("guanka");
                Transform baoxiang = child.FindChild("baoXiang");
                Transform starGroup = guankaObj.FindChild("star");
                Transform lockobj = child.FindChild("lock");
                lockobj.gameObject.SetActive(false);
                bool isboxOpen = false;
                //贩卖机上没有打开宝箱
                baoxiang.gameObject.SetActive(false);
                if (PlayerDB.Ins.PassInfo != null && PlayerDB.Ins.PassInfo.Count > 0)
                {
                    // A set BoxState bit levelIndex shows the unopened chest in place of the level button.
                    // C# uses only the low five bits of an int shift count, so indexes of 32 and
                    // up reuse bits 0 to 31.
                    int boxBit = PlayerDB.Ins.BoxState & (1 << levelIndex);
                    baoxiang.gameObject.SetActive(boxBit > 0);
                    guankaObj.gameObject.SetActive(boxBit <= 0);

                    isboxOpen = boxBit > 0;
                }

                DBField dbguanka = guankaObj.GetComponent<DBField>();
                DBField dbbaoxiang = baoxiang.GetComponent<DBField>();
                // Both DBField components are added together on first setup, so checking one
                // covers both.
                if (!dbguanka)
                {
                    dbguanka = guankaObj.gameObject.AddComponent<DBField>();
                    dbbaoxiang = baoxiang.gameObject.AddComponent<DBField>();
                }
                dbguanka.ID = levelIndex;
                dbbaoxiang.ID = levelIndex;
                    UIEventListener.Get(guankaObj.gameObject).onClick = SelectGuanKa;
                UIEventListener.Get(baoxiang.gameObject).onClick = OpenBox;
                //设置星级
                starGroup.gameObject.SetActive(true);
                // Star children are lit in order. A 2-star result lights children 0 and 1 and
                // leaves the rest black, and levels without a PassInfo entry stay all black.
                for (int j = 0; j < starGroup.childCount; j++)
                {
                    bool hasstar = levelIndex < PlayerDB.Ins.PassInfo.Count && (FPSUtil.GetStarNum(PlayerDB.Ins.PassInfo[levelIndex].tjResult) >= j + 1);
                    starGroup.GetChild(j).GetComponent<UI2DSprite>().sprite2D = hasstar ? starWhite : starBlack;
                }


                Transform jiantouobj = child.FindChild("jiantou");
                if (jiantouobj)
                {
                    // Arrows follow every level before the newest one; the newest level gets none.
                    if (levelIndex < PlayerDB.Ins.passMaxGuankaIndex)
                    {
                        jiantouobj.gameObject.SetActive(true);
                    }
                    else
                    {
                        jiantouobj.gameObject.SetActive(false);
                    }
                }
                // The newest unlocked level starts out selected, which fills the description
                // panel.
                if (levelIndex == PlayerDB.Ins.passMaxGuankaIndex) SelectGuanKa(guankaObj.gameObject);
            }
            else
            {
                // Locked level: only the child named lock stays visible.
                for (int j = 0; j < child.childCount; j++)
                {
                    
                        if (child.GetChild(j).name == "lock")
                        {
                            child.GetChild(j).gameObject.SetActive(true);
                        }
                        else
                        {
                            child.GetChild(j).gameObject.SetActive(false);
                        }
                    
                }
            }
        }
    }
    /// <summary>
    /// 播放打开宝箱动画。
    /// 动画完成后发放奖励，并将同一关卡的关卡按钮显示出来
    /// </summary>
    /// <param name="go"></param>
    void OpenBox(GameObject go)
    {
        //关闭目标宝箱，打开目标关卡按钮
        Transform tranGuanQia=go.transform.parent.FindChild("guanka");

        // The callback receives the original chest, already hidden by PlayBoxAnim. Rewards are
        // granted first, then the level button reappears with a hover highlight.
        PlayBoxAnim(go, g =>
        {
            BoxTanChu(g);
            Transform gk = g.transform.parent.FindChild("guanka");
            gk.gameObject.SetActive(true);
            gk.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
        });
    }
    /// <summary>
    /// 弹出宝箱时的刷新效果
    /// </summary>
    /// <param name="src"></param>
    private void BoxTanChu(GameObject src)
    {
        int xuanguan = src.GetComponent<DBField>().ID;
        // Clears the chest bit of the opened chest's level, masking the index to 0 to 31 just as
        // the shift itself would.
        PlayerDB.Ins.BoxState &= ~(1 << (xuanguan & 31));
        // Pass config keys are one-based, so level index 11 reads pass "12".
        int guankaId = src.GetComponent<DBField>().ID + 1;
        pass p = Config.GetInfo<pass>(guankaId + "");
        // searchDrop holds id_num pairs separated by ';'. For example, "10000003_50" grants 50
        // gold through ShowBox, and an empty segment makes int.Parse throw.
        string[] reward = p.searchDrop.Split(';');
        List<ItemStore> itemList = new List<ItemStore>();
        for (int i = 0; i < reward.Length; i++)
        {
            string[] reitem = reward[i].Split('_');
            itemList.Add(new ItemStore() { id = int.Parse(reitem[0]), num = int.Parse(reitem[1]) });
        }
        ShowBox(itemList);
    }

    /// <summary>
    /// 选择关卡。设置选中效果将说明显示到右侧
    /// </summary>
    /// <param name="go"></param>
    public void SelectGuanKa(GameObject go)
    {
        // Clicking the selected button again does nothing; Init clears preSelected so that the
        // first pick after it always runs.
        if (preSelected && preSelected == go) return;
        Transform xueanzhong=go.transform.FindChild("xuanzhong");
        xueanzhong.gameObject.SetActive(true);
        int xuanzhongguanka = go.GetComponent<DBField>().ID;
        description.GetComponent<SetGuankaDes>().SetDescription(xuanzhongguanka);
        if (preSelected)
        {
            Transform xueanzhong2 = preSelected.transform.FindChild("xuanzhong");
            xueanzhong2.gameObject.SetActive(false);
        }
        preSelected = go;
        
    }
    /// <summary>
    /// 在父物体下生成一个提示
    /// </summary>
    /// <param name="message"></param>
    public void PopTip(string message, Transform parent)
    {
        // A missing prefab at this Resources path makes Instantiate fail.
        GameObject tip = (GameObject)GameObject.Instantiate(Resources.Load("VRUISprite/view/tanChu"));
        tip.transform.parent = parent;
        tip.transform.localScale = Vector3.one;
        tip.GetComponentInChildren<UILabel>().text = message;
        // GameObject.Find returns null when the head object is absent, so the .transform access
        // would throw.
        tip.GetComponent<LookAtTarget>().target = GameObject.Find("MojingMain/MojingVrHead").transform;

        UITweener[] uitwenners = tip.GetComponents<UITweener>();
        foreach (UITweener ut in uitwenners)
        {
            ut.ResetToBeginning();
            ut.PlayForward();
        }
        // The tip is destroyed when its first tweener finishes; a tip with no tweeners is never
        // destroyed.
        if (uitwenners.Length > 0)
        {
            EventDelegate ed = new EventDelegate(() =>
                {
                    Destroy(tip);
                    Debug.LogError("摧毁");
                });
            uitwenners[0].AddOnFinished(ed);
        }
    }
    /// <summary>
    /// 章节宝箱按钮按下事件
    /// </summary>
    /// <param name="go"></param>
    public void ZjBoxClick(GameObject go)
    {
        DBField db=  go.GetComponent<DBField>();
        // ID 0 marks a chest that is not yet earned or is already claimed.
        if (db.ID == 0)
        {
            PopTip("未达到宝箱开启条件",transform);
        }else
        PlayBoxAnim(go, g =>
       {
           g.transform.parent.gameObject.SetActive(false);
           // The button name is decoded as an index. For example, name 3 gives chapter index 1
           // (config key "2"), and remainder 1 selects star27Pack.
           int id = int.Parse(g.name);
           int zjindex = id/2;
           int s18s27 =id%2;//0:18,1:27
           chapter zj = Config.GetInfo<chapter>((zjindex + 1) + "");
           string rewardPack = string.Empty;
           if (s18s27 > 0)
           {
               rewardPack = zj.star27Pack;
           }else{
               rewardPack = zj.star18Pack;
           }
           string[] reward = rewardPack.Split(';');
           List<ItemStore> itemList = new List<ItemStore>();
           for (int i = 0; i < reward.Length; i++)
           {
               string[] reitem = reward[i].Split('_');
               itemList.Add(new ItemStore() { id = int.Parse(reitem[0]), num = int.Parse(reitem[1]) });
           }
           // Recording the claim makes light false on the next SetGuankaData.
           PlayerDB.Ins.zjState |= 1 << (id & 31);
           ShowBox(itemList);
       });
    }
    void ShowBox(List<ItemStore> items)
    {
        // Gold and diamond ids go to the currency counters; everything else goes into the
        // inventory in one AddItems call.
        List<ItemStore> inventoryItems = items.FindAll(i => i.id != Def.jinbi && i.id != Def.zuanshi);
        foreach (ItemStore i in items)
        {
            if (i.id == Def.jinbi) PlayerDB.Ins.Gold += i.num;
            if (i.id == Def.zuanshi) PlayerDB.Ins.Diamonds += i.num;
        }
        PlayerDB.Ins.AddItems(inventoryItems);
    }
    /// <summary>
    /// 播放按钮放大消失动画
    /// </summary>
    /// <param name="go"></param>
    /// <param name="complete"></param>
    private void PlayBoxAnim(GameObject go, System.Action<GameObject> complete)
    {
        // A clone is animated so the original can be hidden at once and handed to the callback
        // afterwards.
        GameObject clone = GameObject.Instantiate(go);
        clone.transform.parent = go.transform.parent;
        clone.transform.position = go.transform.position;
        clone.transform.rotation = go.transform.rotation;
        clone.transform.localScale = go.transform.localScale;
        go.SetActive(false);
        // The scale (0.45 s) and the move toward this menu's position (0.5 s) run together, and
        // the callback fires only after the longer move ends.
        clone.transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.45f);
        clone.transform.DOMove(transform.position, 0.5f,false).OnComplete(() =>
        {
            Destroy(clone);
            if (complete != null)
            {
                complete(go);
            }
        });
    }

    private int GetZhanJieStarNum(int zjIndex)
    {
        int total = 0;
        int starNum = 0;
        // Always sums nine consecutive level indexes starting at zjIndex * zjguankaNum; indexes
        // beyond PassInfo count as zero stars.
        for (int i = 0; i < 9; i++)
        {
            starNum = 0;
            int guankaindex=zjIndex * PlayerDB.Ins.zjguankaNum + i;
            if (guankaindex < PlayerDB.Ins.PassInfo.Count)
            {
                starNum = FPSUtil.GetStarNum(PlayerDB.Ins.PassInfo[guankaindex].tjResult);
            }
            total += starNum;
        }
        return total;
    }
}
