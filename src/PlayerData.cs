/*
 * Serialized starting position of the player.
 */
using UnityEngine;

[System.Serializable]
public class PlayerData
{
	public Vector2 position;
}
