/*
 * Pairs an event id with a float chance, stored as serializable inspector data.
 */
using System;
using UnityEngine;

[Serializable]
public struct EventChance
{
    public int EventId;
    public float Chance;
}
