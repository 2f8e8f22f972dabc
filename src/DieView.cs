/*
 * Runs the death screen: Init wires the revive button and schedules the box animation, and each
 * paid revive doubles the gem price shown on the button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// 死亡界面
public class DieView : BaseView
{
    public UILabel reward1;
    public UILabel reward2;
    public int needDiamondsNum = 20;
    public GameObject reliveBtn;
    public UITweener bloodMask;
    public UITweener box;

    private UILabel zuanShi;

    /// <summary>
    /// Starts at 1 and doubles per successful revive, so with the default price the revives cost
    /// 20, 40, then 80 gems.
    /// </summary>
    private int para = 1;


    public override void Init()
    {
        StartCoroutine("Box");
        box.gameObject.SetActive(false);
        UIEventListener.Get(reliveBtn).onClick = ReliveClick;
        zuanShi = reliveBtn.transform.FindChild("zuanShi").GetComponent<UILabel>();
    }

    IEnumerator Box() 
    {
        // Init hides the box right after starting this coroutine, so the box reappears and replays
        // its tween after 0.1 seconds.
        yield return new UnityEngine.WaitForSeconds(0.1f);
        box.gameObject.SetActive(true);
        box.ResetToBeginning();
        box.PlayForward();
    }

    /// 复活点击
    public void ReliveClick(GameObject go)
    {
        // Only a successful charge doubles the price and revives the player with 300 HP before
        // returning to the fight view.
        PlayerDB.Ins.CastDiamonds(needDiamondsNum*para, (s) =>
        {            
            if (s)
            {
                para *= 2;
                zuanShi.text = needDiamondsNum * para + string.Empty;
                int revivehp = Mathf.RoundToInt(300);
				PlayerControl.Ins.ReLivePlayer (revivehp);
                ViewManager.Ins.Show<zhanDouView>();
            }
        });
    }

    /// 退出战斗
    public void ExitFight()
    {
        para = 1;
        zuanShi.text = needDiamondsNum + string.Empty;
        if (PlayerDB.Ins.selectedMode == GameMode.Endless)
        {
            ViewManager.Ins.Show<FightResult>();
        }
        else
        {
            ViewManager.Ins.Show<fail>();
        }
    }
    
}
