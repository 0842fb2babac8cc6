// Stand-in for DOTween (DG.Tweening): tweens that move a value from where it is to the end value
// over the duration, linearly, with loops, ticked by UnityEngine.FrameDriver each frame. A tween
// whose target is destroyed stops.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear }
    public enum LoopType { Yoyo }
    public delegate void TweenCallback();

    public class Tweener
    {
        internal static List<Tweener> running = new List<Tweener>();
        internal Object target;
        System.Action<float> apply;
        float duration, elapsed;
        int loops = 1;
        TweenCallback onComplete;

        internal Tweener(Object target, float duration, System.Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.apply = apply;
            running.Add(this);
        }

        /// <summary>
        /// The ease is ignored here and every tween runs linearly, while DOTween eases by default
        /// (OutQuad) and SetEase changes that.
        /// </summary>
        public Tweener SetEase(Ease ease) { return this; }
        /// <summary>
        /// DOTween takes -1 as endless loops; here -1 makes duration times loops negative, so the
        /// tween completes on its first tick.
        /// </summary>
        public Tweener SetLoops(int loops, LoopType loopType) { this.loops = loops; return this; }
        public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }

        internal static void UpdateAll(float deltaTime)
        {
            foreach (Tweener t in running.ToArray())
            {
                if (!running.Contains(t)) continue;
                if (!t.target) { running.Remove(t); continue; }
                t.elapsed += deltaTime;
                bool complete = t.elapsed >= t.duration * t.loops;
                int loop = complete ? t.loops - 1 : (int)(t.elapsed / t.duration);
                float part = complete ? 1f : t.elapsed / t.duration - loop;
                t.apply(loop % 2 == 1 ? 1f - part : part);
                if (complete)
                {
                    running.Remove(t);
                    if (t.onComplete != null) t.onComplete();
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        static float Lerp(float from, float to, float part) { return from + (to - from) * part; }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            float from = t.localPosition.y;
            return new Tweener(t, duration, p => t.localPosition = new Vector3(t.localPosition.x, Lerp(from, endValue, p), t.localPosition.z));
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            Vector3 from = t.position;
            return new Tweener(t, duration, p => t.position = new Vector3(Lerp(from.x, endValue.x, p), Lerp(from.y, endValue.y, p), Lerp(from.z, endValue.z, p)));
        }

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration)
        {
            Vector3 from = t.localEulerAngles;
            // Euler angles are interpolated directly, so an end of -1890 turns the wheel five full
            // times, unlike DOTween's default RotateMode.Fast, which takes the shortest way.
            return new Tweener(t, duration, p => t.localEulerAngles = new Vector3(Lerp(from.x, endValue.x, p), Lerp(from.y, endValue.y, p), Lerp(from.z, endValue.z, p)));
        }

        public static Tweener DOScaleX(this Transform t, float endValue, float duration)
        {
            float from = t.localScale.x;
            return new Tweener(t, duration, p => t.localScale = new Vector3(Lerp(from, endValue, p), t.localScale.y, t.localScale.z));
        }

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration)
        {
            float from = g.alpha;
            return new Tweener(g, duration, p => g.alpha = Lerp(from, endValue, p));
        }

        public static Tweener DOColor(this Image image, Color endValue, float duration)
        {
            Color from = image.color;
            return new Tweener(image, duration, p => image.color = new Color(Lerp(from.r, endValue.r, p), Lerp(from.g, endValue.g, p), Lerp(from.b, endValue.b, p), Lerp(from.a, endValue.a, p)));
        }

        public static void DOKill(this Component target)
        {
            Tweener.running.RemoveAll(t => t.target == target);
        }
    }
}
