/*
 * Pause screen whose three switches are wired in OnEnable to sound, vibration and music toggles.
 * Each toggle flips a global flag and shows its child jinZhi mark while that setting is off.
 * ReturnMain ends the game, and ReturnFight resumes play and brings back the fight view.
 */
using UnityEngine;

/// <summary>
/// 游戏暂停界面
/// </summary>
public class PauseView : BaseView
{
	void OnEnable ()
	{
	    // Assigning onClick rather than adding to it means re-enabling the view replaces each
	    // handler instead of stacking it.
	    UIEventListener.Get(transform.FindChild("shengYin").gameObject).onClick = Sound;
        UIEventListener.Get(transform.FindChild("zhenDong").gameObject).onClick = Shake;
        UIEventListener.Get(transform.FindChild("yinYue").gameObject).onClick = Music;
	}

    //返回主菜单
    public void ReturnMain()
    {
        PlayerControl.Ins.GameOver();
    }

    //返回战斗界面
    public void ReturnFight()
    {
        PlayerControl.Ins.Recovery();
        ViewManager.Ins.Show<zhanDouView>(null, null);
    }

    //设置声音
    public void Sound(GameObject go)
    {
        Voice.back = !Voice.back;
        go.transform.FindChild("jinZhi").gameObject.SetActive(!Voice.back);
        // After the flag flips, the Spawn object's ZombieSound and the view manager are both told
        // to play background music, the latter with the new Voice.back value.
        GameObject.Find("Spawn").GetComponent<ZombieSound>().PlayBGM();
        ViewManager.Ins.PlayBGM(Voice.back);
    }

    //设置震动
    public void Shake(GameObject go)
    {
        PlayerDB.Ins.shake = !PlayerDB.Ins.shake;
        go.transform.FindChild("jinZhi").gameObject.SetActive(!PlayerDB.Ins.shake);
    }

    //设置音乐
    public void Music(GameObject go)
    {
        Voice.forward = !Voice.forward;
        go.transform.FindChild("jinZhi").gameObject.SetActive(!Voice.forward);
    }
}
