/*
 * Holds a left and right RectTransform, serializable for the Unity inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class BottomElements
{
    public RectTransform left;
    public RectTransform right;
}
