/*
 * Holds the five colours a card's artwork is painted with; Serializable lets Unity store it in
 * inspector data.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public struct ColorScheme
{
    public Color PrimaryColor;
    public Color IllustrationTint;
    public Color BackgroundColor;
    public Color BackgroundDetail1;
    public Color BackgroundDetail2;
}
