/*
 * Collects, when Start runs, the Transforms under this object and its required BoxCollider2D into
 * private fields. Spacing, layout type and child alignment are set in the Inspector.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class LayoutGroup : MonoBehaviour
{
    [SerializeField]
    private float spacing;
    [SerializeField]
    private LayoutGroupType layoutGroupType;
    [SerializeField]
    private LayoutElementAlignmentVertical childVerticalAlignment;
    [SerializeField]
    private LayoutElementAlignmentHorizontal childHorizontalAlignment;

    private Transform[] _elements;
    private BoxCollider2D _collider;
    private Vector2 _min;
    private Vector2 _max;
    

    void Start()
    {
        // GetComponentsInChildren returns this object's own Transform plus every active descendant
        // at any depth, not only the direct children.
        _elements = GetComponentsInChildren<Transform>();
        _collider = GetComponent<BoxCollider2D>();
    }

    public void Align()
    {
        
    }
}
