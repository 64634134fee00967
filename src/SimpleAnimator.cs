/*
 * Loops a sprite between a default frame, held for DefaultTime seconds, and an extra frame, held
 * for ExtraFrameTime, while the object is enabled.
 */
using System.Collections;
using UnityEngine;

public class SimpleAnimator : MonoBehaviour
{
    [SerializeField]
    private float DefaultTime = 5f;
    [SerializeField]
    private float ExtraFrameTime = 0.3f;
    [SerializeField]
    SpriteRenderer SpriteRenderer;
    [SerializeField]
    Sprite DefaultFrame;
    [SerializeField]
    Sprite ExtraFrame;
    private bool _onDefaultFrame;

    private void OnEnable() {
        StartCoroutine(Animate());
    }

    /// <summary>
    /// Stopping here means re-enabling never runs two loops at once.
    /// </summary>
    private void OnDisable() {
        StopAllCoroutines();
    }

    IEnumerator Animate() {
        while (true) {
            SpriteRenderer.sprite = DefaultFrame;
            yield return new WaitForSeconds(DefaultTime);
            SpriteRenderer.sprite = ExtraFrame;
            yield return new WaitForSeconds(ExtraFrameTime);
        }
    }

}
