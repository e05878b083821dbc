// Stand-in for DOTween's UI module (the shortcut extension methods on Unity UI types): each makes a tween of
// one value of its target through the target's public API.
using UnityEngine;
using UnityEngine.UI;
using static DG.Tweening.ShortcutExtensions;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static Tweener DOColor(this Graphic target, Color endValue, float duration) =>
            ColorTween(target, () => target.color, c => target.color = c, endValue, duration);

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            FloatTween(target, () => target.color.a, a =>
            {
                var c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration);

        /// <summary>Adds its change of colour to the target's colour, so that other tweens of the colour blend with it.</summary>
        public static Tweener DOBlendableColor(this Graphic target, Color endValue, float duration)
        {
            var last = default(Color);
            return ColorTween(target, () => last = target.color, c =>
            {
                target.color += c - last;
                last = c;
            }, endValue, duration);
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false) =>
            FloatTween(target, () => target.value, v => target.value = v, endValue, duration, snapping);
    }
}
