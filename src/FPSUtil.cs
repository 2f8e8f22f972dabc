/*
 * Static helpers that load assets from Resources, reset transforms, parse shop cost strings, read
 * star and chest bit flags, and show a timed popup tip. The methods do not call each other. The
 * only game state they read is PlayerDB.Ins.BoxState, in GetBoxState. Resource paths are relative
 * to a Resources folder.
 */
using UnityEngine;

public static class FPSUtil
{
    public static T GetSprite<T>(string name, ResType type) where T : Object
    {
        // The enum's name is used as the folder and the asset name follows it, so a ResType value
        // X with "icon" gives the path "X/icon".
        return Resources.Load<T>(type + "/" + name);
    }

    static public GameObject LoadObj(string path)
    {
        var prefab = Resources.Load<GameObject>(path);
        // If nothing exists at the path, Resources.Load returns null and Instantiate throws;
        // otherwise a new clone is returned and the prefab is left unchanged.
        return Object.Instantiate(prefab);
    }

    /// <summary>
    /// 重置Transform
    /// </summary>
    public static void ResetTran(Transform tran)
    {
        tran.localPosition = Vector3.zero;
        tran.localRotation = Quaternion.identity;
        tran.localScale = Vector3.one;
    }

    /// <summary>
    /// 解析消费数据
    /// </summary>
    /// <param name="expendStr">ExpendStr.</param>
    /// <param name="gold">Gold.</param>
    /// <param name="diamond">Diamond.</param>
    /// <param name="ishot">true 表示joke字段是热售价格, false只有清仓销售</param>
    public static void ComputeExpend(string expendStr, out int gold, out int diamond, bool ishot)
    {
        diamond = 0;
        gold = 0;
        //1_1000;2_10;3_100
        string[] costArray = expendStr.Split(new char[] { ';' });
        if (ishot)
        {
            //需要解析出热卖的价格
            for (int i = 0; i < costArray.Length; i++)
            {
                string[] goldDiamonSplit = costArray[i].Split(new char[] { '_' });
                if (goldDiamonSplit.Length == 2)
                {
                    if (goldDiamonSplit[0] == "1")
                    {
                        // int.Parse throws on a non-numeric amount, which ends the parse with
                        // whatever has already been assigned.
                        gold = int.Parse(goldDiamonSplit[1]);
                    }
                    if (goldDiamonSplit[0] == "2")
                    {
                        diamond = int.Parse(goldDiamonSplit[1]);
                    }
                }
                else
                {
                    Debug.LogError("数据有误!");
                }
            }
        }
        else //清仓销售
        {
            //只需要解析出一组数据
            string[] goldDiamonSplit = costArray[0].Split(new char[] { '_' });
            if (goldDiamonSplit.Length == 2)
            {
                if (goldDiamonSplit[0] == "1")
                {
                    gold = int.Parse(goldDiamonSplit[1]);
                    diamond = 0;
                }
                if (goldDiamonSplit[0] == "2")
                {
                    diamond = int.Parse(goldDiamonSplit[1]);
                    gold = 0;
                }
            }
            else
            {
                Debug.LogError("数据有误!");
            }
        }
    }

    /// <summary>
    /// 星星数量
    /// </summary>
    /// <returns>The star Num.</returns>
    /// <param name="stateCode">State code.</param>
    public static int GetStarNum(int stateCode)
    {
        int num = 0;
        // Only the lowest three bits count, one star each: stateCode 5 (binary 101) gives 2 stars,
        // and 8 gives 0.
        for (int i = 0; i < 3; i++)
        {
            bool hasStar = (stateCode & (1 << i)) > 0;
            if (hasStar)
            {
                num++;
            }
        }
        return num;
    }

    /// <summary>
    /// 0开始 宝箱状态 为真是 就表示可以开启
    /// </summary>
    /// <returns>The box state.</returns>
    /// <param name="index">Index.</param>
    public static bool GetBoxState(int index)
    {
        // index picks a bit counted from the lowest, so BoxState 6 (binary 110) makes boxes 1 and
        // 2 openable and box 0 not.
        return (PlayerDB.Ins.BoxState & (1 << index)) > 0;
    }

    /// <summary>
    /// 提示
    /// </summary>
    /// <param name="message">String.</param>
    /// <param name="parent">Parent.</param>
    public static void PopTip(string message, Transform parent)
    {
        var prefab = Resources.Load("View/tanChu");
        var tip = Object.Instantiate(prefab) as GameObject;
        // Assigning parent keeps the tip's world scale, so localScale is reset to one afterwards
        // to size the tip in the parent's space.
        tip.transform.parent = parent;
        tip.transform.localScale = new Vector3(1f, 1f, 1f);
        tip.GetComponentInChildren<UILabel>().text = message;
        var tweens = tip.GetComponents<UITweener>();
        foreach (var tween in tweens)
        {
            // Each tween is rewound before it plays, so it starts from its beginning values.
            tween.ResetToBeginning();
            tween.PlayForward();
        }
        if (tweens.Length > 0)
        {
            // Destruction is tied only to the first tween's finish. A prefab with no tweens leaves
            // the tip in place.
            var finish = new EventDelegate(() => { Object.Destroy(tip); Debug.LogError("摧毁"); });
            tweens[0].AddOnFinished(finish);
        }
    }
}
