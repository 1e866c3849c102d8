/*
 * Serialized solid obstacle: type, id and position.
 */
using UnityEngine;

[System.Serializable]
public class SolidObstacleData
{
	public SolidObstacleType type;
	public int id;
	
	public Vector2 position;
}
