/*
 * Shows a threshold marker and its card. Init snaps the card to the parent's origin at zero scale
 * with a 124° twist. After the delay it tweens rotation, position and scale back to their values
 * on entry over 0.6 s, with an OutBack overshoot. SetReached turns the marker black and hides the
 * card when reached, and makes it white with the card shown otherwise.
 */
using DG.Tweening;
using UnityEngine;

public class ThresholdView : MonoBehaviour
{
    public SpriteRenderer ThresholdRenderer;
    public SpriteRenderer Card;

    public void Init(float delay = 0f)
    {
        Card.gameObject.SetActive(true);
        var origRotation = Card.transform.localRotation;
        var origPos = Card.transform.localPosition;
        var origScale = Card.transform.localScale;
        
        Card.transform.localRotation = Quaternion.Euler(0,0,124);
        Card.transform.localPosition = Vector3.zero;
        Card.transform.localScale = Vector3.zero;
        
        Card.transform.DOLocalRotateQuaternion(origRotation, 0.6f).SetEase(Ease.OutBack).SetDelay(delay);
        Card.transform.DOLocalMove(origPos, 0.6f).SetEase(Ease.OutBack).SetDelay(delay);
        Card.transform.DOScale(origScale, 0.6f).SetEase(Ease.OutBack).SetDelay(delay);
    }

    public void SetReached(bool reached)
    {
        ThresholdRenderer.color = reached ? Color.black: Color.white;
        
        Card.gameObject.SetActive(!reached);
    }

}
