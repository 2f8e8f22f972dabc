/*
 * Runs the start screen. When opened, it loops the background music on the back channel with
 * spatial blend set to 0. Starting the game opens the main view and plays its entry clip on the
 * front channel.
 */
using UnityEngine;

public class startView : BaseView {

    public override void Init()
    {
        PlayMusic();
    }
    public void StartGame()
    {
        ViewManager.Ins.Show<mainView>();

        PlayMusicForward();
    }

    public void PlayMusicForward()
    {
        ViewManager.Ins.fVoice.clip = Resources.Load<AudioClip>("music/UIswitch/mainView");
        ViewManager.Ins.fVoice.reverbZoneMix = 0;
        Voice.Play(ViewManager.Ins.fVoice, ViewManager.Ins.fVoice.clip, voiceType.forward);
    }

    public void PlayMusic()
    {
        AudioClip clip = Resources.Load<AudioClip>("music/UIswitch/UIbgm");
        ViewManager.Ins.bVoice.loop = true;
        Voice.Play(ViewManager.Ins.bVoice, clip ,voiceType.back);
        ViewManager.Ins.bVoice.spatialBlend = 0f;
        
    }
}
