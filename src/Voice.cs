/*
 * Routes audio playback through two global switches, back and forward, picked per call by a
 * voiceType; a sound plays only when its type's switch is on. The Play overloads also record any
 * source passed with the back type in the shared audios list, after pruning destroyed sources.
 * PlayAtPoint and the PlayOneShot overloads never add to that list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 声音静音
/// </summary>
public static class Voice
{
    public static bool back = true;
    public static bool forward = true;
    /// <summary>
    /// Shared by all callers; each source passed to Play with the back type is stored here at most
    /// once.
    /// </summary>
    public static List<AudioSource> audios = new List<AudioSource>();
    #region AudioSource 的托展方法
    public static void PlayAtPoint(AudioClip clip, Vector3 position, voiceType type)
    {
        if (!clip)
        {
            return;
        }
        if (type == voiceType.back && back)
            AudioSource.PlayClipAtPoint(clip, position);
        else if (type == voiceType.forward && forward)
            AudioSource.PlayClipAtPoint(clip, position);
    }

    public static void Play(this AudioSource source, AudioClip clip, voiceType type)
    {
        if (type == voiceType.back && !audios.Contains(source))
        {
            // Unity's bool conversion makes destroyed sources test false, so they are removed
            // before the new source is added.
            audios.RemoveAll(a => !a);
            audios.Add(source);
        }

        // The clip is assigned whenever source and clip both exist, even when the type is switched
        // off; only Play is skipped.
        if (source && clip)
        {
            source.clip = clip;
            if (type == voiceType.back && back)
                source.Play();
            else if (type == voiceType.forward && forward)
                source.Play();
        }
    }

    public static void Play(this AudioSource source, voiceType type)
    {
        if (type == voiceType.back && !audios.Contains(source))
        {
            audios.RemoveAll(a => !a);
            audios.Add(source);
        }

        // Unlike the overload above, this one plays whatever clip the source already holds.
        if (type == voiceType.back && back)
            source.Play();
        else if (type == voiceType.forward && forward)
            source.Play();
    }

    public static void PlayOneShot(this AudioSource source, AudioClip clip, voiceType type)
    {
        if (source && clip)
        {
            if (type == voiceType.back && back)
            {
                source.clip = clip;
                // The clip is also stored on the source, so a later Play without a clip replays
                // it.
                source.PlayOneShot(clip);
            }
            else if (type == voiceType.forward && forward)
            {
                source.clip = clip;
                source.PlayOneShot(clip);
            }
        }
    }

    /// <summary>
    /// Scales this one-shot by volumeScale and, unlike the other overload, leaves source.clip
    /// unchanged.
    /// </summary>
    public static void PlayOneShot(this AudioSource source, AudioClip clip, float volumeScale, voiceType type)
    {
        if (!clip)
        {
            return;
        }
        if (type == voiceType.back && back)
            source.PlayOneShot(clip, volumeScale);
        else if (type == voiceType.forward && forward)
            source.PlayOneShot(clip, volumeScale);
    }
    #endregion
}
