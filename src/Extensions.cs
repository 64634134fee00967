/*
 * Extension helpers for changing text with a pop, DOTween scale punches and sprite fades, copying
 * card lists into fixed-size arrays and shuffling lists in place.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

public static class Extensions
{
    public static void ChangeText(this TMPro.TextMeshPro text, string str)
    {
        // Text that is already equal returns early, so the punch only plays on a real change.
        if (text.text == str) return;

        text.text = str;
        text.PunchScale();
    }

    public static void PunchScale(this Component component, float duration = 0.2f, UnityAction onEnd = null)
    {
        // The getter always returns Vector3.one, so the punch swings around a scale of 1 whatever
        // the current scale is.
        DOTween.Punch(() => Vector3.one, x => component.transform.localScale = x, Vector3.one * 1.5f, duration)
            .OnComplete(() => onEnd?.Invoke());
    }

    public static void AlphaTo(this SpriteRenderer renderer, float endValue, float duration = 0.2f,
        UnityAction onEnd = null)
    {
        // Running tweens on this renderer are killed first, so an earlier fade cannot keep
        // competing with this one.
        renderer.DOKill();

        renderer.DOFade(endValue, duration).OnComplete(() => onEnd?.Invoke());
    }

    public static void CopyListToArray<Y>(this List<Y> list, Y[] array) where Y : CardBase
    {
        // The array length decides the copy: extra list items are dropped and leftover slots are
        // set to null, for example two cards into a length-4 array give [a, b, null, null].
        for (var i = 0; i < array.Length; i++)
            if (i < list.Count)
                array[i] = list[i];
            else
                array[i] = null;
    }

    public static void Shuffle<T>(this IList<T> list)
    {
        var n = list.Count;
        while (n > 1)
        {
            n--;
            // The integer Random.Range excludes its max, so k runs from 0 to n inclusive; with n
            // at 3, k is one of 0 to 3 and swaps into slot 3. Lists of 0 or 1 items are left
            // unchanged.
            var k = Random.Range(0, n + 1);
            var value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
}
