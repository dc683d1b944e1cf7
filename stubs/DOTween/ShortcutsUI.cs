// Stand-in (working replacement) for DOTween: the shortcut tweens on UI graphics and canvas groups, holding only members the game's scripts call.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>Shortcuts on UI objects (Image and Text are Graphics).</summary>
    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return ClosureTweener.Of(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration, Lerps.Float);
        }
        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return ClosureTweener.Of(target, () => target.color, c => target.color = c, endValue, duration, Lerps.Col);
        }
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return ClosureTweener.Of(target, () => target.alpha, a => target.alpha = a, endValue, duration, Lerps.Float);
        }
    }
}
