/*
 * Lays event cards out on a grid anchored at EventSlot, six per row, with later rows stacked
 * above. Init must run first to record that origin and draw the empty slots. Adding or removing a
 * card tweens every card to the slot that matches its list index.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class EventArea : MonoBehaviour
{
    public int NumSlots = 7;

    public List<EventCard> Cards = new List<EventCard>();
    private Vector3 _startPos;
    public UnityEvent OnEventAdded;
    public SpriteRenderer EventSlot, EventSlotFadeOut;

    public void Init()
    {
        _startPos = EventSlot.transform.position;

        for (int i = 0; i < NumSlots; i++)
        {
            // Rows after the first use the fade-out slot sprite.
            int line = Mathf.FloorToInt(i / 6.0f);

            SpriteRenderer slot = Instantiate(line > 0 ? EventSlotFadeOut : EventSlot, transform);
            slot.transform.position = _startPos + GetEventSlotOffset(i, line);
            slot.color = new Color(1f, 1f, 1f, 0.15f);
        }
    }

    public void AddEvent(EventCard card)
    {
        Cards.Add(card);
        OnEventAdded.Invoke();
        RepositionEvents();
    }

    public void RemoveEvent(EventCard card)
    {
        if (!Cards.Contains(card))
            return;
        Cards.Remove(card);
        // The 0.4 s delay holds the remaining cards a moment before they close the gap.
        RepositionEvents(0.4f);
    }

    void RepositionEvents(float delay = 0.0f)
    {
        if (Cards.Count == 0) return;

        for (int i = 0; i < Cards.Count; i++)
        {
            EventCard c = Cards[i];

            int line = Mathf.FloorToInt(i / 6.0f);

            // get slot
            Vector3 pos = _startPos + GetEventSlotOffset(i, line);

            // update target pos on card
            c.NextTargetPosition = pos;

            // move
            float duration = (Vector2.Distance(c.transform.position, pos) / 2000f);
            Ease ease = duration > 0.2f ? Ease.OutBack : Ease.InOutSine;

            // Raised while moving, with later cards drawn on top, then dropped to 1 on arrival.
            c.SortingGroup.sortingOrder = 10 + i;
            c.transform.DOKill();
            c.transform.DOMove(pos, duration).SetEase(ease).SetDelay(delay).OnComplete(() => c.SortingGroup.sortingOrder = 1);

            c.transform.DOScale(Vector3.one, duration / 2f).SetEase(Ease.OutBack).SetDelay(delay);
        }
    }

    public Vector3 GetLastEventPos()
    {
        // Position of the newest card's slot.
        int line = Mathf.FloorToInt((Cards.Count - 1) / 6.0f);
        return _startPos + GetEventSlotOffset(Cards.Count - 1, line);
    }

    /// <summary>
    /// The column is i - 6*line and the row is line, each step a card size plus two paddings; index
    /// 7 lands in row 1, column 1.
    /// </summary>
    private Vector3 GetEventSlotOffset(int i, float line)
    {
        return Vector3.right * ((i - 6 * line) * (Utility.CardWidth + 2 * Utility.GridPadding)) + Vector3.up * (line * (Utility.CardHeight + 2 * Utility.GridPadding));
    }
}
