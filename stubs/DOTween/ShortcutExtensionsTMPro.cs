// Stand-in for DOTween's shortcut extensions on TextMesh Pro texts (DG.Tweening), not the library itself.
using DG.Tweening.Plugins.Options;
using TMPro;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensionsTMPro
    {
        public static Tweener DOFade(this TMP_Text target, float endValue, float duration)
        {
            return ShortcutExtensions.FloatTween(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        }

        public static Tweener DOColor(this TMP_Text target, Color endValue, float duration)
        {
            return ShortcutExtensions.ColorTween(target, () => target.color, c => target.color = c, endValue, duration);
        }

        /// <summary>
        /// Takes no rich-text or scramble arguments here, unlike the TMP DOText of DOTween.
        /// </summary>
        public static Tweener DOText(this TMP_Text target, string endValue, float duration)
        {
            return DOTween.Add(new ValueTweener<string>(target, () => target.text, s => target.text = s, endValue,
                duration, StringOptions.Reveal));
        }
    }
}
