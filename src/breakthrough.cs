/*
 * Builds the chapter and level selection screen from PlayerDB progress and fills its item and
 * weapon buttons. Init sets pass mode, lays out each chapter child of infoRoot through GuanKaLoad,
 * then fills item counts and equipped weapon icons and ties the page arrows to the centered
 * chapter. Chest claims and dialogue playback are tracked as bits in PlayerDB masks (zjState,
 * BoxState, jqState), indexed by chest number or global level index. Hovering a level selects it
 * in the PSNavgate and may start the dialogue coroutine, which moves through StartPlay, SetData
 * and LRClick until JQResult marks it played. Chest clicks run PlayBoxAnim, then parse an id_num
 * reward list for ShowBox.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using System;

public class breakthrough : BaseView
{
    #region 组件
    /// <summary>
    /// Parent of the chapter pages; each child's name ends in one digit giving its 1-based chapter
    /// number, and it carries the UICenterOnChild used for paging.
    /// </summary>
    public Transform infoRoot;
    public List<UILabel> tiaojianList;
    /// <summary>
    /// The first three entries are item buttons that open the shop; the rest are weapon buttons,
    /// indexed by gun type + 2.
    /// </summary>
    public GameObject[] btns;
    public GameObject boxTanChu;
    public Sprite starBlack;
    public Sprite starWhite;
    /// <summary>
    /// Page arrows, toggled by the onCenter handler set in Init.
    /// </summary>
    public GameObject Leftj;
    public GameObject RightJ;
    /// <summary>
    /// Left and right dialogue speakers; they share one parent panel that is shown only while a
    /// dialogue plays.
    /// </summary>
    public Transform jqL;
    public Transform jqR;
    #endregion

    public PSNavgate nav;
    GameObject preSelected;
    /// <summary>
    /// Dialogue rows for the furthest unlocked level, filled by PlayerJQ and walked by StartPlay.
    /// </summary>
    List<dialogue> dialogData;
    /// <summary>
    /// Set by the typewriter's finish callback; LRClick uses it to choose between finishing the
    /// text and moving on.
    /// </summary>
    bool txtComplete;
    TypewriterEffect typewriter;
    /// <summary>
    /// Set by LRClick to release StartPlay's wait loop; StartPlay clears it after each line.
    /// </summary>
    bool continueNext;

    #region 初始化
    /// <summary>
    /// nav is fetched before GuanKaLoad because GuanKaData adds entries to nav.gk and selects the
    /// current level through it.
    /// </summary>
    public override void Init()
    {
        PlayerDB.Ins.selectedMode = GameMode.Pass;
        nav = GetComponent<PSNavgate>();
        preSelected = null;
        GuanKaLoad();
        DataUpdate();
        // Indices 0 to 2 get ItemClick and the rest WeapClick; both pass the button name as the
        // view argument.
        for (int i = 0; i < btns.Length; i++)
        {
            if (i < 3)
            {
                UIEventListener.Get(btns[i]).onClick = ItemClick;    //物品
            }
            else
            {
                UIEventListener.Get(btns[i]).onClick = WeapClick;    //武器    
            }
        }

        // Only equipped weapons set an icon; gun type 1 maps to btns[3], type 2 to btns[4], and so
        // on.
        foreach (var item in PlayerDB.Ins.GetweapSotreList())
        {
            if (!item.eqump)
            {
                continue;
            }
            var gunInfo = Config.GetInfo<gun>(item.weapID.ToString());
            btns[gunInfo.type + 2].transform.GetChild(0).GetComponent<UI2DSprite>().depth = 10;
            btns[gunInfo.type + 2].transform.GetChild(0).GetComponent<UI2DSprite>().sprite2D = FPSUtil.GetSprite<Sprite>(gunInfo.fileName, ResType.equipIcon);
            btns[gunInfo.type + 2].transform.GetChild(0).GetComponent<UI2DSprite>().MakePixelPerfect();
        }
        // The centered page's chapter number is its name's last character. The left arrow shows
        // past chapter 1; the right arrow shows while the number is below guankaMax / zjguankaNum.
        // With guankaMax 27 and 9 levels per chapter, chapters 1 and 2 show it and chapter 3 does
        // not.
        infoRoot.GetComponent<UICenterOnChild>().onCenter = delegate (GameObject go)
        {
            int index = int.Parse(go.name.Substring(go.name.Length - 1));
            Leftj.SetActive(index > 1);
            RightJ.SetActive(index < (PlayerDB.Ins.guankaMax / PlayerDB.Ins.zjguankaNum));
        };
        if (PlayerPrefs.GetInt("step") == 2)
        {

        }

    }

    private void ItemClick(GameObject go)
    {
        ViewManager.Ins.Show<shopView>(new ViewArgs { args_string = go.name });
    }

    private void WeapClick(GameObject go)
    {
        ViewManager.Ins.Show<gunView>(new ViewArgs { args_string = go.name });
    }

    /// <summary>
    /// Shows owned counts of the Def.hpID and Def.shoulei items on the first two buttons; the third
    /// is set to 0. ShowBox calls this again after granting rewards.
    /// </summary>
    public void DataUpdate()
    {
        btns[0].GetComponentInChildren<UILabel>().text = PlayerDB.Ins.GetItem(Def.hpID) + "";
        btns[1].GetComponentInChildren<UILabel>().text = PlayerDB.Ins.GetItem(Def.shoulei) + "";
        btns[2].GetComponentInChildren<UILabel>().text = "0";
    }
    #endregion

    #region 关卡玩法加载
    public void GuanKaLoad()
    {
        GuanKaData();
    }
    /// <summary>
    /// 根据章节计算星星数量,
    /// zjIndex:章节从0开始
    /// </summary>
    /// <param name="zjIndex"></param>
    /// <returns></returns>
    private int GetZhanJieStarNum(int zjIndex)
    {
        int total = 0;
        int starNum = 0;
        for (int i = 0; i < 9; i++)
        {
            starNum = 0;
            int index = zjIndex * PlayerDB.Ins.zjguankaNum + i;
            if (index < PlayerDB.Ins.PassInfo.Count)
            {
                starNum = FPSUtil.GetStarNum(PlayerDB.Ins.PassInfo[index].tjResult);
            }
            total += starNum;
        }
        return total;
    }
    /// <summary>
    /// Walks every chapter page and fills its title, its two chapter chests and its levels from
    /// PlayerDB.
    /// </summary>
    private void GuanKaData()
    {
        // 0-based chapter holding the furthest unlocked level; index 10 with 9 per chapter gives
        // 1.
        int maxzjIndex = PlayerDB.Ins.passMaxGuankaIndex / PlayerDB.Ins.zjguankaNum;
        foreach (Transform zj in infoRoot)
        {
            int i = int.Parse(zj.name.Substring(zj.name.Length - 1));
            // Chapter number i is open when i - 1 is at most maxzjIndex, so chapter 1 is open
            // whenever maxzjIndex is 0 or more.
            bool zjOpen = maxzjIndex >= i - 1;
            Transform guankas = zj.FindChild("guanka");
            Transform title = zj.FindChild("title");
            chapter zjInfo = Config.GetInfo<chapter>(i + "");
            title.GetComponentInChildren<UILabel>().text = zjInfo.name;

            //章节三星宝箱
            Transform zjBoxroot = zj.FindChild("zhangjieBox");
            int starNum = GetZhanJieStarNum(i - 1);
            // Each chapter owns two zjState bits: 2*(i-1) for the 18-star chest and the next one
            // for the 27-star chest, so chapter 3 uses bits 4 and 5. A clear bit means unclaimed.
            int zjBoxIndex = (i - 1) * 2;
            bool bulingqu = (PlayerDB.Ins.zjState & (1 << (zjBoxIndex))) <= 0;//未领取
            bool keKai = starNum >= 18 && bulingqu;
            // The inner child shows only while claimable. The chest is renamed to its bit number
            // so ZjBoxClick can recover chapter and tier from the name.
            zjBoxroot.GetChild(0).GetChild(0).GetChild(0).gameObject.SetActive(keKai);
            zjBoxroot.GetChild(0).gameObject.SetActive(bulingqu);
            zjBoxroot.GetChild(0).GetChild(0).name = zjBoxIndex + "";
            GameObject zjBox = zjBoxroot.GetChild(0).GetChild(0).gameObject;
            DBField zjBoxField = zjBox.GetComponent<DBField>();
            if (!zjBoxField)
            {
                zjBoxField = zjBox.AddComponent<DBField>();
            }
            // ID 1 marks the chest claimable; ZjBoxClick refuses ID 0.
            zjBoxField.ID = keKai ? 1 : 0;
            UIEventListener.Get(zjBox).onClick = ZjBoxClick;



            //章节3星星宝箱  27
            zjBoxIndex = (i - 1) * 2 + 1;
            bulingqu = (PlayerDB.Ins.zjState & (1 << (zjBoxIndex))) <= 0;//未领取
            keKai = starNum >= 27 && bulingqu;
            zjBoxroot.GetChild(1).GetChild(0).GetChild(0).gameObject.SetActive(keKai);
            zjBoxroot.GetChild(1).GetChild(0).name = zjBoxIndex + "";
            zjBox = zjBoxroot.GetChild(1).GetChild(0).gameObject;
            zjBoxField = zjBox.GetComponent<DBField>();
            if (!zjBoxField)
            {
                zjBoxField = zjBox.AddComponent<DBField>();
            }
            zjBoxField.ID = keKai ? 1 : 0;
            UIEventListener.Get(zjBox).onClick = ZjBoxClick;


            //循环创建关卡
            foreach (Transform guanka in guankas)
            {
                // Level children end in a 1-based digit; allIndex is the global 0-based level
                // index, so chapter 2, level 3 with 9 per chapter gives 11.
                int gkindex = int.Parse(guanka.name.Substring(guanka.name.Length - 1));//当前关卡索引从1开始
                int allIndex = (i - 1) * PlayerDB.Ins.zjguankaNum + (gkindex - 1);
                // A level shows only when its chapter is open and its index does not exceed
                // passMaxGuankaIndex; otherwise it is hidden.
                bool gkOpen = PlayerDB.Ins.passMaxGuankaIndex >= allIndex;//当前关卡是否开启
                if (zjOpen && gkOpen)
                {
                    guanka.gameObject.SetActive(true);
                    Transform trans = guanka.FindChild("guanka");
                    Transform box = guanka.FindChild("baoXiang");

                    Transform stars = trans.FindChild("star");
                    bool playBox = false;//是否播放宝箱开启流程
                    box.gameObject.SetActive(false);
                    // A set BoxState bit means this level has an unopened search chest: the chest
                    // replaces the level button and is what nav.gk registers. OpenBox swaps the
                    // level button back in.
                    if (PlayerDB.Ins.PassInfo != null && PlayerDB.Ins.PassInfo.Count > 0)
                    {
                        //宝箱开启状态判定                        
                        int boxState = PlayerDB.Ins.BoxState & (1 << (allIndex));
                        box.gameObject.SetActive(boxState > 0);
                        trans.gameObject.SetActive(!(boxState > 0));
                        playBox = boxState > 0;
                    }
                    nav.gk.Add(playBox ? box.gameObject : trans.gameObject);
                    DBField dbfield = trans.GetComponent<DBField>();
                    DBField boxdb = box.GetComponent<DBField>();
                    // Both objects get ID = allIndex, read by StartClick, SelectGuanKa and
                    // BoxTanChu.
                    if (!dbfield)
                    {
                        dbfield = trans.gameObject.AddComponent<DBField>();
                        boxdb = box.gameObject.AddComponent<DBField>();
                    }
                    dbfield.ID = allIndex;
                    boxdb.ID = allIndex;
                    UIEventListener.Get(trans.gameObject).onHover = SelectGuanKa;
                    UIEventListener.Get(box.gameObject).onClick = OpenBox;//开启宝箱
                    #region 星级
                    stars.gameObject.SetActive(true);
                    // Star s (0-based) is white when the level's star count is at least s + 1;
                    // levels with no PassInfo entry show all black.
                    for (int s = 0; s < stars.childCount; s++)
                    {
                        bool starOpen = allIndex < PlayerDB.Ins.PassInfo.Count ? (FPSUtil.GetStarNum(PlayerDB.Ins.PassInfo[allIndex].tjResult) >= s + 1) : false;
                        Sprite starSprite = starOpen ? starWhite : starBlack;
                        stars.GetChild(s).GetComponent<UI2DSprite>().sprite2D = starSprite;
                    }
                    #endregion
                    //箭头指引
                    Transform arrow = guanka.FindChild("jiantou");
                    if (arrow)
                    {
                        // The arrow shows on each unlocked level before the furthest one.
                        if (allIndex < PlayerDB.Ins.passMaxGuankaIndex)
                        {
                            arrow.gameObject.SetActive(true);
                        }
                        else
                        {
                            arrow.gameObject.SetActive(false);
                        }

                    }

                    //默认选中当前关卡
                    if (allIndex == PlayerDB.Ins.passMaxGuankaIndex)
                    {
                        nav.SetSelect(trans.gameObject);
                        SelectGuanKa(trans.gameObject, true);
                        Invoke("CenterZJ", 0.1f);
                    }
                }
                else
                {
                    guanka.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Uses the 0-based chapter index as a child index, so infoRoot's children must be in chapter
    /// order.
    /// </summary>
    public void CenterZJ()
    {
        int currentZJ = PlayerDB.Ins.passMaxGuankaIndex / PlayerDB.Ins.zjguankaNum;
        var curZj = infoRoot.GetChild(currentZJ);
        infoRoot.GetComponent<UICenterOnChild>().CenterOn(curZj);
    }

    /// <summary>
    /// 宝箱开启状态达标
    /// </summary>
    /// <param name="go"></param>
    public void ZjBoxClick(GameObject go)
    {
        DBField field = go.GetComponent<DBField>();
        if (field.ID == 0)
        {
            FPSUtil.PopTip("未达到宝箱开启条件", transform);
            return;
        }
        PlayBoxAnim(go, delegate (GameObject g)
        {
            g.transform.parent.gameObject.SetActive(false);
            int index = int.Parse(g.name);
            int zjIndex = index / 2;//章节索引 从0开始
            int starTier = index % 2; //0:中星 1：高星
            chapter zjInfo = Config.GetInfo<chapter>((zjIndex + 1) + "");
            string packSpec = string.Empty;
            if (starTier > 0)
            {
                packSpec = zjInfo.star27Pack;
            }
            else
            {
                packSpec = zjInfo.star18Pack;
            }
            string[] items = packSpec.Split(new char[] { ';' });
            List<ItemStore> itemSore = new List<ItemStore>();
            for (int j = 0; j < items.Length; j++)
            {
                string[] idAndNum = items[j].Split(new char[] { '_' });
                itemSore.Add(new ItemStore { id = int.Parse(idAndNum[0]), num = int.Parse(idAndNum[1]) });
            }
            PlayerDB.Ins.zjState |= (1 << ((index) & (31)));

            //打开宝箱领到道具的界面
            ShowBox(itemSore);
        });


    }

    /// <summary>
    /// Before the animation, the chest's slot in nav.gk goes back to the level button. Afterwards
    /// BoxTanChu clears the chest bit and shows rewards, the level button reappears, and
    /// OnHover(true) selects it again.
    /// </summary>
    private void OpenBox(GameObject go)
    {
        Transform trans = go.transform.parent.FindChild("guanka");
        int navIndex = nav.gk.FindIndex(i => go == i);
        nav.gk[navIndex] = trans.gameObject;
        PlayBoxAnim(go, delegate (GameObject g)
        {
            BoxTanChu(g);
            Transform guankaTrans = g.transform.parent.FindChild("guanka");
            guankaTrans.gameObject.SetActive(true);
            guankaTrans.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
        });
    }

    //播放宝箱开启的动画，持续时间
    void PlayBoxAnim(GameObject go, Action<GameObject> complete)
    {
        GameObject src = go;
        GameObject clone = Instantiate(src);
        clone.transform.parent = go.transform.parent;
        clone.transform.position = src.transform.position;
        clone.transform.rotation = src.transform.rotation;
        clone.transform.localScale = src.transform.localScale;
        src.SetActive(false);
        clone.transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.45f);
        clone.transform.DOMove(transform.position, 0.5f).OnComplete(delegate ()
            {
                Destroy(clone);
                if (complete != null)
                {
                    complete(src);
                }
            });
    }

    /// <summary>
    /// 宝箱弹出界面，把奖励显示
    /// </summary>
    void BoxTanChu(GameObject src)
    {
        int index = src.GetComponent<DBField>().ID;
        PlayerDB.Ins.BoxState &= ~(1 << ((index) & (31)));
        int current = src.GetComponent<DBField>().ID + 1;
        pass gkInfo = Config.GetInfo<pass>(current + "");
        string[] items = gkInfo.searchDrop.Split(new char[] { ';' });
        List<ItemStore> itemSore = new List<ItemStore>();
        for (int i = 0; i < items.Length; i++)
        {
            string[] idAndNum = items[i].Split(new char[] { '_' });
            itemSore.Add(new ItemStore { id = int.Parse(idAndNum[0]), num = int.Parse(idAndNum[1]) });
        }
        ShowBox(itemSore);
    }

    /// <summary>
    /// 宝箱掉过之后显示
    /// </summary>
    void ShowBox(List<ItemStore> items)
    {
        boxTanChu.SetActive(true);
        var boxinfo = boxTanChu.GetComponent<BoxItemGet>();
        boxinfo.Init();
        GameObject oneItem = boxinfo.items[0];
        GameObject threeitem = boxinfo.items[1];

        List<ItemStore> nomoneyItems = items.FindAll(i => i.id != Def.jinbi && i.id != Def.zuanshi);
        //改变界面数据显示
        foreach (var reward in items)
        {
            if (reward.id == Def.jinbi)
            {
                boxinfo.money[0].text = reward.num + "";
                PlayerDB.Ins.Gold += reward.num;
            }
            if (reward.id == Def.zuanshi)
            {
                boxinfo.money[1].text = reward.num + "";
                PlayerDB.Ins.Diamonds += reward.num;
            }
        }


        if (nomoneyItems.Count == 1)
        {
            oneItem.SetActive(true);
            threeitem.SetActive(false);
            string icon = Config.GetInfo<item>(nomoneyItems[0].id + "").icon3;
            var tf = oneItem.transform.GetChild(0).FindChild("2D Sprite");
            UI2DSprite spr = tf.GetComponent<UI2DSprite>();
            spr.sprite2D = FPSUtil.GetSprite<Sprite>(icon, ResType.dropIcon);
            spr.MakePixelPerfect();
            oneItem.transform.GetChild(0).GetComponentInChildren<UILabel>().text = nomoneyItems[0].num + "";
        }
        if (nomoneyItems.Count == 2)
        {
            threeitem.SetActive(true);
            oneItem.SetActive(false);
            // With two items the slots are looked up as daoJu-1 and daoJu0.
            for (int j = 0; j < nomoneyItems.Count; j++)
            {
                string icon = Config.GetInfo<item>(nomoneyItems[j].id + "").icon3;
                var tf = threeitem.transform.FindChild("daoJu" + (j - 1)).FindChild("2D Sprite");
                UI2DSprite spr = tf.GetComponent<UI2DSprite>();
                spr.sprite2D = FPSUtil.GetSprite<Sprite>(icon, ResType.dropIcon);
                spr.MakePixelPerfect();
                threeitem.transform.FindChild("daoJu" + (j - 1)).GetComponentInChildren<UILabel>().text = nomoneyItems[j].num + "";
            }
        }
        //把宝箱的奖励赋值给玩家
        PlayerDB.Ins.AddItems(nomoneyItems);
        // Refreshes the item counts after AddItems.
        DataUpdate();
    }

    /// <summary>
    /// Hover handler also called directly by GuanKaData. Entering shows the xuanzhong marker, makes
    /// the level the nav selection and tries its dialogue; leaving only hides the marker.
    /// </summary>
    public void SelectGuanKa(GameObject go, bool isOver)
    {
        if (isOver)
        {
            Transform xuanzhong = go.transform.FindChild("xuanzhong");
            xuanzhong.gameObject.SetActive(true);
            nav.SetSelect(go);
            int current = go.GetComponent<DBField>().ID;
            PlayerJQ(current);
        }
        else
        {
            Transform xuanzhong = go.transform.FindChild("xuanzhong");
            xuanzhong.gameObject.SetActive(false);
        }
    }

    public void GuanKaClick()
    {
    }

    /// <summary>
    /// Does nothing without a selection; otherwise stores passMaxGuankaIndex in passMaxZJTempIndex
    /// and loads the level named by the selection's DBField.ID.
    /// </summary>
    public void StartClick()
    {
        if (nav.GetSelect())
        {
            PlayerDB.Ins.passMaxZJTempIndex = PlayerDB.Ins.passMaxGuankaIndex;
            int index = nav.GetSelect().GetComponent<DBField>().ID;
            PlayerDB.LoadGuanKa(index);
        }
    }

    /// <summary>
    /// Hides the dialogue panel, then plays only when the level's jqState bit is clear and the
    /// level is the furthest unlocked. Rows match passID = furthest index + 1, the numbering the
    /// pass table uses. When no rows match, an error is logged and the panel stays hidden.
    /// </summary>
    public void PlayerJQ(int gkindex)
    {
        jqL.parent.gameObject.SetActive(false);
        if ((PlayerDB.Ins.jqState & (1 << gkindex)) > 0)//剧情已经播放过了
        {
            return;
        }
        if (gkindex != PlayerDB.Ins.passMaxGuankaIndex)//只播放新开的关卡剧情
        {
            return;
        }
        UIEventListener.Get(jqL.gameObject).onClick = LRClick;
        UIEventListener.Get(jqR.gameObject).onClick = LRClick;

        dialogData = Config.GetTable<dialogue>().FindAll(i => i.passID == PlayerDB.Ins.passMaxGuankaIndex + 1);
        if (dialogData == null || dialogData.Count <= 0)
        {
            Debug.LogError("数据表中没有关卡数据：" + (PlayerDB.Ins.passMaxGuankaIndex + 1));
            jqL.parent.gameObject.SetActive(false);
            return;
        }
        jqL.parent.gameObject.SetActive(true);
        StartCoroutine("StartPlay");
    }

    /// <summary>
    /// Each line gets its own TypewriterEffect at 10 characters per second; on finish it sets
    /// txtComplete and destroys itself.
    /// </summary>
    void PlayTxt(GameObject g)
    {
        typewriter = g.AddComponent<TypewriterEffect>();
        typewriter.charsPerSecond = 10;
        typewriter.onFinished.Add(new EventDelegate(delegate ()
        {
            txtComplete = true;
            Destroy(typewriter);
        }));
    }

    /// <summary>
    /// Shows each row, then waits frame by frame until LRClick sets continueNext; the index
    /// advances only then, and JQResult runs after the last row.
    /// </summary>
    IEnumerator StartPlay()
    {
        for (int i = 0; i < dialogData.Count;)
        {
            SetData(i);
            while (!continueNext)
            {
                yield return new WaitForEndOfFrame();
            }
            continueNext = false;
            ++i;
        }
        //在这里直线效果相关逻辑
        JQResult();
    }

    /// <summary>
    /// Sets the furthest level's jqState bit so PlayerJQ skips that dialogue next time.
    /// </summary>
    private void JQResult()
    {
        jqL.gameObject.SetActive(false);
        jqR.gameObject.SetActive(false);
        jqL.parent.gameObject.SetActive(false);
        XinShouYinDao.Ins.Breakthrough();
        PlayerDB.Ins.jqState |= (1 << ((PlayerDB.Ins.passMaxGuankaIndex) & (31)));
    }

    /// <summary>
    /// A click while text is typing calls Finish on the label's typewriter; a click after
    /// txtComplete releases StartPlay for the next line.
    /// </summary>
    public void LRClick(GameObject go)
    {
        if (!txtComplete)
        {
            //播放完成动画
            Transform trans = go.transform.FindChild("content");
            TypewriterEffect tyf = trans.GetComponent<TypewriterEffect>();
            tyf.Finish();
        }
        else
        {
            txtComplete = false;
            continueNext = true;
        }
    }

    /// <summary>
    /// Ignores out-of-range indices. appear 1 uses the left speaker and 2 the right; the row's
    /// name, text and portrait are filled, typing starts, and the slide-in tween replays from its
    /// start.
    /// </summary>
    public void SetData(int index)
    {
        if (dialogData == null || index < 0 || index >= dialogData.Count)
        {
            return;
        }
        var info = dialogData[index];

        jqL.gameObject.SetActive(info.appear == 1);
        jqR.gameObject.SetActive(info.appear == 2);
        Transform currentGo = info.appear == 1 ? jqL : jqR;


        currentGo.FindChild("name").GetComponent<UILabel>().text = info.role;
        Transform trans = currentGo.FindChild("content");
        trans.GetComponent<UILabel>().text = info.content;
        UI2DSprite spr = currentGo.FindChild("role").GetComponent<UI2DSprite>();
        spr.sprite2D = FPSUtil.GetSprite<Sprite>(info.effigy, ResType.person);
        spr.MakePixelPerfect();
        PlayTxt(trans.gameObject);

        TweenPosition tp = currentGo.GetComponent<TweenPosition>();
        tp.ResetToBeginning();
        tp.PlayForward();
    }

    public void ReturnClick()
    {
        ViewManager.Ins.Show<mainView>(null);
    }

    #endregion

    /// <summary>
    /// Back navigation returns to mainView.
    /// </summary>
    public override void GoBack()
    {
        ReturnClick();
    }
}
