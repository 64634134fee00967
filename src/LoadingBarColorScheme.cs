/*
 * Pairs a bar's fill colour with its background colour, serializable as a field.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public struct LoadingBarColorScheme
{
    public Color PrimaryColor;
    public Color BackgroundColor;
}
