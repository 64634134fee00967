using UnityEngine;

/// <summary>
/// Highlight drawn behind a sector's active area, sized to cover it.
/// </summary>
public class ActiveAreaBackground : MonoBehaviour
{
    [SerializeField] private SpriteRenderer spriteRenderer;

    public void SetSize(Vector3 size)
    {
        spriteRenderer.size = size;
    }
}
