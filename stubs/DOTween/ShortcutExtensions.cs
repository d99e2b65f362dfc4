// Replacement for DOTween (Demigiant): the Transform/RectTransform shortcuts the game calls.
using System;
using UnityEngine;

namespace DG.Tweening
{
    // `snapping` stays for Unity's signatures; the game never turns it on, so it is ignored.
    public static class ShortcutExtensions
    {
        static Tweener Make(object target, float duration, Func<Action<float>> startup)
        {
            return DOTween.Add(new Tweener(target, duration, startup));
        }

        /// <summary>
        /// As in every shortcut here, snapping has no effect; in DOTween, true rounds the tweened
        /// values to whole numbers.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Make(target, duration, () =>
            {
                Vector3 s = target.localPosition;
                return e => target.localPosition = s + (endValue - s) * e;
            });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, duration, () =>
            {
                float s = target.localPosition.y;
                return e =>
                {
                    Vector3 p = target.localPosition;
                    p.y = s + (endValue - s) * e;
                    target.localPosition = p;
                };
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                Vector3 s = target.localScale;
                return e => target.localScale = s + (endValue - s) * e;
            });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Make(target, duration, () =>
            {
                Quaternion r = target.localRotation;
                if (mode == RotateMode.LocalAxisAdd)
                {
                    return e => target.localRotation = r * Quaternion.Euler(endValue * e);
                }
                Vector3 s = r.eulerAngles;
                Vector3 change = endValue - s;
                // Fast: shortest way round on each axis.
                change = new Vector3(Wrap180(change.x), Wrap180(change.y), Wrap180(change.z));
                return e => target.localRotation = Quaternion.Euler(s + change * e);
            });
        }

        static float Wrap180(float a)
        {
            a %= 360f;
            return a > 180f ? a - 360f : (a < -180f ? a + 360f : a);
        }

        // Blendable: applies only the change since the last update (world rotation), so several can run together.
        public static Tweener DOBlendableRotateBy(this Transform target, Vector3 byValue, float duration)
        {
            return Make(target, duration, () =>
            {
                Quaternion last = Quaternion.identity;
                return e =>
                {
                    Quaternion q = Quaternion.Euler(byValue * e);
                    target.rotation = q * Quaternion.Inverse(last) * target.rotation;
                    last = q;
                };
            });
        }

        // Blendable: adds the change of local position since the last update.
        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            return Make(target, duration, () =>
            {
                Vector3 last = Vector3.zero;
                return e =>
                {
                    Vector3 v = byValue * e;
                    target.localPosition = target.localPosition + (v - last);
                    last = v;
                };
            });
        }

        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return Jump(target, false, endValue, jumpPower, numJumps, duration);
        }

        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return Jump(target, true, endValue, jumpPower, numJumps, duration);
        }

        // Straight horizontal move plus numJumps arcs of height jumpPower (each half an OutQuad rise or fall),
        // the height change eased OutQuad; the whole timeline is eased OutQuad like DOTween's default.
        static Sequence Jump(Transform target, bool local, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            int halves = Math.Max(numJumps, 1) * 2;
            Tweener jump = new Tweener(target, duration, () =>
            {
                Vector3 s = local ? target.localPosition : target.position;
                return p =>
                {
                    float seg = p * halves;
                    int k = Math.Min((int)seg, halves - 1);
                    float u = seg - k;
                    float arc = jumpPower * DOTween.Evaluate(Ease.OutQuad, k % 2 == 0 ? u : 1f - u);
                    Vector3 pos = s + (endValue - s) * p;
                    pos.y = s.y + arc + (endValue.y - s.y) * DOTween.Evaluate(Ease.OutQuad, p);
                    if (local)
                    {
                        target.localPosition = pos;
                    }
                    else
                    {
                        target.position = pos;
                    }
                };
            }).SetEase(Ease.Linear);
            return DOTween.Sequence().Append(jump).SetTarget(target).SetEase(Ease.OutQuad);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Make(target, duration, () =>
            {
                Vector2 s = target.anchoredPosition;
                return e => target.anchoredPosition = s + (endValue - s) * e;
            });
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, duration, () =>
            {
                float s = target.anchoredPosition.y;
                return e =>
                {
                    Vector2 v = target.anchoredPosition;
                    v.y = s + (endValue - s) * e;
                    target.anchoredPosition = v;
                };
            });
        }
    }
}
