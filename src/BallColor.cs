using UnityEngine;

/// <summary>
/// One gem colour. Colours are compared by reference, so each exists once, in BallColors.
/// </summary>
[System.Serializable]
public class BallColor
{
    public string name;
    public BallType type;
    public Sprite sprite;
}
