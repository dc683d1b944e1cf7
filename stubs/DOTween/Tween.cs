// Stand-in (working replacement) for DOTween: Tween and Tweener, holding only members the game's scripts call.
// A tween's time is its position past the delay, over all its loops; each frame DOTween's manager
// (DOTween.cs) advances playing top-level tweens by Time.deltaTime, and a Sequence moves its children.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal float duration;              // one loop, in seconds, without the delay
        internal float delay;
        internal int loops = 1;               // -1: forever
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true;
        internal TweenCallback onStart, onPlay, onComplete;
        internal Sequence parent;             // set when nested in a sequence

        internal bool killed, playing = true, started, complete;
        internal float delayElapsed;
        internal float position;              // time past the delay, over all loops

        const float Epsilon = 1e-5f;

        /// <summary>Loops to play: -1 for forever (only when the tween has a length).</summary>
        internal int LoopCount { get { return loops < 0 ? (duration > 0 ? -1 : 1) : Math.Max(1, loops); } }
        internal float Total { get { int n = LoopCount; return n < 0 ? float.PositiveInfinity : duration * n; } }

        /// <summary>Splits a position into the loop it falls in and the time within that loop.</summary>
        internal void Split(float p, out int loop, out float within)
        {
            int n = LoopCount;
            if (duration <= 0) { loop = 0; within = 0; return; }
            if (n > 0 && p >= duration * n - Epsilon) { loop = n - 1; within = duration; return; }
            loop = (int)Math.Floor(p / duration);
            within = Math.Max(0f, p - loop * duration);
        }

        /// <summary>Captures start values the first time the tween is reached; false if it can't run.</summary>
        internal virtual bool Startup() { return true; }
        /// <summary>Shows the tween at a position; false if it was killed doing so.</summary>
        internal abstract bool Render(float p);

        /// <summary>Moves the tween to a position, firing OnStart the first time and OnComplete on reaching the end.</summary>
        internal void Goto(float p, bool events)
        {
            if (killed) return;
            if (!started)
            {
                started = true;
                if (!Startup() || killed) return;
                if (events) { Fire(onStart); if (!killed) Fire(onPlay); }
                if (killed) return;
            }
            float total = Total;
            if (p >= total - Epsilon) p = total;
            if (p < 0) p = 0;
            position = p;
            if (!Render(p) || killed) return;
            if (p >= total)
            {
                if (!complete) { complete = true; if (events) Fire(onComplete); }
            }
            else complete = false;
        }

        /// <summary>One frame for a top-level tween: the delay first, then the timeline; auto-kill at the end.</summary>
        internal void Tick(float dt)
        {
            if (delayElapsed < delay - Epsilon)
            {
                delayElapsed += dt;
                if (delayElapsed < delay - Epsilon) return;
                dt = Math.Max(0f, delayElapsed - delay);
                delayElapsed = delay;
            }
            if (complete) { playing = false; return; }
            Goto(position + dt, true);
            if (killed || !complete) return;
            if (autoKill) Kill(false);
            else playing = false;
        }

        /// <summary>Back to the start values, as before the first frame (start values kept).</summary>
        internal virtual void RewindInternal()
        {
            if (started) Goto(0, false);
            position = 0;
            complete = false;
        }

        internal void Restart()
        {
            if (killed) return;
            delayElapsed = 0;
            RewindInternal();
            playing = true;
        }

        internal void Kill(bool completeFirst)
        {
            if (killed) return;
            if (completeFirst && !complete && LoopCount > 0)
            {
                if (delayElapsed < delay) delayElapsed = delay;
                Goto(Total, true);
                if (killed) return;
            }
            KillQuiet();
        }

        /// <summary>Stops the tween for good without calling anything.</summary>
        internal virtual void KillQuiet()
        {
            if (killed) return;
            killed = true;
            playing = false;
            if (parent == null) TweenManager.Remove(this);
        }

        /// <summary>True when the tween's target is a destroyed engine object.</summary>
        internal bool TargetDead()
        {
            return target is UnityEngine.Object o && o == null;
        }

        internal static void Fire(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); }
            catch (Exception e) { Caught(e); }
        }

        /// <summary>As DOTween's safe mode: a destroyed object touched by a tween or its callback is a warning, anything else an error.</summary>
        internal static void Caught(Exception e)
        {
            if (e is MissingReferenceException) Debug.LogWarning("DOTween safe mode: a tween touched a destroyed object and was killed (" + e.Message + ")");
            else Engine.LogException(e);
        }
    }

    /// <summary>A tween of one value from its start (read when the tween starts) to its end.</summary>
    public abstract class Tweener : Tween
    {
        internal virtual void MakeFrom() { }
        internal abstract void Capture();
        /// <summary>Sets the value for eased progress e (plus completed loops for Incremental loops).</summary>
        internal abstract void Apply(float e);

        internal override bool Startup()
        {
            if (TargetDead()) { KillQuiet(); return false; }
            try { Capture(); }
            catch (Exception ex) { Caught(ex); KillQuiet(); return false; }
            return true;
        }

        internal override bool Render(float p)
        {
            if (TargetDead()) { KillQuiet(); return false; }
            Split(p, out int loop, out float within);
            float t = duration > 0 ? within / duration : 1f;
            if (loopType == LoopType.Yoyo && (loop & 1) == 1) t = 1f - t;
            float e = EaseCurve.Evaluate(ease, t);
            if (loopType == LoopType.Incremental) e += loop;
            try { Apply(e); }
            catch (Exception ex) { Caught(ex); KillQuiet(); return false; }
            return true;
        }
    }

    /// <summary>A tweener whose capture and apply steps are given as delegates (every shortcut builds one).</summary>
    sealed class ClosureTweener : Tweener
    {
        readonly Action capture;
        readonly Action<float> apply;
        Action makeFrom;        // swaps start and end and shows the start now (From)
        bool fromSet;

        internal ClosureTweener(object target, float duration, Action capture, Action<float> apply)
        {
            this.target = target;
            this.duration = Math.Max(0f, duration);
            this.capture = capture;
            this.apply = apply;
            TweenManager.Add(this);
        }

        internal override void Capture() { if (!fromSet) capture(); }
        internal override void Apply(float e) { apply(e); }

        /// <summary>From: the given value becomes the start, shown at once; the value now becomes the end.</summary>
        internal override void MakeFrom()
        {
            if (makeFrom == null || fromSet || started) return;
            if (TargetDead()) return;
            fromSet = true;
            makeFrom();
        }

        /// <summary>A tween of a value of type T from get() at start to end.</summary>
        internal static Tweener Of<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            T start = default(T), to = end;
            var tw = new ClosureTweener(target, duration, () => start = get(), e => set(lerp(start, to, e)));
            tw.makeFrom = () => { start = end; to = get(); set(start); };
            return tw;
        }
    }
}
