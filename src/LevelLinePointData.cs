/*
 * Path vertex; pathPosition is its distance from the path start, computed later.
 */
using System;
using UnityEngine;

[System.Serializable]
public class LevelLinePointData
{
    public Vector2 position;
    public bool isUnderpass;

	[NonSerialized] public float pathPosition;
}
