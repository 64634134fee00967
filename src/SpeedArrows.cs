using UnityEngine;

/// <summary>
/// Row of arrows on a card, one arrow per half unit of speed.
/// </summary>
public class SpeedArrows : MonoBehaviour
{
    [SerializeField] private SpriteRenderer[] arrows;

    public void ShowArrows(float speed)
    {
        int count = Mathf.RoundToInt(speed * 2f);
        for (int i = 0; i < arrows.Length; i++)
        {
            arrows[i].gameObject.SetActive(i < count);
        }
    }

    public void SetColor(Color color)
    {
        foreach (SpriteRenderer arrow in arrows)
        {
            arrow.color = color;
        }
    }
}
