/*
 * Serialized laser obstacle: two endpoints and a timing interval.
 */
using UnityEngine;

[System.Serializable]
public class LaserObstacleData
{
	public Vector2 startPosition;
	public Vector2 endPosition;
	public float timeInterval = 2f;
}
