/*
 * Serialized position of a clouds obstacle, given by its y.
 */
using UnityEngine;

[System.Serializable]
public class CloudsObstacleData
{
    public float y;
}
