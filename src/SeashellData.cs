/*
 * Serialized seashell: booster, position and open/closed durations.
 */
using UnityEngine;

[System.Serializable]
public class SeashellData
{
    public BoosterType booster;
    public Vector2 position;
    public float timeOpened = 3f;
    public float timeClosed = 3f;
}
