/*
 * Shows the shop, which has several pages, each selected by a tab button that shares its name.
 * Init fills the currency labels, subscribes them to PlayerDB.playerChange until Hide, wires the
 * tabs and opens the page named in the view arguments or else the home page. Opening a page sends
 * it an Init message so it can refresh.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 商店界面
/// </summary>
public class shopView : BaseView
{
    //商店主页
    public List<GameObject> shopPanel;//面板数组
    public List<GameObject> btns;//按钮数组
    public GameObject gunBtn;
    public Sprite[] sprites;//按钮切换
    public UILabel goldNum;//金币数
    public UILabel diamondsNum;//钻石数
    private GameObject selected;//当前选中页面

    public void PlayerData()
    {
        goldNum.text = PlayerDB.Ins.Gold + "";
        diamondsNum.text = PlayerDB.Ins.Diamonds + "";
    }
    /// <summary>
    /// 跳转方式
    /// </summary>
    public void ToggleClick(GameObject go)
    {
        // Clicking the current tab again does nothing.
        if (go == selected)
        {
            return;
        }
        if (selected != null)
        {
            UI2DSprite spr = selected.GetComponent<UI2DSprite>();
            if (spr)
            {
                spr.sprite2D = sprites[0];
            }
        }
        // The tab is looked up by name, so a panel object passed in from Init still highlights the
        // matching button. selected stores that button, not the object passed in.
        GameObject btn = btns.Find(i => { return i.name == go.name; });
        if (btn)
        {
            UI2DSprite btnSprite = btn.GetComponent<UI2DSprite>();
            if (btnSprite)
            {
                btnSprite.sprite2D = sprites[1];
            }
        }

        for (int i = 0; i < shopPanel.Count; i++)
        {
            bool state = (go.name == shopPanel[i].name);

            shopPanel[i].SetActive(state);
            if (state)
            {
                // DontRequireReceiver lets pages without an Init method be shown without an error.
                shopPanel[i].SendMessage("Init", null, SendMessageOptions.DontRequireReceiver);
            }
                
        }

        selected = btn;
    }
    /// <summary>
    /// 选择跳转
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public GameObject SelectPanel(string name)
    {
        GameObject selectObj = null;
        for (int i = 0; i < shopPanel.Count; i++)
        {
            if (shopPanel[i].name == name)
            {
                shopPanel[i].SetActive(true);
                selectObj = shopPanel[i];
            }
            else
            {
                shopPanel[i].SetActive(false);
            }
        }

        return selectObj;
    }

    private void gunBtnClick(GameObject go)
    {
        ViewManager.Ins.Show<gunShop>();
    }
    public override void Init()
    {
        PlayerData();

        PlayerDB.Ins.playerChange += PlayerData;
        for (int i = 0; i < btns.Count; i++)
        {

            UIEventListener.Get(btns[i]).onClick = ToggleClick;
        }

        UIEventListener.Get(gunBtn).onClick = gunBtnClick;
        GameObject target = shopPanel.Find(i => { return i.name == args.args_string; });

        if (target)
        {
            ToggleClick(target);
        }
        else
        {

            // A temporary object named shouYe is passed so that ToggleClick opens the page and tab
            // of that name. The object is destroyed right after.
            GameObject go = new GameObject();
            go.name = "shouYe";
            ToggleClick(go);
            Destroy(go);
        }
    }

    public override void Hide()
    {
        PlayerDB.Ins.playerChange -= PlayerData;
    }
    #region 枪店切换
    public void GunShop()
    {
        ViewManager.Ins.Show<gunShop>();

    }
    #endregion


    #region 返回按钮
    public void BackClick()
    {
        GoBack();
    }
    public override void GoBack()
    {
        // Goes back to the main view unless the shop was opened from breakthrough.
        if (args.sender != ViewManager.Ins.GetView<breakthrough>().gameObject)
        {
            ViewManager.Ins.Show<mainView>();
            return;
        }
        base.GoBack();
    }
    #endregion


}
