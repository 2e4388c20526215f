// Stand-in for DOTween (DG.Tweening): the shortcut tweens on engine components and DOKill.
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Float(target, () => target.localPosition.y, y =>
            {
                var p = target.localPosition;
                target.localPosition = new Vector3(p.x, y, p.z);
            }, endValue, duration);
        }

        /// <summary>Moves the world position.</summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Vector(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return DOTween.Float(target, () => target.anchoredPosition.y,
                y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return DOTween.Float(target, () => target.fillAmount, v => target.fillAmount = v, endValue, duration);
        }

        /// <summary>Fades the volume.</summary>
        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return DOTween.Float(target, () => target.volume, v => target.volume = v, endValue, duration);
        }

        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            return Punch(target, () => target.localPosition, v => target.localPosition = v, punch, duration, vibrato, elasticity);
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato)
        {
            return Punch(target, () => target.localScale, v => target.localScale = v, punch, duration, vibrato, 1);
        }

        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato)
        {
            return Punch(target, () => target.localEulerAngles, v => target.localEulerAngles = v, punch, duration, vibrato, 1);
        }

        /// <summary>Kills every running tween on the component; with complete, first brings each to its end.</summary>
        public static void DOKill(this Component target, bool complete = false)
        {
            DOTween.Kill(target, complete);
        }

        /// <summary>
        /// Swings vibrato times towards punch and back past the start (scaled by elasticity), shrinking
        /// to nothing, so it ends where it began.
        /// </summary>
        private static Tweener Punch(Object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter,
            Vector3 punch, float duration, int vibrato, float elasticity)
        {
            return new Tweener(target, duration, () =>
            {
                var start = getter();
                return t =>
                {
                    var wave = Mathf.Sin(2 * Mathf.PI * vibrato * t);
                    if (wave < 0)
                    {
                        wave *= elasticity;
                    }
                    setter(start + punch * (wave * (1 - t)));
                };
            });
        }
    }
}
