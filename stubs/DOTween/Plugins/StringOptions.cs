// Stand-in for DOTween's rich-text aware string tweening (DG.Tweening.Plugins.Options), not the library itself.
using System;

namespace DG.Tweening.Plugins.Options
{
    internal static class StringOptions
    {
        /// <summary>
        /// Unlike DOTween's DOText, this offers no scramble mode.
        /// </summary>
        internal static string Reveal(string from, string to, float t)
        {
            int count = (int)MathF.Round(to.Length * Math.Clamp(t, 0f, 1f));
            int tagStart = count > 0 ? to.LastIndexOf('<', count - 1) : -1;
            int tagEnd = tagStart >= 0 ? to.IndexOf('>', tagStart) : -1;
            if (tagEnd >= count)
            {
                count = tagEnd + 1;
            }
            return to.Substring(0, count) + (from.Length > count ? from.Substring(count) : string.Empty);
        }
    }
}
