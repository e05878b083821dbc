// Stand-in for DOTween's shortcut extension methods on Unity types (DG.Tweening.ShortcutExtensions and the
// RectTransform, audio and sprite shortcuts of its modules): each makes a tween of one value of its target
// through the target's public API. Shake and punch move a transform through offsets that end back at its start.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.Audio;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // ---- Transform ----

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            VectorTween(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, new VectorOptions { snapping = snapping });

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            FloatTween(target, () => target.position.y, y =>
            {
                var p = target.position;
                p.y = y;
                target.position = p;
            }, endValue, duration, snapping);

        /// <summary>Shakes the local position through random offsets, each turned about half a turn from the last
        /// (give or take randomness degrees), fading out if asked, and ends at the start position.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10,
            float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            int n = Math.Max(2, (int)Math.Round(vibrato * duration));
            var points = new Vector3[n + 1];
            float angle = Random.Range(0f, 360f);
            for (int i = 1; i < n; i++)
            {
                float amount = fadeOut ? 1f - (float)(i - 1) / (n - 1) : 1f;
                float a = angle * Mathf.Deg2Rad;
                points[i] = new Vector3(strength.x * Mathf.Cos(a), strength.y * Mathf.Sin(a), strength.z * Random.Range(-1f, 1f)) * amount;
                angle += 180f + Random.Range(-randomness, randomness);
            }
            return Offsets(target, points, duration, snapping);
        }

        /// <summary>Pushes the local position by punch and lets it swing back past the start (by elasticity),
        /// less each time, ending at the start position.</summary>
        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10,
            float elasticity = 1, bool snapping = false)
        {
            int n = Math.Max(2, (int)Math.Round(vibrato * duration));
            var points = new Vector3[n + 1];
            for (int i = 1; i < n; i++)
            {
                float amount = 1f - (float)(i - 1) / (n - 1);
                points[i] = punch * (amount * (i % 2 == 1 ? 1f : -Mathf.Clamp01(elasticity)));
            }
            return Offsets(target, points, duration, snapping);
        }

        // ---- RectTransform ----

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            VectorTween(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, new VectorOptions { snapping = snapping });

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            FloatTween(target, () => target.anchoredPosition.y, y =>
            {
                var p = target.anchoredPosition;
                p.y = y;
                target.anchoredPosition = p;
            }, endValue, duration, snapping);

        // ---- Sprites, lights, materials ----

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration) =>
            ColorTween(target, () => target.color, c => target.color = c, endValue, duration);

        public static Tweener DOIntensity(this Light target, float endValue, float duration) =>
            FloatTween(target, () => target.intensity, v => target.intensity = v, endValue, duration);

        public static Tweener DOColor(this Material target, Color endValue, string property, float duration) =>
            ColorTween(target, () => target.GetColor(property), c => target.SetColor(property, c), endValue, duration);

        // ---- Audio ----

        public static Tweener DOFade(this AudioSource target, float endValue, float duration) =>
            FloatTween(target, () => target.volume, v => target.volume = v, Mathf.Clamp01(endValue), duration);

        public static Tweener DOSetFloat(this AudioMixer target, string floatName, float endValue, float duration) =>
            FloatTween(target, () =>
            {
                target.GetFloat(floatName, out float v);
                return v;
            }, v => target.SetFloat(floatName, v), endValue, duration);

        // ---- Helpers ----

        internal static Tweener FloatTween(Object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration,
            bool snapping = false) =>
            DOTween.Make(target, getter, snapping ? v => setter(Mathf.Round(v)) : setter, endValue, duration, DOTween.LerpFloat, DOTween.DistanceFloat);

        internal static Tweener ColorTween(Object target, DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
            DOTween.Make(target, getter, setter, endValue, duration, Color.LerpUnclamped, null);

        private static Tweener VectorTween(Object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration,
            VectorOptions options) =>
            DOTween.Make(target, getter, v => setter(options.snapping ? Snap(v) : v), endValue, duration, Vector3.LerpUnclamped, Vector3.Distance);

        private static Vector3 Snap(Vector3 v) => new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));

        /// <summary>Moves the local position from its start through the offsets, evenly in time.</summary>
        private static Tweener Offsets(Transform target, Vector3[] points, float duration, bool snapping)
        {
            var start = Vector3.zero;
            return DOTween.Make(target, () =>
            {
                start = target.localPosition;
                return 0f;
            }, f =>
            {
                // Each offset here gets an equal share of the duration, while DOTween's own shake
                // and punch tweens give later offsets longer shares of it.
                float s = Mathf.Clamp01(f) * (points.Length - 1);
                int i = Math.Min((int)s, points.Length - 2);
                var v = start + Vector3.LerpUnclamped(points[i], points[i + 1], s - i);
                target.localPosition = snapping ? Snap(v) : v;
            }, 1f, duration, DOTween.LerpFloat, null).SetEase(Ease.Linear);
        }
    }
}
