// Stand-in (working replacement) for DOTween: the DOTween class and the tween manager, holding only members the game's scripts call.
// The manager hooks Engine.OnUpdate (once a frame) and advances every playing top-level tween by Time.deltaTime.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Only Sequence() and the Vector3 overload of To are here; the library's To also has overloads
    /// for float, int, Color and other value types, which this stub lacks.
    /// </summary>
    public static class DOTween
    {
        public static Sequence Sequence() { return new Sequence(); }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return ClosureTweener.Of(null, () => getter(), v => setter(v), endValue, duration, Lerps.Vec3);
        }
    }

    static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static bool hooked;

        internal static void Add(Tween t)
        {
            if (!hooked) { hooked = true; Engine.OnUpdate += Update; }
            tweens.Add(t);
        }

        internal static void Remove(Tween t) { tweens.Remove(t); }

        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed || t.parent != null) continue;
                if (t.TargetDead()) { t.KillQuiet(); continue; }
                if (t.playing) t.Tick(dt);
            }
        }

        /// <summary>Kills the top-level tweens made on a target; returns how many.</summary>
        internal static int KillTarget(object target, bool complete)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
                if (!t.killed && t.parent == null && ReferenceEquals(t.target, target)) { t.Kill(complete); n++; }
            return n;
        }
    }

    /// <summary>Unclamped interpolation (Back eases overshoot past the ends).</summary>
    static class Lerps
    {
        internal static float Float(float a, float b, float t) { return a + (b - a) * t; }
        internal static Vector2 Vec2(Vector2 a, Vector2 b, float t) { return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t); }
        internal static Vector3 Vec3(Vector3 a, Vector3 b, float t) { return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t); }
        internal static Color Col(Color a, Color b, float t) { return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t); }

        /// <summary>Spherical interpolation along the shorter arc; t beyond 0..1 keeps turning.</summary>
        internal static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            double dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            if (dot < 0) { b = Quat(-b.x, -b.y, -b.z, -b.w); dot = -dot; }
            double wa, wb;
            if (dot > 0.9995)
            {
                wa = 1 - t; wb = t;
            }
            else
            {
                double th = Math.Acos(Math.Min(1.0, dot)), s = Math.Sin(th);
                wa = Math.Sin((1 - t) * th) / s; wb = Math.Sin(t * th) / s;
            }
            double x = wa * a.x + wb * b.x, y = wa * a.y + wb * b.y, z = wa * a.z + wb * b.z, w = wa * a.w + wb * b.w;
            double len = Math.Sqrt(x * x + y * y + z * z + w * w);
            if (len < 1e-9) return b;
            return Quat((float)(x / len), (float)(y / len), (float)(z / len), (float)(w / len));
        }

        static Quaternion Quat(float x, float y, float z, float w)
        {
            Quaternion q = default(Quaternion);
            q.x = x; q.y = y; q.z = z; q.w = w;
            return q;
        }

        internal static float Snap(float v, bool snapping) { return snapping ? (float)Math.Round(v) : v; }
        internal static Vector2 Snap(Vector2 v, bool snapping) { return snapping ? new Vector2(Snap(v.x, true), Snap(v.y, true)) : v; }
        internal static Vector3 Snap(Vector3 v, bool snapping) { return snapping ? new Vector3(Snap(v.x, true), Snap(v.y, true), Snap(v.z, true)) : v; }
    }

    /// <summary>Settings chained onto a tween as it is made.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null) t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (t != null) t.delay = Math.Max(0f, delay); return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { if (t != null) t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null) { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; }
            return t;
        }
        /// <summary>Plays from the value given to the tween to the current one (shortcuts made on a single value).</summary>
        public static T From<T>(this T t) where T : Tweener { if (t != null) t.MakeFrom(); return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { if (t != null) t.autoKill = autoKillOnCompletion; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStart = action; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onPlay = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }
    }

    /// <summary>Controls on a made tween.</summary>
    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t == null || t.killed || t.parent != null || t.playing) return t;
            t.playing = true;
            if (t.started && !t.complete) Tween.Fire(t.onPlay);
            return t;
        }
        public static T PlayForward<T>(this T t) where T : Tween { return t.Play(); }
        public static T Pause<T>(this T t) where T : Tween { if (t != null && !t.killed && t.parent == null) t.playing = false; return t; }
        /// <summary>
        /// Takes no arguments and always replays the delay, which matches the library's Restart
        /// with its default includeDelay of true; the library's optional includeDelay and
        /// changeDelayTo parameters are absent here.
        /// </summary>
        public static void Restart(this Tween t) { if (t != null && t.parent == null) t.Restart(); }
        public static void Kill(this Tween t, bool complete = false) { if (t != null && t.parent == null) t.Kill(complete); }
    }
}
