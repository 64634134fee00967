/*
 * Enums for resources, sectors and spawn types; EResource lists None last, so its default value is
 * Production.
 */
using System;
using UnityEngine;

[Serializable]
public enum EResource
{
    Production,
    People,
    Science,
    None
}

public enum ESectorType
{
    None,
    Industry,
    People,
    Ecosystems,
    Science,
}

public enum ESpawnType
{
    None,
    Upgrade,
    Replace,
}
