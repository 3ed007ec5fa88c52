// Stand-in for DOTween's shortcut extensions (DG.Tweening): DOxxx on Unity components; each reads the start value, interpolates, writes the property.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// The snapping argument is ignored here and in DOMoveX, DOLocalMove and DOSizeDelta, while
        /// DOTween rounds the tweened values to whole numbers when snapping is true.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => Tweener.Make(() => target.position, v => target.position = v, endValue, duration, Easing.Lerp, Easing.Add, target);

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
            => Tweener.Make(() => target.position.x, x => { var p = target.position; target.position = new Vector3(x, p.y, p.z); }, endValue, duration, Easing.Lerp, (a, b) => a + b, target);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => Tweener.Make(() => target.localPosition, v => target.localPosition = v, endValue, duration, Easing.Lerp, Easing.Add, target);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => Tweener.Make(() => target.localScale, v => target.localScale = v, endValue, duration, Easing.Lerp, Easing.Add, target);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Tweener.Make(() => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration,
                mode == RotateMode.Fast ? (Func<Vector3, Vector3, float, Vector3>)Easing.LerpAngles : Easing.Lerp, Easing.Add, target);

        // Shakes the scale around its start value, fading out, and ends back on the start value.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            // Elasticity is ignored in this stub, while DOTween uses it to set how far, from 0 to
            // 1, the scale swings back past its start value on each bounce.
            var tw = Tweener.Make(() => target.localScale, v => target.localScale = v, punch, duration,
                (from, p, t) => Easing.Add(from, Easing.Lerp(Vector3.zero, p, (float)Math.Sin(t * Math.Max(1, vibrato) * Math.PI) * (1f - t))), null, target);
            tw.ease = Ease.Linear;
            return tw;
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => Tweener.Make(() => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, Easing.Lerp, (a, b) => new Vector2(a.x + b.x, a.y + b.y), target);

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
            => Tweener.Make(() => target.color, c => target.color = c, endValue, duration, Easing.Lerp, null, target);

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
            => Tweener.Make(() => target.color.a, a => { var c = target.color; target.color = new Color(c.r, c.g, c.b, a); }, endValue, duration, Easing.Lerp, (a, b) => a + b, target);

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
            => Tweener.Make(() => target.fillAmount, f => target.fillAmount = f, Math.Clamp(endValue, 0f, 1f), duration, Easing.Lerp, (a, b) => a + b, target);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
