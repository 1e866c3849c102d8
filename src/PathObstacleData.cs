/*
 * Path obstacle placed by localT within the segment ending at pointAfterIndex; pathPosition is
 * derived from that.
 */
using System;

[System.Serializable]
public class PathObstacleData
{
	public PathObstacleType type;

	public float t;

	public float localT;
	public int pointAfterIndex;

	[NonSerialized] public float pathPosition;

	public float teethSpeed = 0.5f;

	public int logId = 1;
}
