// Stand-in (working replacement) for DOTween: the shortcut tweens on Transforms and RectTransforms, and DOKill, holding only members the game's scripts call.
// Each tween keeps the object it was made on as its target (for DOKill, and so it dies quietly with it).
using System;
using DG.Tweening.Plugins.Core.PathCore;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // ---------- Transform: position ----------
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return ClosureTweener.Of(target, () => target.position, v => target.position = Lerps.Snap(v, snapping), endValue, duration, Lerps.Vec3);
        }
        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return ClosureTweener.Of(target, () => target.position.x, x => { Vector3 p = target.position; p.x = Lerps.Snap(x, snapping); target.position = p; }, endValue, duration, Lerps.Float);
        }
        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return ClosureTweener.Of(target, () => target.position.y, y => { Vector3 p = target.position; p.y = Lerps.Snap(y, snapping); target.position = p; }, endValue, duration, Lerps.Float);
        }
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return ClosureTweener.Of(target, () => target.localPosition, v => target.localPosition = Lerps.Snap(v, snapping), endValue, duration, Lerps.Vec3);
        }
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return ClosureTweener.Of(target, () => target.localPosition.x, x => { Vector3 p = target.localPosition; p.x = Lerps.Snap(x, snapping); target.localPosition = p; }, endValue, duration, Lerps.Float);
        }
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return ClosureTweener.Of(target, () => target.localPosition.y, y => { Vector3 p = target.localPosition; p.y = Lerps.Snap(y, snapping); target.localPosition = p; }, endValue, duration, Lerps.Float);
        }

        /// <summary>Moves by an amount, adding only its own change each frame so it blends with other moves.</summary>
        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
        {
            Vector3 applied = new Vector3(0, 0, 0);
            return new ClosureTweener(target, duration, () => applied = new Vector3(0, 0, 0), e =>
            {
                Vector3 now = Lerps.Snap(byValue * e, snapping);
                target.localPosition = target.localPosition + (now - applied);
                applied = now;
            });
        }

        /// <summary>Moves through the waypoints, starting from where the transform is when the tween starts.</summary>
        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            // DOTween uses resolution to measure curved paths and pathMode for look-at
            // orientation; this stub ignores both. Path splits speed by straight-segment lengths,
            // so on a CatmullRom path the speed follows chord lengths, not the curve's own length.
            Vector3[] waypoints = (Vector3[])(path ?? new Vector3[0]).Clone();
            Path built = null;
            return new ClosureTweener(target, duration, () =>
            {
                var pts = new Vector3[waypoints.Length + 1];
                pts[0] = target.localPosition;
                Array.Copy(waypoints, 0, pts, 1, waypoints.Length);
                built = new Path(pathType, pts);
            }, e => target.localPosition = built.PointAt(e));
        }

        // ---------- Transform: scale ----------
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return ClosureTweener.Of(target, () => target.localScale, v => target.localScale = v, endValue, duration, Lerps.Vec3);
        }
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }
        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return ClosureTweener.Of(target, () => target.localScale.x, x => { Vector3 s = target.localScale; s.x = x; target.localScale = s; }, endValue, duration, Lerps.Float);
        }
        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return ClosureTweener.Of(target, () => target.localScale.y, y => { Vector3 s = target.localScale; s.y = y; target.localScale = s; }, endValue, duration, Lerps.Float);
        }

        // ---------- Transform: rotation ----------
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, false, endValue, duration, mode);
        }
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, true, endValue, duration, mode);
        }

        /// <summary>Fast: the shorter way to the end angles. FastBeyond360: the Euler angles move as given, so
        /// full turns happen. WorldAxisAdd / LocalAxisAdd: turns by the given angles about world / own axes.</summary>
        static Tweener Rotate(Transform target, bool local, Vector3 endValue, float duration, RotateMode mode)
        {
            Func<Quaternion> get = () => local ? target.localRotation : target.rotation;
            Action<Quaternion> set = q => { if (local) target.localRotation = q; else target.rotation = q; };
            Quaternion start = default(Quaternion);
            Vector3 startEuler = new Vector3(0, 0, 0);
            switch (mode)
            {
                case RotateMode.FastBeyond360:
                    return new ClosureTweener(target, duration, () => startEuler = local ? target.localEulerAngles : target.eulerAngles,
                        e => set(Quaternion.Euler(Lerps.Vec3(startEuler, endValue, e))));
                case RotateMode.WorldAxisAdd:
                    return new ClosureTweener(target, duration, () => start = get(), e => set(Quaternion.Euler(endValue * e) * start));
                case RotateMode.LocalAxisAdd:
                    return new ClosureTweener(target, duration, () => start = get(), e => set(start * Quaternion.Euler(endValue * e)));
                default:
                    Quaternion end = Quaternion.Euler(endValue);
                    return new ClosureTweener(target, duration, () => start = get(), e => set(Lerps.Slerp(start, end, e)));
            }
        }

        // ---------- any component ----------
        /// <summary>Kills the tweens made on this object (completing them first if asked); returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.KillTarget(target, complete);
        }
    }

    /// <summary>Shortcuts on RectTransforms.</summary>
    public static class RectTransformShortcuts
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return ClosureTweener.Of(target, () => target.anchoredPosition, v => target.anchoredPosition = Lerps.Snap(v, snapping), endValue, duration, Lerps.Vec2);
        }
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return ClosureTweener.Of(target, () => target.anchoredPosition.x, x => { Vector2 p = target.anchoredPosition; p.x = Lerps.Snap(x, snapping); target.anchoredPosition = p; }, endValue, duration, Lerps.Float);
        }
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return ClosureTweener.Of(target, () => target.anchoredPosition.y, y => { Vector2 p = target.anchoredPosition; p.y = Lerps.Snap(y, snapping); target.anchoredPosition = p; }, endValue, duration, Lerps.Float);
        }
        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return ClosureTweener.Of(target, () => target.sizeDelta, v => target.sizeDelta = Lerps.Snap(v, snapping), endValue, duration, Lerps.Vec2);
        }
    }
}
