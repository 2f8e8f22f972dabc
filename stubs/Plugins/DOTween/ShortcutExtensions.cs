// Stand-in for the DOTween plug-in: the Transform shortcuts (DOShakeRotation, DOShakePosition,
// DOScale, DOMove) and DOGoto and DOKill on a target's tweens.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            return DOShakePosition(target, duration, new Vector3(strength, strength, strength), vibrato, randomness, snapping, fadeOut);
        }

        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            // The point to shake around is read here, when the tween is made; DOTween reads a
            // tween's start value only when the tween starts, on its first update.
            return new ShakeTweener(target, target.localPosition, v => target.localPosition = v, duration, strength, vibrato, randomness, snapping, fadeOut);
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            return DOShakeRotation(target, duration, new Vector3(strength, strength, strength), vibrato, randomness, fadeOut);
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            var rot = target.localRotation;
            return new ShakeTweener(target, Vector3.zero, v => target.localRotation = rot * Quaternion.Euler(v), duration, strength, vibrato, randomness, false, fadeOut);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Vector3Tweener(target, () => target.localScale, v => target.localScale = v, endValue, duration, false);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new Vector3Tweener(target, () => target.position, v => target.position = v, endValue, duration, snapping);
        }

        public static int DOGoto(this Component target, float to, bool andPlay = false)
        {
            var list = TweenRunner.ForTarget(target);
            foreach (var t in list) t.Goto(to, andPlay);
            return list.Count;
        }

        public static int DOKill(this Component target)
        {
            var list = TweenRunner.ForTarget(target);
            foreach (var t in list) t.killed = true;
            return list.Count;
        }
    }
}
