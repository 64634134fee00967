/*
 * Stores Inspector-set position and scale overrides, each with its own enable flag, flagged for
 * mobile by default.
 */
using UnityEngine;

public class MobileTransformOverride : MonoBehaviour
{
    public bool OverridePosition;
    public Vector3 PositionOverride;
    public bool OverrideScale;
    public Vector3 ScaleOverride;

    public bool OverrideForMobile = true;

    void Awake()
    {
    }

}
