/*
 * Describes one ball path as a polyline with anchor points, underpasses and obstacles.
 * PrecomputeData derives each point's distance along the line, each obstacle's path position, a
 * list of log obstacles and pairs of teeth edges. GetLineParts then yields consecutive point pairs
 * for walking the segments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class LevelPathData
{
	[NonSerialized] public int index;

	public Vector2 position;
	public List<string> elements;
	
	public List<AnchorPointData> anchorPoints;
	public List<UnderpassData> underpasses;
	public List<LevelLinePointData> linePoints;
	
	[NonSerialized] public float Length;

	public List<PathObstacleData> pathObstacles = new List<PathObstacleData>();
	
	[NonSerialized] public List<PathObstacleData> logObstacles;
	
	
	// Tooth obstacles always exist in pairs - first for opening and second for closing
	[NonSerialized] public List<(PathObstacleData, PathObstacleData)> teethObstacleEdgePairs;

	public int numberOfBalls = 50;

	public float speedCoefficient = 1;

	/// <summary>
	/// Obstacles are consumed in list order, at most one per line segment, so pathObstacles must be
	/// sorted by pointAfterIndex.
	/// </summary>
	public void PrecomputeData(int index)
	{
		this.index = index;
		
		// Log obstacles
		logObstacles = new List<PathObstacleData>();
		teethObstacleEdgePairs = new List<(PathObstacleData, PathObstacleData)>();
		
		PathObstacleData leftTeethEdge = null;

		int obstacleIndex = 0;
		for (int i = 0; i < linePoints.Count; i++)
		{
			if (i == 0)
			{
				linePoints[0].pathPosition = 0;
			}
			else
			{
				float dist = Vector2.Distance(linePoints[i-1].position, linePoints[i].position);
				linePoints[i].pathPosition = linePoints[i-1].pathPosition + dist;

				if (obstacleIndex < pathObstacles.Count)
				{
					PathObstacleData obstacleData = pathObstacles[obstacleIndex];

					if (obstacleData.pointAfterIndex == i)
					{
						// Interpolates within the segment. For example, a previous point at 10, a
						// segment length of 4 and localT 0.25 give 11.
						obstacleData.pathPosition = linePoints[i - 1].pathPosition + dist * obstacleData.localT;

						if (obstacleData.type == PathObstacleType.Log)
						{
							logObstacles.Add(obstacleData);
						}
						else
						{
							// Non-log obstacles pair up in order, the first opening and the second
							// closing; an unmatched last edge is dropped.
							if (leftTeethEdge == null)
								leftTeethEdge = obstacleData;
							else
							{
								teethObstacleEdgePairs.Add((leftTeethEdge, obstacleData));
								leftTeethEdge = null;
							}
						}

						obstacleIndex++;
					}
				}
			}
		}

		// Last() throws on an empty list, so a path needs at least one line point.
		Length = linePoints.Last().pathPosition;
	}

	/// <summary>
	/// Yields n - 1 pairs for n points, and none for fewer than two.
	/// </summary>
	public IEnumerable<(LevelLinePointData, LevelLinePointData)> GetLineParts()
	{
		LevelLinePointData previousPoint = null;
		foreach (LevelLinePointData levelLinePoint in linePoints)
		{
			if (previousPoint != null)
			{
				yield return (previousPoint, levelLinePoint);
			}

			previousPoint = levelLinePoint;
		}
	}
}
