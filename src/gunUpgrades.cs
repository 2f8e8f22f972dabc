/*
 * Drives the weapon upgrade screen. Init takes the weapon ID from the view arguments, spawns that
 * weapon's model and fills in the current and next-level stats. The upgrade button asks PlayerDB
 * to upgrade the weapon. On success it switches currentWeapID to the returned ID and refreshes the
 * stats. The gold and diamond labels follow PlayerDB.playerChange from Init until Hide, which also
 * destroys the spawned model.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// gunUpgrades:武器升级界面控制器
/// </summary>
public class gunUpgrades : BaseView
{
    public UILabel damage;//武器伤害
    public UILabel Crit;//武器暴击
    public UILabel Hp;//武器防御力

    public UILabel nextDamage;
    public UILabel nextCrit;
    public UILabel nextHp;
    public UILabel desc;
    public GameObject weapType;
    public UILabel weapLevel;//武器等级显示
    public UILabel weapName;//武器名称
    public GameObject wqupState;//可升级状态显示
    public List<GameObject> starList;//非实心图标集合（武器星级)
    public GameObject upBtn;//升级按钮
    public UILabel gold;//升级价格
    public List<UITweener> tw;

    /// <summary>
    /// Config key of the weapon being shown. It changes after each successful upgrade, because the
    /// upgrade callback returns a different gun ID.
    /// </summary>
    private int currentWeapID;//当前武器ID
    public GameObject[] chongzhi;//充值按钮

    private GameObject modelPrefab;//存储武器模型
    private GameObject weapmodel;//实例化出来的武器模型  
    public override void Init()
    {
        // The labels are filled once before subscribing, so they are correct even if no change
        // event fires while the screen is open. Hide removes this handler.
        PlayerData();
        PlayerDB.Ins.playerChange += PlayerData;

        UIEventListener.Get(upBtn).onClick = UpClick;
        UIEventListener.Get(chongzhi[0]).onClick = JumpGold;
        UIEventListener.Get(chongzhi[1]).onClick = JumpDiamond;


        currentWeapID = args.args_int;
        GetModel(currentWeapID);
        
        SetValue(currentWeapID);

        ResetTw();
    }

    #region 获取玩家信息
    public void PlayerData()
    {
        chongzhi[0].GetComponentInChildren<UILabel>().text = PlayerDB.Ins.Gold + "";
        chongzhi[1].GetComponentInChildren<UILabel>().text = PlayerDB.Ins.Diamonds + "";
    }
    #endregion

    #region 充值按钮
    private void JumpGold(GameObject go)
    {
        ViewArgs args = new ViewArgs { args_string = go.name };
        ViewManager.Ins.Show<shopView>(args);
    }
    private void JumpDiamond(GameObject go)
    {
        ViewArgs args = new ViewArgs { args_string = go.name };
        ViewManager.Ins.Show<shopView>(args);
    }
    #endregion

    #region 武器升级
    /// <summary>
    /// 加载武器模型
    /// </summary>
    /// <param name="weapID"></param>
    public void GetModel(int weapID)
    {
        gun gunInfo = Config.GetInfo<gun>(weapID + "");
        if (gunInfo != null)
        {
            // The prefab path comes from the config name, so a gun named X is loaded from
            // Resources/WeaModel/X.
            modelPrefab = Resources.Load("WeaModel/" + gunInfo.name) as GameObject;
            if (modelPrefab)
            {
                weapmodel = GameObject.Instantiate(modelPrefab);
                // The model is parented to weapType's parent and reset to zero position, no
                // rotation and unit scale, so it sits at that parent's origin.
                weapmodel.transform.parent = weapType.transform.parent;
                weapmodel.transform.localPosition = Vector3.zero;
                weapmodel.transform.localRotation = Quaternion.identity;
                weapmodel.transform.localScale = Vector3.one;
            }
            else
            {
                Debug.LogError("模型为空");
            }
        }
    }

    public void UpClick(GameObject go)
    {
        // The callback receives a success flag and the resulting gun ID. On failure the screen is
        // left as it was.
        PlayerDB.Ins.UpWeap(currentWeapID, (s, targetID) =>
        {
            if (s)
            {
                currentWeapID = targetID;
                SetValue(currentWeapID);
            }

        });
    }
    #endregion

    /// <summary>
    /// Rewinds every listed tween and plays it forward again, so the entry animation replays each
    /// time the screen opens.
    /// </summary>
    public void ResetTw()
    {
        for (int i = 0; i < tw.Count; i++)
        {
            tw[i].ResetToBeginning();
            tw[i].PlayForward();
        }
    }

    /// <summary>
    /// 设置武器属性
    /// </summary>
    public void SetValue(int weapID)
    {
        gun info1 = Config.GetInfo<gun>(weapID + "");
        if (info1 != null)
        {
            weapLevel.text = info1.grade + "";
            Crit.text = info1.crit + "";
            damage.text = info1.attack + "";

            weapName.text = info1.name;
            desc.text = info1.desc;
            for (int i = 0; i < starList.Count; i++)
            {
                starList[i].SetActive(i < info1.star);
            }

        }

        // The next level is the config entry with the following ID. It counts as an upgrade of
        // this weapon only when it has the same name; otherwise the next-level labels and the
        // price keep their previous text.
        gun info2 = Config.GetInfo<gun>((weapID + 1) + "");

        if (info2 != null && info2.name == info1.name)
        {
            nextCrit.text = info2.crit + "";
            nextDamage.text = info2.attack + "";
            weapName.text = info2.name;
            // The cost is read from the current level in the form type_amount, and only type 1
            // (gold) is shown. Example: expend "1_300" shows a red 300 when the player has 200
            // gold and a white 300 when the player has 500.
            string[] data = info1.expend.Split('_');
            if (data.Length > 0)
            {
                if (data[0] == "1")
                {
                    if ((int.Parse(data[1]) > PlayerDB.Ins.Gold))
                    {
                        gold.color = Color.red;
                    }
                    else
                    {
                        gold.color = Color.white;
                    }
                    gold.text = data[1];
                }
            }
        }
    }

    #region 返回按钮
    public void BackClick()
    {
        GoBack();
    }

    #endregion
    void Update()
    {
    }

    public override void Hide()
    {
        // Destroying the instance first lets UnloadUnusedAssets release the prefab that GetModel
        // loaded.
        Destroy(weapmodel);
        Resources.UnloadUnusedAssets();
        PlayerDB.Ins.playerChange -= PlayerData;
    }

}
