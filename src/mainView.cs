/*
 * Runs the main menu. Init wires the buff, gun shop, back, settings and sign-in buttons and fills
 * their counters once. Buff buttons open the shop on the page named after the button, and the
 * centre buttons open the endless and breakthrough modes.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 主界面
/// </summary>
public class mainView : BaseView
{
    public List<GameObject> power;//buff数量显示   
    public GameObject gunShop;//枪店切换
    public GameObject backBtn;
    public GameObject setBtn;
    public GameObject qiandaoBtn;

    public GameObject setting;
    public GameObject qiandao;

    public override void Init()
    {
        for (int i = 0; i < power.Count; i++)
        {
            UIEventListener.Get(power[i]).onClick = ShopClick;
        }
        UIEventListener.Get(gunShop).onClick = GunShop;
        UIEventListener.Get(backBtn).onClick = BackBtnClick;
        UIEventListener.Get(setBtn).onClick = SetClick;
        UIEventListener.Get(qiandaoBtn).onClick = QiandaoClick;
        DataUpdate();
    }

    public void DataUpdate()
    {
        power[0].GetComponentInChildren<UILabel>().text = string.Empty;
        // Counts are read from PlayerDB at call time. Nothing subscribes these labels to changes,
        // so they only change when DataUpdate runs again.
        power[1].GetComponentInChildren<UILabel>().text = PlayerDB.Ins.GetItem(Def.hpID) + "";
        power[2].GetComponentInChildren<UILabel>().text = PlayerDB.Ins.GetItem(Def.shoulei) + "";
        // The gun shop badge shows how many guns the player owns.
        gunShop.GetComponentInChildren<UILabel>().text = PlayerDB.Ins.GetweapSotreList().Count.ToString();
    }

    private void QiandaoClick(GameObject go)
    {
        // The NanZhuJue child is hidden while the sign-in or settings panel is open.
        transform.FindChild("NanZhuJue").gameObject.SetActive(false);
        qiandao.SetActive(true);
    }

    private void SetClick(GameObject go)
    {
        transform.FindChild("NanZhuJue").gameObject.SetActive(false);
        setting.SetActive(true);
    }

    private void BackBtnClick(GameObject go)
    {
        GoBack();
    }

    #region TOPBar


    public void GunShop(GameObject go)//切换枪店
    {
        ViewManager.Ins.Show<gunView>();

    }

    public void ShopClick(GameObject go)//商店切换
    {
        ViewArgs args = new ViewArgs { args_string = go.name };
        ViewManager.Ins.Show<shopView>(args);

    }

    #endregion

    #region 中心按钮

    public void EndlessClick()//进入无尽模式
    {
        ViewManager.Ins.Show<wuJin>();

    }
    public void BreakThroughClick()//进入破晓模式
    {
        ViewManager.Ins.Show<breakthrough>();

    }

    #endregion

    public void GunView()
    {
    }
    public void GunUpGrades()
    {
    }
}
