// Stand-in for the DOTween plug-in: tweens (Tween, Tweener), their settings, loops and callbacks,
// advanced each frame by a hidden runner object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType { Restart, Yoyo, Incremental }

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal TweenCallback onComplete;
        internal float elapsed;
        internal int completedLoops;
        internal bool playing = true;
        internal bool killed;

        protected Tween(object target, float duration)
        {
            this.target = target;
            this.duration = Mathf.Max(0f, duration);
            TweenRunner.Add(this);
        }


        // Sends the tween to a time within its loops and plays or pauses it there.
        public void Goto(float to, bool andPlay = false)
        {
            if (killed) return;
            to = Mathf.Max(0f, to);
            if (loops > 0 && to >= duration * loops) { completedLoops = loops - 1; elapsed = duration; Complete(); return; }
            completedLoops = duration > 0f ? Mathf.FloorToInt(to / duration) : 0;
            elapsed = to - completedLoops * duration;
            Apply(LoopPosition(elapsed));
            playing = andPlay;
        }

        internal void Step(float dt)
        {
            if (killed || !playing) return;
            if (TargetGone()) { killed = true; return; }
            elapsed += dt;
            while (elapsed >= duration)
            {
                if (loops > 0 && completedLoops + 1 >= loops) { Complete(); return; }
                completedLoops++;
                elapsed = duration > 0f ? elapsed - duration : 0f;
                if (loopType == LoopType.Incremental) Increment();
                if (duration <= 0f) break;
            }
            Apply(LoopPosition(elapsed));
        }

        void Complete()
        {
            completedLoops++;
            Apply(FinalPosition());
            killed = true;
            if (onComplete != null) onComplete();
        }

        bool TargetGone() { return target is UnityEngine.Object o && !o; }

        bool Backwards(int loopIndex) { return loopType == LoopType.Yoyo && loopIndex % 2 == 1; }
        float LoopPosition(float e) { return Backwards(completedLoops) ? duration - e : e; }
        float FinalPosition() { return Backwards(Math.Max(0, completedLoops - 1)) ? 0f : duration; }

        // The tween's effect at a time within one loop (0 to duration).
        internal abstract void Apply(float time);
        internal virtual void Increment() { }
    }

    public abstract class Tweener : Tween
    {
        protected Tweener(object target, float duration) : base(target, duration) { }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween { return SetLoops(t, loops, LoopType.Restart); }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops < 0 ? -1 : Math.Max(1, loops);
            t.loopType = loopType;
            return t;
        }
    }

    // Lerps a Vector3 property from its value at creation to an end value, easing out.
    sealed class Vector3Tweener : Tweener
    {
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        Vector3 start, end;
        readonly bool snapping;

        internal Vector3Tweener(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration, bool snapping)
            : base(target, duration)
        {
            this.getter = getter;
            this.setter = setter;
            // The start value is read once, when the tween is made. DOTween reads it only when the
            // tween starts, on its first update. So if the property changes in between, DOTween
            // tweens from the new value, but this stub still tweens from the old one.
            start = getter();
            this.end = end;
            this.snapping = snapping;
        }

        internal override void Apply(float time)
        {
            float t = duration > 0f ? Mathf.Clamp01(time / duration) : 1f;
            t = t * (2f - t);
            var v = start + (end - start) * t;
            if (snapping) v = new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));
            setter(v);
        }

        internal override void Increment()
        {
            var d = end - start;
            start = end;
            end += d;
        }
    }

    // Shakes a Vector3 property around its value at creation: waypoints that swing back and forth,
    // turned by up to `randomness` degrees each time, shrinking to nothing when fading out.
    sealed class ShakeTweener : Tweener
    {
        readonly Action<Vector3> setter;
        readonly Vector3 start;
        readonly Vector3[] points;
        readonly bool snapping;

        internal ShakeTweener(object target, Vector3 start, Action<Vector3> setter, float duration, Vector3 strength, int vibrato, float randomness, bool snapping, bool fadeOut)
            : base(target, duration)
        {
            this.start = start;
            this.setter = setter;
            this.snapping = snapping;
            int n = Math.Max(2, Mathf.RoundToInt(vibrato * Mathf.Max(duration, 0.01f)));
            points = new Vector3[n + 1];
            var dir = UnityEngine.Random.onUnitSphere;
            for (int i = 1; i < n; i++)
            {
                float decay = fadeOut ? 1f - (float)(i - 1) / n : 1f;
                points[i] = Vector3.Scale(dir, strength) * decay;
                dir = Quaternion.AngleAxis(UnityEngine.Random.Range(-randomness, randomness), UnityEngine.Random.onUnitSphere) * -dir;
            }
        }

        internal override void Apply(float time)
        {
            int n = points.Length - 1;
            float s = duration > 0f ? Mathf.Clamp01(time / duration) * n : n;
            int i = Math.Min(n - 1, Mathf.FloorToInt(s));
            var offset = points[i] + (points[i + 1] - points[i]) * (s - i);
            var v = start + offset;
            if (snapping) v = new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));
            setter(v);
        }
    }

    // The hidden object whose Update advances every live tween in scaled time.
    sealed class TweenRunner : MonoBehaviour
    {
        static TweenRunner instance;
        static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            if (instance == null)
            {
                tweens.Clear();
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenRunner>();
            }
            tweens.Add(t);
        }

        internal static List<Tween> ForTarget(object target) { return tweens.FindAll(t => !t.killed && Equals(t.target, target)); }

        void Update()
        {
            float dt = Time.deltaTime;
            foreach (var t in tweens.ToArray()) t.Step(dt);
            tweens.RemoveAll(t => t.killed);
        }
    }
}
