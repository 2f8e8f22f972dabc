// Stand-in for the Unity engine: the legacy Animation component, its clips (from prefab data) and their states.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum AnimationBlendMode { Blend = 0, Additive = 1 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    // A clip as prefab data gives it: {"name": "Walk", "length": 1.0, "wrapMode": "Loop"}.
    [Serializable]
    public class AnimationClipInfo
    {
        public string name;
        public float length = 1f;
        public WrapMode wrapMode;
    }

    public sealed class AnimationState
    {
        internal readonly string name;
        internal readonly WrapMode wrapMode;
        readonly float clipLength;
        internal float time, targetWeight, fadeRate;
        internal bool playing;

        public float speed = 1f;
        public int layer;
        public float weight;
        public AnimationBlendMode blendMode;
        public float length { get { return clipLength; } }

        internal AnimationState(AnimationClipInfo clip)
        {
            name = clip.name;
            wrapMode = clip.wrapMode;
            clipLength = clip.length;
        }

        internal void Stop() { playing = false; time = 0f; weight = 0f; fadeRate = 0f; }
    }

    // Plays states by name: Play switches at once, CrossFade fades weights over the given time; a state
    // that does not loop stops at its end.
    public class Animation : Behaviour
    {
        public List<AnimationClipInfo> clips = new List<AnimationClipInfo>();
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        readonly List<AnimationState> order = new List<AnimationState>();

        List<AnimationState> States()
        {
            if (clips != null && order.Count < clips.Count)
                foreach (var clip in clips)
                    if (clip != null && clip.name != null && !states.ContainsKey(clip.name))
                    {
                        var s = new AnimationState(clip);
                        states[clip.name] = s;
                        order.Add(s);
                    }
            return order;
        }

        public AnimationState this[string name]
        {
            get
            {
                States();
                AnimationState s;
                return name != null && states.TryGetValue(name, out s) ? s : null;
            }
        }

        AnimationState Find(string name)
        {
            var s = this[name];
            if (s == null)
                Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!\n"
                    + "Please attach an animation clip with the name '" + name + "' or call this function only for existing animations.");
            return s;
        }

        IEnumerable<AnimationState> Others(AnimationState s, PlayMode mode)
        {
            foreach (var o in States())
                if (o != s && o.playing && (mode == PlayMode.StopAll || o.layer == s.layer)) yield return o;
        }

        public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
        {
            var s = Find(animation);
            if (s == null) return false;
            foreach (var o in Others(s, mode)) o.Stop();
            s.playing = true;
            s.weight = s.targetWeight = 1f;
            s.fadeRate = 0f;
            return true;
        }

        public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer)
        {
            if (fadeLength <= 0f) { Play(animation, mode); return; }
            var s = Find(animation);
            if (s == null) return;
            foreach (var o in Others(s, mode)) { o.targetWeight = 0f; o.fadeRate = 1f / fadeLength; }
            s.playing = true;
            s.targetWeight = 1f;
            s.fadeRate = 1f / fadeLength;
        }

        public void Rewind(string name)
        {
            var s = this[name];
            if (s != null) s.time = 0f;
        }

        public bool IsPlaying(string name)
        {
            var s = this[name];
            return s != null && s.playing;
        }

        /// <summary>
        /// Only times and weights move here, and no curve is ever sampled onto the object, whereas
        /// Unity's Animation poses the object from its playing clips each frame.
        /// </summary>
        protected internal override void EngineUpdate()
        {
            float dt = Time.deltaTime;
            foreach (var s in States().ToArray())
            {
                if (!s.playing) continue;
                s.time += dt * s.speed;
                if (s.fadeRate > 0f)
                {
                    s.weight = Mathf.MoveTowards(s.weight, s.targetWeight, s.fadeRate * dt);
                    if (s.weight == s.targetWeight)
                    {
                        s.fadeRate = 0f;
                        if (s.targetWeight == 0f) { s.Stop(); continue; }
                    }
                }
                if (s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong) continue;
                if (s.wrapMode == WrapMode.ClampForever) s.time = Mathf.Clamp(s.time, 0f, s.length);
                else if ((s.speed > 0f && s.time >= s.length) || (s.speed < 0f && s.time <= 0f)) s.Stop();
            }
        }
    }
}
