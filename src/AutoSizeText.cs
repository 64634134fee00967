/*
 * Waits one frame for TextMeshPro layout, then tweens this rect's width to the text's measured
 * width over 0.4 seconds.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class AutoSizeText : MonoBehaviour
{
    private IEnumerator Start()
    {
        yield return null;
        var textWidth = GetComponent<TextMeshProUGUI>().textBounds.size.x;
        var rTransform = GetComponent<RectTransform>();
        rTransform.DOSizeDelta(new Vector2(textWidth, rTransform.sizeDelta.y), 0.4f);
    }
}
