using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// Fades every sprite and text under this object together.
/// </summary>
public class AlphaGroup : MonoBehaviour
{
    public void AlphaTo(float alpha, float time)
    {
        foreach (SpriteRenderer sprite in GetComponentsInChildren<SpriteRenderer>())
        {
            sprite.AlphaTo(alpha, time);
        }

        foreach (TextMeshPro text in GetComponentsInChildren<TextMeshPro>())
        {
            text.DOFade(alpha, time);
        }
    }
}
