/*
 * Init calls zhanDouViewXinShouYinDao.Ins.Fail and, after three seconds, invokes CloseClick, which
 * loads VRUI with breakthrough; Stronger loads gunShop instead.
 */
using UnityEngine;

public class fail : BaseView
{
    const float sumTime = 3f;

    public override void Init()
    {
        zhanDouViewXinShouYinDao.Ins.Fail();
        Invoke("CloseClick", sumTime);
    }

    public void Stronger()
    {
        PlayerDB.LoadScene("VRUI", "gunShop");
    }

    public void CloseClick()
    {
        PlayerDB.LoadScene("VRUI", "breakthrough");
    }
}
