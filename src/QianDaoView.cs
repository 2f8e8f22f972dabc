/*
 * Runs a monthly sign-in panel of seven day slots. On enable it resets progress if the last
 * sign-in was before the current month. It then fills each slot from the login table with an icon
 * and amount, marks the days already claimed, and connects the exit and sign-in buttons. A new
 * sign-in is allowed once the day after the last one, plus qiandaoTime hours, has begun. It marks
 * the first unmarked slot and grants that day's reward through PlayerDB, which holds lastQianDao
 * and QiandaoNum.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class QianDaoView : MonoBehaviour
{

    public GameObject exit;
    public GameObject qiandao;
    public GameObject[] seven;
    List<login> loginData;
    /// <summary>
    /// The number of hours after midnight, on the day after the last sign-in, at which the next
    /// sign-in opens.
    /// </summary>
    public double qiandaoTime;
    // Use this for initialization
    void OnEnable()
    {
        // The month check runs before DataLoad so the slots are marked from the reset count;
        // assigning onClick with = replaces any earlier handler, so enabling the panel again does
        // not stack handlers.
        CheckNewMonth();
        DataLoad();
        UIEventListener.Get(exit).onClick = ExitClick;
        UIEventListener.Get(qiandao).onClick = QiandaoClick;
    }

    void CheckNewMonth()
    {
        DateTime now = DateTime.Now;
        DateTime newMonth = new DateTime(now.Year, now.Month, 1);
        // A sign-in from any day before the first of the current month resets the progress.
        if (PlayerDB.Ins.lastQianDao < newMonth)
        {
            if (PlayerDB.Ins.lastQianDao.Date != newMonth)
            {
                // new DateTime() equals DateTime.MinValue, which QiandaoClick reads as no sign-in
                // yet.
                PlayerDB.Ins.lastQianDao = new DateTime();
                PlayerDB.Ins.QiandaoNum = 0;
            }
        }
    }

    void OnDisable()
    {
        // Clears all claimed marks on close so the next DataLoad sets them again from QiandaoNum,
        // then asks the parent mainView to refresh.
        for (int i = 0; i < seven.Length; i++)
        {
            seven[i].transform.FindChild("yiQian").gameObject.SetActive(false);
        }
        transform.parent.GetComponent<mainView>().DataUpdate();
    }

    void DataLoad()
    {
        loginData = Config.GetTable<login>();
        // Slot i shows row i of the login table, so seven needs at least as many entries as the
        // table has rows; slots below QiandaoNum are marked as claimed.
        for (int i = 0; i < loginData.Count; i++)
        {
            if (i < PlayerDB.Ins.QiandaoNum)
            {
                seven[i].transform.FindChild("yiQian").gameObject.SetActive(true);
            }
            // For type 1 (gold) and type 2 (diamonds), goodsID is the amount, and the amount picks
            // the icon: gold below 1000 uses the first icon, and diamonds switch icons at 30.
            if (loginData[i].type == 1)
            {
                if (int.Parse(loginData[i].goodsID) < 1000)
                {
                    seven[i].transform.FindChild("main").GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("qiandao/" + Def.jinbi1);
                    seven[i].transform.FindChild("main").GetComponent<UI2DSprite>().MakePixelPerfect();
                }
                else
                {
                    seven[i].transform.FindChild("main").GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("qiandao/" + Def.jinbi2);
                    seven[i].transform.FindChild("main").GetComponent<UI2DSprite>().MakePixelPerfect();
                }
                seven[i].transform.FindChild("cheng").GetComponentInChildren<UILabel>().text = loginData[i].goodsID;
            }
            else if (loginData[i].type == 2)
            {
                if (int.Parse(loginData[i].goodsID) < 30)
                {
                    seven[i].transform.FindChild("main").GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("qiandao/" + Def.zuanshi1);
                    seven[i].transform.FindChild("main").GetComponent<UI2DSprite>().MakePixelPerfect();
                }
                else
                {
                    seven[i].transform.FindChild("main").GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("qiandao/" + Def.zuanshi2);
                    seven[i].transform.FindChild("main").GetComponent<UI2DSprite>().MakePixelPerfect();
                }
                seven[i].transform.FindChild("cheng").GetComponentInChildren<UILabel>().text = loginData[i].goodsID;
            }
            else if (loginData[i].type == 3)
            {
                // Types 3 and 4 store id_count in goodsID; items show the count from the second
                // part, and weapons use only the ID.
                string[] item = loginData[i].goodsID.Split('_');
                item wupin = Config.GetInfo<item>(item[0]);
                seven[i].transform.FindChild("main").GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("qiandao/" + wupin.icon1);
                seven[i].transform.FindChild("main").GetComponent<UI2DSprite>().MakePixelPerfect();
                seven[i].transform.FindChild("cheng").GetComponentInChildren<UILabel>().text = item[1];
            }
            else if (loginData[i].type == 4)
            {
                string[] weap = loginData[i].goodsID.Split('_');
                gun wuqi = Config.GetInfo<gun>(weap[0]);
                seven[i].transform.FindChild("main").GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("qiandao/" + wuqi.fileName);
                seven[i].transform.FindChild("main").GetComponent<UI2DSprite>().MakePixelPerfect();
            }
        }
    }

    void ExitClick(GameObject go)
    {
        gameObject.SetActive(false);
        transform.parent.FindChild("NanZhuJue").gameObject.SetActive(true);
    }

    void QiandaoClick(GameObject go)
    {
        // After seven sign-ins the button is refused until CheckNewMonth resets the count.
        if (PlayerDB.Ins.QiandaoNum == 7)
        {
            // Navigation stays off while the message box is open and comes back when it is
            // dismissed.
            GetComponent<Navigate>().enabled = false;
            MessageBox.Show("您本月已完成签到，请下月再来！", MessageBox.boxType.ok).OnComplete(() =>
            {
                GetComponent<Navigate>().enabled = true;
                ViewManager.Ins.SetNavgate(false);
            });
        }
        else
        {
            // MinValue means nothing is recorded, either on first use or after a monthly reset, so
            // the first slot is claimed at once with no wait.
            if (PlayerDB.Ins.lastQianDao == DateTime.MinValue)
            {
                DateTime t = DateTime.Now;
                PlayerDB.Ins.lastQianDao = t;
                Debug.LogError("First");
                seven[0].transform.FindChild("yiQian").gameObject.SetActive(true);
                PlayerGet(loginData[0]);
                PlayerDB.Ins.QiandaoNum++;
            }
            else
            {
                DateTime t = DateTime.Now;
                // The next sign-in opens at midnight after the last sign-in's day plus qiandaoTime
                // hours: with qiandaoTime 5, a sign-in at 22:00 allows the next one from 05:00 the
                // following day, and TotalDays is negative before then.
                TimeSpan tt = t.Subtract(PlayerDB.Ins.lastQianDao.Date.AddDays(1).AddHours(qiandaoTime));
                if (tt.TotalDays >= 0)
                {
                    PlayerDB.Ins.lastQianDao = t;
                    // The reward goes to the first slot without its claimed mark, so progress
                    // follows the marks set in DataLoad.
                    for (int i = 0; i < seven.Length; i++)
                    {
                        if (seven[i].transform.FindChild("yiQian").gameObject.activeSelf == false)
                        {
                            seven[i].transform.FindChild("yiQian").gameObject.SetActive(true);
                            PlayerGet(loginData[i]);
                            PlayerDB.Ins.QiandaoNum++;
                            Debug.LogError("lastQianDao:" + PlayerDB.Ins.lastQianDao + "QiandaoNum:" + PlayerDB.Ins.QiandaoNum);
                            break;
                        }
                    }

                }
                else
                {
                    GetComponent<Navigate>().enabled = false;
                    MessageBox.Show("您今日已签到，请明日再来！", MessageBox.boxType.ok).OnComplete(() =>
                    {
                        GetComponent<Navigate>().enabled = true;
                        ViewManager.Ins.SetNavgate(false);
                    });
                }
            }
        }
    }

    /// <summary>
    /// Grants a row's reward and reports it in a message box. Types 1 and 2 add goodsID as gold or
    /// diamonds. Type 3 adds count items of the given ID and saves. Type 4 adds one unequipped
    /// weapon to the stored weapon list and saves. Other types grant nothing.
    /// </summary>
    void PlayerGet(login lg)
    {
        if (lg.type == 1)
        {
            PlayerDB.Ins.Gold += int.Parse(lg.goodsID);
            MessageBox.Show("恭喜您获得金币" + lg.goodsID + "个，已经放入您的背包，请查收", MessageBox.boxType.ok);
        }
        else if (lg.type == 2)
        {
            PlayerDB.Ins.Diamonds += int.Parse(lg.goodsID);
            MessageBox.Show("恭喜您获得钻石" + lg.goodsID + "个，已经放入您的背包，请查收", MessageBox.boxType.ok);
        }
        else if (lg.type == 3)
        {
            string[] item = lg.goodsID.Split('_');
            PlayerDB.Ins.AddItem(int.Parse(item[0]), int.Parse(item[1]));
            PlayerDB.Ins.SavePlayerData();
            MessageBox.Show("恭喜您获得" + Config.GetInfo<item>(item[0]).name + item[1] + "个，已经放入您的背包，请查收", MessageBox.boxType.ok);
        }
        else if (lg.type == 4)
        {
            string[] weap = lg.goodsID.Split('_');
            List<GunStore> listStore = PlayerDB.Ins.GetweapSotreList();
            GunStore store = new GunStore();
            store.weapID = int.Parse(weap[0]);
            store.eqump = false;
            listStore.Add(store);
            PlayerDB.Ins.SavePlayerData();
            MessageBox.Show("恭喜您获得" + Config.GetInfo<gun>(weap[0]).name + "一件，已经放入您的背包，请查收", MessageBox.boxType.ok);
        }
    }
}
