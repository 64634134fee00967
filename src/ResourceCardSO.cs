/*
 * Holds one EResource value; GetName returns its enum name, unlocalized.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ResourceCardData", menuName = "Scriptable Objects/Resource Card")]
public class ResourceCardSO : ScriptableObject
{
    public EResource Type;

    public string GetName()
    {
        return Type.ToString();
    }
}
