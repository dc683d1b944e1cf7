// Part of the stand-in for the Unity engine (misc): audio, animation, particles, renderers, RectTransformUtility, GUI and
// the Android bridge, holding only members the game's scripts call. Audio and animator keep their state (what is playing,
// which triggers are set); what is only drawn on screen is held in plain fields.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        bool playing;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        /// <summary>Set by Play, cleared by Stop; a disabled source or one on an inactive object plays nothing.</summary>
        public bool isPlaying { get { return playing && clip != null && isActiveAndEnabled; } }
        public void Play() { if (isActiveAndEnabled) playing = true; }
        public void Stop() { playing = false; }
        /// <summary>Plays the clip over what is playing, without changing clip or isPlaying.</summary>
        public void PlayOneShot(AudioClip clip) { }
    }

    public class Animator : Behaviour
    {
        List<string> triggers = new List<string>();
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public void SetTrigger(string name) { if (!triggers.Contains(name)) triggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }
    }

    public class Renderer : Component
    {
        public int sortingOrder { get; set; }
    }

    public class ParticleSystem : Component
    {
        bool playing;
        Color startColorValue = Color.white;
        float startDelayValue, rateOverTimeValue = 10f;
        Vector3 boxValue = new Vector3(1, 1, 1);

        public bool isPlaying { get { return playing && gameObject != null && gameObject.activeInHierarchy; } }
        /// <summary>Plays this system and the systems below it, as Unity's Play does.</summary>
        public void Play() { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.playing = true; }
        public void Stop() { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.playing = false; }

        public MainModule main { get { return new MainModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        // Modules are views on their system: setting a field on a copy sets it on the system.
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public Color startColor { get { return ps.startColorValue; } set { ps.startColorValue = value; } }
            public float startDelay { get { return ps.startDelayValue; } set { ps.startDelayValue = value; } }
        }
        public struct ShapeModule
        {
            readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            public Vector3 box { get { return ps.boxValue; } set { ps.boxValue = value; } }
        }
        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public float rateOverTime { get { return ps.rateOverTimeValue; } set { ps.rateOverTimeValue = value; } }
        }
    }

    /// <summary>Screen points in pixels, origin bottom left; world space has the screen centre as origin and one unit
    /// a pixel (as Camera.ScreenToWorldPoint). The camera argument is ignored.</summary>
    public static class RectTransformUtility
    {
        static Vector3 ScreenToWorld(Vector2 p, float z)
        {
            return new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, z);
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = ScreenToWorld(screenPoint, rect != null ? rect.position.z : 0f);
            return rect != null;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (rect == null) return false;
            Vector3 l = rect.InverseTransformPoint(ScreenToWorld(screenPoint, rect.position.z));
            localPoint = new Vector2(l.x, l.y);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            if (rect == null) return false;
            Vector2 l;
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out l);
            Rect r = rect.rect;
            return l.x >= r.xMin && l.x <= r.xMax && l.y >= r.yMin && l.y <= r.yMax;
        }
    }

    /// <summary>Immediate-mode GUI: nothing is drawn (the engine does not call OnGUI).</summary>
    public static class GUI
    {
        public static void Label(Rect position, string text) { }
    }

    /// <summary>The Android bridge: the player runs as the editor, where no Java side exists, so calls do nothing.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject() { }
        public void Call(string methodName, params object[] args) { }
        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject();
            return default(T);
        }
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }
}
