/*
 * Keeps one analytics session alive across scenes: it reports a resume on Start, a pause or a resume
 * as each pause callback says, and reports process end on quit.
 */
using UnityEngine;
using Umeng;

public class UmengManager : MonoBehaviour
{
    void Start()
    {
        DontDestroyOnLoad(transform.gameObject);

        Umeng.Analytics.onResume(Umeng.Analytics.AppKey, Umeng.Analytics.ChannelId);
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            Umeng.Analytics.onPause();
        }
        else
        {
            Umeng.Analytics.onResume(Umeng.Analytics.AppKey, Umeng.Analytics.ChannelId);
        }
    }

    void OnApplicationQuit()
    {
        Umeng.Analytics.onKillProcess();
    }
}
