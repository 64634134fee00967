/*
 * Holds one Inspector flag that marks this object to be hidden on mobile.
 */
using UnityEngine;

public class MobileVisibilityOverride : MonoBehaviour
{
    public bool HideOnMobile;
    
    
    void Start()
    {
    }
}
