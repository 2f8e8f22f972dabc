/*
 * Shows the level result screen. Init marks the level as passed, saves its condition result and
 * lists each star condition with a pass or fail mark. It also shows the score and gold, credits
 * the gold and dropped items to PlayerDB, fills the drop icons and rewinds the child tweens.
 * StarShow later reveals the stars one by one and only then shows the finish button. Closing loads
 * the breakthrough scene, either by the close click or by the OK input read in Update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
/// <summary>
/// 关卡结算
/// </summary>
public class jieSuan : BaseView
{
    public UILabel score;//得分
    public UILabel gold;//掉落金币
    public List<GameObject> diaojuList;//掉落物品集合
    public GameObject finish;//完成按钮
    /// <summary>
    /// Number of stars earned. ShowStar computes it again on its own.
    /// </summary>
    public int starnum;//星级
    public List<GameObject> tjList;//达成条件  
    public List<GameObject> starList;//获取的星星

    private List<UITweener> tween;//恢复滚动界面的复位

    public AudioClip shenli;//声音

    public override void Init()
    {
        ViewManager.Ins.bVoice.loop = false;
        Voice.PlayOneShot(ViewManager.Ins.bVoice, shenli, voiceType.forward);
        int gkIndex = PlayerDB.Ins.currentGuankaIndex;

        finish.SetActive(false);

        // Only a first clear, where the current level index is at or past the furthest passed
        // index, raises that index by one and sets a bit in BoxState. The bit is the level index
        // masked to 0–31, so level 33 sets bit 1, the same bit as level 1.
        if (gkIndex >= PlayerDB.Ins.passMaxGuankaIndex)
        {
            PlayerDB.Ins.BoxState |= 1 << (gkIndex & 31);
            PlayerDB.Ins.passMaxGuankaIndex = PlayerDB.Ins.passMaxGuankaIndex + 1;
        }
        //记录关卡数据
        PlayerDB.Ins.WritePassInfo(new PassInfo { gkindex = gkIndex, tjResult = ZombieDeadManager.Ins.tjjudge.tjResult });

        List<bool> tjState = ZombieDeadManager.Ins.tjjudge.GetTJState();

        // Pass config keys are one-based, so level index 0 reads entry 1.
        pass info = Config.GetInfo<pass>((PlayerDB.Ins.currentGuankaIndex + 1) + "");

        System.Type passType = info.GetType();

        starnum = ZombieDeadManager.Ins.tjjudge.GetStarNum();
        //条件的个数最好和星星的个数一样多
        for (int i = 0; i < starList.Count; i++)
        {
            // Fields are read by reflection, so the pass entry needs star1Desc, star1Value and so
            // on for every star in starList. tjList and the condition state list must have at
            // least as many entries.
            string descFieldName = "star" + (i + 1) + "Desc";
            string valueFieldName = "star" + (i + 1) + "Value";
            string starValue = passType.GetField(valueFieldName).GetValue(info).ToString();
            string tjStr = passType.GetField(descFieldName).GetValue(info).ToString();

            starList[i].transform.FindChild("succeed").gameObject.SetActive(false);
            starList[i].transform.FindChild("fail").gameObject.SetActive(false);

            // The colour tag marks a met condition green and a missed one red. Each @ in the
            // description is replaced by the star's value, so a description "@ kills" with value
            // 30 reads "30 kills".
            tjList[i].GetComponentInChildren<UILabel>().text = (tjState[i] ? "[39FA02]" : "[D13D09]") + tjStr.Replace("@", starValue);
            tjList[i].transform.FindChild("panDuan/gou").gameObject.SetActive(tjState[i]);
            tjList[i].transform.FindChild("panDuan/cha").gameObject.SetActive(!tjState[i]);
        }

        score.text = ZombieDeadManager.Ins.CurrentScore + "";
        gold.text = ZombieDeadManager.Ins.CurrentGold + "";
        PlayerDB.Ins.Gold += ZombieDeadManager.Ins.CurrentGold;

        PlayerDB.Ins.AddItems(ZombieDeadManager.Ins.itemStore);

        for (int i = 0; i < diaojuList.Count; i++)
        {
            // Only the drop layout whose index equals the item count minus one is shown. Two
            // dropped items use diaojuList[1] and fill its first two children; with no drops,
            // every layout is hidden.
            diaojuList[i].SetActive(i == (ZombieDeadManager.Ins.itemStore.Count - 1));
            if (diaojuList[i].activeSelf)
            {
                for (int k = 0; k < ZombieDeadManager.Ins.itemStore.Count; k++)
                {

                    UI2DSprite icon = diaojuList[i].transform.GetChild(k).FindChild("2D Sprite").GetComponent<UI2DSprite>();
                    UILabel num = diaojuList[i].transform.GetChild(k).FindChild("shuLiang").GetComponentInChildren<UILabel>();
                    item itemInfo = Config.GetInfo<item>(ZombieDeadManager.Ins.itemStore[k].id + "");

                    icon.sprite2D = FPSUtil.GetSprite<Sprite>(itemInfo.icon3, ResType.dropIcon);
                    num.text = ZombieDeadManager.Ins.itemStore[k].num + "";
                }
            }
        }

        tween = new List<UITweener>();
        tween.AddRange(transform.GetComponentsInChildren<UITweener>());

        if (tween.Count != 0)
        {
            foreach (UITweener item in tween)
            {
                item.ResetToBeginning();
                Debug.LogError("重置动画");
            }
        }
        //记录大厅上新手指引完成完成结算界面阶段
        if (PlayerPrefs.GetInt("step") == 1)
        { 
            PlayerPrefs.SetInt("step",2);
        }
    }
    /// <summary>
    /// 星星动画
    /// </summary>
    public void StarShow()
    {
        StartCoroutine("ShowStar");
    }

    public void CloseClick()
    {
        PlayerDB.LoadScene("VRUI", "breakthrough");
    }

    public override void Hide()
    {
        // Restores normal time speed when leaving the screen.
        Time.timeScale = 1;
    }
    /// <summary>
    /// 请求星星显示
    /// </summary>
    /// <returns></returns>
    IEnumerator ShowStar()
    {
        int starnum = ZombieDeadManager.Ins.tjjudge.GetStarNum();
        for (int i = 0; i < starList.Count; i++)
        {
            starList[i].transform.FindChild("succeed").gameObject.SetActive(starnum >= (i + 1));
            starList[i].transform.FindChild("fail").gameObject.SetActive(starnum < (i + 1));
            if (starnum >= (i + 1))
            {
                PlayStarSound();
            }
            // Stars are revealed 0.6 seconds apart, so three stars take 1.8 seconds before the
            // finish button appears.
            yield return new WaitForSeconds(0.6f);
        }
        finish.SetActive(true);
    }

    public void ShakeView()
    {
        transform.DOShakePosition(0.2f, new Vector3(7f, 7f, 7f), 120, 90, false).OnComplete(() =>
        {
            // Snaps back to the origin after the shake so no offset remains.
            transform.localPosition = Vector3.zero;
        });
    }

    public void PlayStarSound()
    {
        ViewManager.Ins.fVoice.clip = Resources.Load<AudioClip>("music/UIswitch/xingxing");
        Voice.PlayOneShot(ViewManager.Ins.fVoice, ViewManager.Ins.fVoice.clip, 0.7f,voiceType.forward);
    }

    void Update()
    {
        if (CPInput.GetButtonDown(MJKeyCode.OK))
        {
            // The OK input closes the screen even before the finish button is shown.
            CloseClick();
        }
    }
}
