/*
 * Base for board cards. Subclasses call Init to set the label and hide the shadow. Select then
 * moves the card to z = -70 and shows a shadow faded to 0.3, and Deselect reverses both, using
 * 0.1-second DOTween moves.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.Rendering;

public abstract class CardBase : MonoBehaviour
{
    [Header("Card Components")]
    [SerializeField] protected TextMeshPro nameText = null;
    [SerializeField] SpriteRenderer shadow = null;
    public SortingGroup SortingGroup = null;
    public bool IsSelectable = true;

    Vector3 _shadowOriginalPos;
    Vector3 _nextTargetPosition;
    /// <summary>
    /// Returns the last assigned target, but Vector3.zero counts as unset, so assigning zero makes
    /// it fall back to the card's current position.
    /// </summary>
    public Vector3 NextTargetPosition
    {
        get
        {
            if (_nextTargetPosition != Vector3.zero)
            {
                return _nextTargetPosition;
            }

            return transform.position;
        }
        set => _nextTargetPosition = value;
    }

    /// <summary>
    /// Select moves the card to this z and Deselect moves it back to 0; shadowOffset negates it, so
    /// the shadow's local z shift is +70.
    /// </summary>
    private static readonly float cardZOffset = -70;
    private static readonly Vector3 shadowOffset = new Vector3(0, -20, -cardZOffset);

    protected void Init(string nametext)
    {
        IsSelectable = true;

        if (nameText != null)
        {
            nameText.text = nametext;
        }

        // shadow has no null check, so it must be assigned. Its starting local position is the
        // rest point that both tweens return to.
        _shadowOriginalPos = shadow.transform.localPosition;
        shadow.gameObject.SetActive(false);
    }

    public virtual void Select()
    {
        var pos = transform.position;
        pos.z = cardZOffset;
        transform.DOMove(pos, 0.1f);

        shadow.gameObject.SetActive(true);
        shadow.DOFade(0.3f, 0.1f);
        shadow.transform.DOLocalMove(_shadowOriginalPos + shadowOffset, 0.1f);
    }

    public virtual void Deselect()
    {
        var pos = transform.position;
        pos.z = 0;
        transform.DOMove(pos, 0.1f);

        // The shadow is hidden only once it has slid back, so it stays visible while the return
        // tween runs.
        shadow.transform.DOLocalMove(_shadowOriginalPos, 0.1f)
            .OnComplete(() =>
            {
                shadow.gameObject.SetActive(false);
            });
    }

    public virtual void RemoveFromBoard()
    {
    }

    public virtual string GetName() { return null; }
}
