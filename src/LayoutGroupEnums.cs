/*
 * Enums naming horizontal and vertical alignment and layout direction, each numbered from 0.
 */
using UnityEngine;
using DG.Tweening;


public enum LayoutElementAlignmentHorizontal : int { Left, Center, Right }

public enum LayoutElementAlignmentVertical : int { Upper, Center, Lower }

public enum LayoutGroupType : int { Vertical, Horizontal }
