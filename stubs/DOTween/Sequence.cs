// Stand-in (working replacement) for DOTween: Sequence, holding only members the game's scripts call.
// Children sit on a timeline (start time each); moving the sequence moves every child reached so far,
// in start order going forward and in reverse order going back, so chained tweens of one value agree.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        sealed class Entry
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
        }

        readonly List<Entry> entries = new List<Entry>();   // kept in start-time order
        float lastStart;                                     // where Join puts the next child
        int curLoop;
        float curTau = -1;                                   // timeline time shown in this loop; -1: nothing yet

        internal Sequence() { TweenManager.Add(this); }

        public Sequence Append(Tween t) { return Add(duration, t); }
        public Sequence Join(Tween t) { return Add(lastStart, t); }
        public Sequence Insert(float atPosition, Tween t) { return Add(atPosition, t); }

        public Sequence AppendInterval(float interval)
        {
            lastStart = duration;
            duration += Math.Max(0f, interval);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            lastStart = duration;
            if (callback != null) Place(new Entry { at = duration, callback = callback });
            return this;
        }

        /// <summary>
        /// DOTween ignores additions once a Sequence has started; this stub has no such check and
        /// accepts children at any time, extending duration to fit.
        /// </summary>
        Sequence Add(float at, Tween t)
        {
            if (t == null || t.killed || t.parent != null || t == this) return this;
            TweenManager.Remove(t);
            t.parent = this;
            t.playing = true;
            if (t.loops < 0) t.loops = 1;   // a nested tween can't loop forever
            at = Math.Max(0f, at);
            lastStart = at;
            Place(new Entry { at = at, tween = t });
            duration = Math.Max(duration, at + t.delay + t.Total);
            return this;
        }

        void Place(Entry e)
        {
            int i = entries.Count;
            while (i > 0 && entries[i - 1].at > e.at) i--;
            entries.Insert(i, e);
        }

        float Tau(int loop, float within)
        {
            return loopType == LoopType.Yoyo && (loop & 1) == 1 ? duration - within : within;
        }

        internal override bool Render(float p)
        {
            Split(p, out int loop, out float within);
            if (loop < curLoop) { RewindChildren(); curLoop = 0; curTau = -1; }
            while (curLoop < loop)
            {
                ShowTimeline(Tau(curLoop, duration));
                if (killed) return false;
                curLoop++;
                if (loopType != LoopType.Yoyo) { RewindChildren(); curTau = -1; }
            }
            ShowTimeline(Tau(loop, within));
            return !killed;
        }

        /// <summary>Moves every child to where the timeline time tau puts it; callbacks fire when passed going forward.</summary>
        void ShowTimeline(float tau)
        {
            if (tau >= curTau)
            {
                float from = curTau;
                foreach (Entry e in entries.ToArray())
                {
                    if (killed) return;
                    if (e.callback != null)
                    {
                        if (from < e.at && e.at <= tau + 1e-5f) Fire(e.callback);
                        continue;
                    }
                    Tween c = e.tween;
                    if (c.killed) continue;
                    float cp = tau - e.at - c.delay;
                    if (cp < -1e-5f) continue;                    // not reached yet
                    cp = Math.Max(0f, Math.Min(cp, c.Total));
                    if (c.started && cp == c.position && (c.complete || cp < c.Total)) continue;
                    c.Goto(cp, true);
                }
            }
            else
            {
                for (int i = entries.Count - 1; i >= 0 && !killed; i--)
                {
                    Tween c = entries[i].tween;
                    if (c == null || c.killed || !c.started) continue;
                    float cp = Math.Max(0f, Math.Min(tau - entries[i].at - c.delay, c.Total));
                    if (cp != c.position) c.Goto(cp, true);
                }
            }
            curTau = tau;
        }

        void RewindChildren()
        {
            for (int i = entries.Count - 1; i >= 0; i--)
            {
                Tween c = entries[i].tween;
                if (c == null || c.killed || !c.started) continue;
                c.RewindInternal();
            }
        }

        internal override void RewindInternal()
        {
            RewindChildren();
            curLoop = 0;
            curTau = -1;
            position = 0;
            complete = false;
        }

        internal override void KillQuiet()
        {
            if (killed) return;
            base.KillQuiet();
            foreach (Entry e in entries) e.tween?.KillQuiet();
        }
    }
}
