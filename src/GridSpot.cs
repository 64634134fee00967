using UnityEngine;

/// <summary>
/// Can either hold a card or be blocked by a card which OCCUPIES it
/// </summary>
public struct GridSpot {

    public UpgradeCard UpgradeCard;

    /// <summary>
    /// A blocked spot holds no card of its own because a card elsewhere occupies it.
    /// </summary>
    public bool Blocked;

}
