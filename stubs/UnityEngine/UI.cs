// Part of the stand-in for the Unity engine: the UI components (UnityEngine.UI, Canvas, CanvasGroup), holding only members the game's scripts call.
// Nothing is drawn: each component holds what the code writes to it, so a run can be read from them.
// Buttons and toggles have Press(), the player's tap.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public sealed class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        float alphaValue = 1;
        public float alpha { get { return alphaValue; } set { alphaValue = UIMath.Clamp01(value); } }
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    static class UIMath
    {
        public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
        public static float Clamp01(float v) { return Clamp(v, 0, 1); }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }
}

namespace UnityEngine.UI
{
    // ---------- graphics ----------
    public class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual Material material { get; set; }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        string textValue = "";
        public virtual string text { get { return textValue; } set { textValue = value ?? ""; } }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }

        /// <summary>The height the text needs: its lines (wrapped at the rect's width) times the font size.</summary>
        public float preferredHeight
        {
            get
            {
                float width = rectTransform != null ? rectTransform.sizeDelta.x : 0;
                int perLine = width > 0 ? Math.Max(1, (int)(width / fontSize)) : int.MaxValue;
                int lines = 0;
                foreach (string l in textValue.Split('\n')) lines += Math.Max(1, (l.Length + perLine - 1) / perLine);
                return lines * fontSize;
            }
        }
    }

    public class Image : MaskableGraphic
    {
        float fill = 1;
        public Sprite sprite { get; set; }
        /// <summary>Shown instead of sprite when set.</summary>
        public Sprite overrideSprite { get { return overrideValue ?? sprite; } set { overrideValue = value; } }
        Sprite overrideValue;
        public float fillAmount { get { return fill; } set { fill = UIMath.Clamp01(value); } }
        public bool preserveAspect { get; set; }
        /// <summary>Sizes the rect to the sprite shown.</summary>
        public void SetNativeSize()
        {
            Sprite s = overrideSprite;
            if (s != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(s.rect.xMax - s.rect.xMin, s.rect.yMax - s.rect.yMin);
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        /// <summary>Sizes the rect to the texture shown.</summary>
        public void SetNativeSize()
        {
            if (texture != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
        }
    }

    // ---------- controls ----------
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        Image imageValue;
        /// <summary>The control's background image: the Image on its object (a scene's control carries one).</summary>
        public Image image
        {
            get
            {
                if (imageValue == null && gameObject != null) imageValue = GetComponent<Image>() ?? gameObject.AddComponent<Image>();
                return imageValue;
            }
            set { imageValue = value; }
        }

        /// <summary>Whether the player can tap it now: active, interactable, and no CanvasGroup above it blocks it.</summary>
        internal bool CanTap()
        {
            if (!interactable || !isActiveAndEnabled) return false;
            for (Transform t = transform; t != null; t = t.parent)
                foreach (CanvasGroup g in t.gameObject.GetComponents<CanvasGroup>())
                    if (g.enabled && (!g.interactable || !g.blocksRaycasts)) return false;
            return true;
        }

        /// <summary>Runs a handler as the event system would: an exception is logged, not thrown at the player.</summary>
        internal static void Run(Action a)
        {
            try { a(); } catch (Exception e) { Engine.LogException(e); }
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        /// <summary>The player's tap: invokes onClick when the button can be tapped. Returns whether it did.</summary>
        public bool Press()
        {
            if (!CanTap()) return false;
            Run(onClick.Invoke);
            return true;
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        bool on;   // off, as Unity's Toggle component starts
        ToggleGroup groupValue;

        public ToggleGroup group
        {
            get { return groupValue; }
            set
            {
                groupValue = value;
                if (value != null && on) value.TurnOffOthers(this);
            }
        }

        /// <summary>Setting it fires onValueChanged when it changes; in a group, turning one on turns the others off,
        /// and the one that is on stays on (a group keeps one on).</summary>
        public bool isOn
        {
            get { return on; }
            set
            {
                if (!value && on && groupValue != null && !groupValue.AnyOtherOn(this)) return;
                if (value == on) return;
                on = value;
                if (on && groupValue != null) groupValue.TurnOffOthers(this);
                onValueChanged.Invoke(on);
            }
        }

        /// <summary>The player's tap: flips isOn (as the group allows). Returns whether it could be tapped.</summary>
        public bool Press()
        {
            if (!CanTap()) return false;
            Run(() => isOn = !isOn);
            return true;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        IEnumerable<Toggle> Members()
        {
            return Engine.Roots.SelectMany(r => Engine.Walk(r.transform, true)).SelectMany(g => g.GetComponents<Toggle>()).Where(t => t.group == this);
        }
        internal bool AnyOtherOn(Toggle t) { return Members().Any(m => m != t && m.isOn); }
        internal void TurnOffOthers(Toggle t)
        {
            foreach (Toggle m in Members().ToArray()) if (m != t && m.isOn) m.isOn = false;
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        const float min = 0;
        float max = 1, val = 0;

        public float maxValue { get { return max; } set { max = value; Set(val); } }
        /// <summary>Clamped to [0, maxValue]; fires onValueChanged when it changes.</summary>
        public float value { get { return val; } set { Set(value); } }

        void Set(float v)
        {
            v = UIMath.Clamp(v, min, max);
            if (v == val) return;
            val = v;
            onValueChanged.Invoke(val);
        }
    }

    public class Scrollbar : Selectable
    {
        float sizeValue = 0.2f, val;
        public float size { get { return sizeValue; } set { sizeValue = UIMath.Clamp01(value); } }
        public float value { get { return val; } set { val = UIMath.Clamp01(value); } }
    }

    public class InputField : Selectable
    {
        string textValue = "";
        public string text { get { return textValue; } set { textValue = value ?? ""; } }
    }

    // ---------- layout and effects ----------
    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(1280, 720);
    }

    public class GraphicRaycaster : UIBehaviour { }

    public abstract class LayoutGroup : UIBehaviour { }
    public class GridLayoutGroup : LayoutGroup { }

    public class Mask : UIBehaviour
    {
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class VertexHelper
    {
        readonly List<UIVertex> verts = new List<UIVertex>();
        public int currentVertCount { get { return verts.Count; } }
        public void GetUIVertexStream(List<UIVertex> stream) { stream.Clear(); stream.AddRange(verts); }
        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = verts[i]; }
        public void SetUIVertex(UIVertex vertex, int i) { verts[i] = vertex; }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Shadow : BaseMeshEffect
    {
        public Color effectColor { get; set; } = new Color(0, 0, 0, 0.5f);
        public override void ModifyMesh(VertexHelper vh) { }
    }

    public class Outline : Shadow { }
}
