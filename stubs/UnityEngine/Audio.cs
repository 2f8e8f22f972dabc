// Stand-in for the Unity engine: AudioSource, which keeps its playing state over the clip's length (nothing is heard).
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] float m_SpatialBlend;
        [SerializeField] float m_ReverbZoneMix = 1f;

        bool playing;
        float position;                                   // seconds into the clip
        readonly List<float> oneShots = new List<float>(); // seconds left of each one-shot
        int playFrame = -1, playWake = -1, seenWakes;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public float spatialBlend { get { return m_SpatialBlend; } set { m_SpatialBlend = Mathf.Clamp01(value); } }
        public float reverbZoneMix { get { return m_ReverbZoneMix; } set { m_ReverbZoneMix = Mathf.Clamp(value, 0f, 1.1f); } }

        public bool isPlaying { get { return isActiveAndEnabled && (playing || oneShots.Count > 0); } }
        public float time
        {
            get { return position; }
            set { position = m_Clip == null ? 0f : Mathf.Clamp(value, 0f, m_Clip.length); }
        }

        bool CanPlay()
        {
            if (isActiveAndEnabled) return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }

        public void Play()
        {
            if (!CanPlay() || m_Clip == null) return;
            playing = true;
            position = 0f;
            playFrame = Time.frameCount;
            playWake = wakes;
        }
        public void Stop() { playing = false; position = 0f; oneShots.Clear(); }
        public void Pause() { playing = false; }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        /// <summary>
        /// volumeScale goes unused in this stub, whereas in Unity it scales the one-shot's volume.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !CanPlay()) return;
            oneShots.Add(clip.length / Mathf.Max(Mathf.Abs(m_Pitch), 0.01f));
            playFrame = Time.frameCount;
            playWake = wakes;
        }

        // A temporary object at the point plays the clip and is destroyed when it ends.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip == null) return;
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var src = go.AddComponent<AudioSource>();
            src.clip = clip;
            src.spatialBlend = 1f;
            src.volume = volume;
            src.Play();
            Destroy(go, clip.length * Mathf.Max(Time.timeScale, 0.01f));
        }

        protected internal override void EngineUpdate()
        {
            if (seenWakes != wakes)
            {
                // First update since waking: sound from before a sleep has stopped; playOnAwake starts the clip.
                seenWakes = wakes;
                if (playWake != wakes) { playing = false; position = 0f; oneShots.Clear(); }
                if (m_PlayOnAwake && !playing && m_Clip != null) Play();
            }
            if (playFrame == Time.frameCount) return;
            float step = Time.unscaledDeltaTime * Mathf.Abs(m_Pitch);
            for (int i = oneShots.Count - 1; i >= 0; i--)
            {
                oneShots[i] -= Time.unscaledDeltaTime;
                if (oneShots[i] <= 0f) oneShots.RemoveAt(i);
            }
            if (!playing) return;
            position += step;
            float length = m_Clip == null ? 0f : m_Clip.length;
            if (position < length) return;
            if (m_Loop && length > 0f) position %= length;
            else { playing = false; position = 0f; }
        }
    }
}
