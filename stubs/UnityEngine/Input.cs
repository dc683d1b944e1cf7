// Part of the stand-in for the Unity engine (input): Input, KeyCode, Touch and TouchPhase, holding only members the game's scripts call.
// The player drives it: Hold presses a key, SetTouch/Drag put a finger (and mouse button 0) on the screen.
// Every press is booked against the frame numbers (Time.frameCount) it lasts for, so no per-frame call is needed:
// what the player books between two Engine.Step calls starts on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        LeftShift = 304, RightShift = 303, LeftControl = 306, RightControl = 305, LeftAlt = 308, RightAlt = 307,
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public static class Input
    {
        struct Span { public int start, end; }
        struct FingerEvent { public int frame; public Vector2 position; public TouchPhase phase; }

        static readonly Dictionary<KeyCode, Span> keys = new Dictionary<KeyCode, Span>();
        static readonly SortedDictionary<int, List<FingerEvent>> fingers = new SortedDictionary<int, List<FingerEvent>>();

        static int Frame { get { return Time.frameCount; } }
        static int NextFrame { get { return Time.frameCount + 1; } }

        // ---------- the player's side ----------

        /// <summary>Holds the key down for the next <paramref name="frames"/> frames (GetKeyDown on the first,
        /// GetKeyUp on the frame after the last). A key held now is kept held, without a new GetKeyDown.</summary>
        public static void Hold(KeyCode key, int frames)
        {
            if (frames <= 0) return;
            int end = NextFrame + frames - 1;
            if (keys.TryGetValue(key, out Span s) && s.start <= Frame && s.end >= Frame)
                keys[key] = new Span { start = s.start, end = Math.Max(s.end, end) };
            else
                keys[key] = new Span { start = NextFrame, end = end };
        }

        /// <summary>Puts finger <paramref name="fingerId"/> at <paramref name="position"/> (screen pixels, origin bottom
        /// left) with <paramref name="phase"/> on the next frame. After Began (or Moved) the finger stays down as
        /// Stationary until Ended or Canceled. Finger 0 is also mouse button 0 and Input.mousePosition.</summary>
        public static void SetTouch(Vector2 position, TouchPhase phase, int fingerId = 0)
        {
            Book(fingerId, NextFrame, position, phase);
        }

        /// <summary>Presses finger 0 at <paramref name="from"/> on the next frame, moves it in equal steps over
        /// <paramref name="frames"/> frames to <paramref name="to"/>, and lifts it there on the frame after.</summary>
        public static void Drag(Vector2 from, Vector2 to, int frames)
        {
            int f = NextFrame;
            frames = Math.Max(1, frames);
            Book(0, f, from, TouchPhase.Began);
            for (int i = 1; i <= frames; i++)
                Book(0, f + i, from + (to - from) * ((float)i / frames), TouchPhase.Moved);
            Book(0, f + frames + 1, to, TouchPhase.Ended);
        }

        static void Book(int finger, int frame, Vector2 position, TouchPhase phase)
        {
            if (!fingers.TryGetValue(finger, out List<FingerEvent> l)) fingers[finger] = l = new List<FingerEvent>();
            // keep the last event before the current frame (it tells whether the finger is down), drop older ones
            int last = l.FindLastIndex(e => e.frame <= Frame);
            if (last > 0) l.RemoveRange(0, last);
            l.RemoveAll(e => e.frame == frame);
            l.Add(new FingerEvent { frame = frame, position = position, phase = phase });
            l.Sort((a, b) => a.frame.CompareTo(b.frame));
        }

        // ---------- the game's side ----------

        public static bool GetKey(KeyCode key) { return keys.TryGetValue(key, out Span s) && s.start <= Frame && Frame <= s.end; }
        public static bool GetKeyDown(KeyCode key) { return keys.TryGetValue(key, out Span s) && s.start == Frame; }
        public static bool GetKeyUp(KeyCode key) { return keys.TryGetValue(key, out Span s) && s.end + 1 == Frame; }

        /// <summary>"Horizontal": right arrow or D is +1, left arrow or A is -1; "Vertical": up arrow or W is +1,
        /// down arrow or S is -1; any other axis is 0.</summary>
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal": return Axis(KeyCode.RightArrow, KeyCode.D, KeyCode.LeftArrow, KeyCode.A);
                case "Vertical": return Axis(KeyCode.UpArrow, KeyCode.W, KeyCode.DownArrow, KeyCode.S);
                default: return 0f;
            }
        }
        static float Axis(KeyCode pos1, KeyCode pos2, KeyCode neg1, KeyCode neg2)
        {
            float v = 0f;
            if (GetKey(pos1) || GetKey(pos2)) v += 1f;
            if (GetKey(neg1) || GetKey(neg2)) v -= 1f;
            return v;
        }

        /// <summary>The finger's state on the current frame, or null when it is not on the screen.</summary>
        static Touch? FingerNow(int finger)
        {
            if (!fingers.TryGetValue(finger, out List<FingerEvent> l)) return null;
            int i = l.FindLastIndex(e => e.frame <= Frame);
            if (i < 0) return null;
            FingerEvent e = l[i];
            if (e.frame == Frame) return new Touch { fingerId = finger, position = e.position, phase = e.phase };
            if (e.phase == TouchPhase.Ended || e.phase == TouchPhase.Canceled) return null;
            return new Touch { fingerId = finger, position = e.position, phase = TouchPhase.Stationary };
        }

        static List<Touch> TouchesNow()
        {
            var r = new List<Touch>();
            foreach (int f in fingers.Keys.ToArray())
            {
                Touch? t = FingerNow(f);
                if (t.HasValue) r.Add(t.Value);
            }
            return r;
        }

        public static int touchCount { get { return TouchesNow().Count; } }
        public static Touch GetTouch(int index)
        {
            List<Touch> l = TouchesNow();
            if (index < 0 || index >= l.Count) throw new ArgumentException("Index out of bounds.");
            return l[index];
        }

        public static Vector3 mousePosition
        {
            get
            {
                if (!fingers.TryGetValue(0, out List<FingerEvent> l)) return Vector3.zero;
                int i = l.FindLastIndex(e => e.frame <= Frame);
                return i < 0 ? Vector3.zero : new Vector3(l[i].position.x, l[i].position.y, 0f);
            }
        }
        public static bool GetMouseButtonDown(int button)
        {
            Touch? t = button == 0 ? FingerNow(0) : null;
            return t.HasValue && t.Value.phase == TouchPhase.Began;
        }
        public static bool GetMouseButtonUp(int button)
        {
            Touch? t = button == 0 ? FingerNow(0) : null;
            return t.HasValue && (t.Value.phase == TouchPhase.Ended || t.Value.phase == TouchPhase.Canceled);
        }
    }
}
