/*
 * Plays looping background music once, then plays a zombie sound somewhere around the player at a
 * fixed random interval until the battle completes.
 */
using UnityEngine;
using System.Collections;

public class ZombieSound : MonoBehaviour {
    public AudioClip[] ac;
    public AudioClip[] bgm;
    AudioSource source;
    private bool playing;
    public void PlayZS()
    {
        if (playing)
        {
            // Integer Random.Range excludes its upper bound, so only ac[0] or ac[1] is ever
            // chosen.
            int i = UnityEngine.Random.Range(0, 2);

            Voice.PlayAtPoint(ac[i], GetRanVec(), voiceType.forward);
        }
        
    }
    IEnumerator Start() 
    {
        InputEvent.Ins.zhandouComplete+= StopSound;
        playing = true;
        yield return new WaitForSeconds(0.1f);
        // The interval is drawn once, so every sound in a run uses the same gap of 3 to 7 seconds.
        // After StopSound the loop keeps waiting but plays nothing.
        float waitime = UnityEngine.Random.Range(3.0f, 7.0f);
        PlayBGM();
        while (true)
        {
            yield return new WaitForSeconds(waitime);
            PlayZS();

 
        }
    }

    void StopSound()
    {
        playing = false;
    }
    public void PlayBGM() 
    {
        source = ViewManager.Ins.bVoice;
        source.loop = true;
        source.volume = 0.5f;
        Voice.Play(source,bgm[0],voiceType.back);
    }
    // 随机生成位置
    Vector3 GetRanVec()
    {
        float r = UnityEngine.Random.Range(10f, 15.0f);
        float angle = UnityEngine.Random.Range(0.0f, 360.0f);
        Vector3 playerPos = PlayerControl.Ins.transform.position;
        // Cosine and sine of the same angle keep the point exactly r from the player, at height
        // zero.
        return new Vector3(playerPos.x + r * Mathf.Cos(angle), 0, playerPos.z + r * Mathf.Sin(angle));
    }
}
