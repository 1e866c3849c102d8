using UnityEngine;

/// <summary>
/// A gem's circle, centred on its object.
/// </summary>
public class CustomCircleCollider : CustomCollider
{
    [SerializeField] private float radius = Ball.Width / 2f;

    /// <summary>
    /// The sweep's half width widens the circle, so the stadium's centre line is tested.
    /// </summary>
    public override bool CollidesWithStadium(Vector2 origin, Vector2 direction, float length, float width, out Hit hit)
    {
        Vector2 center = GameController.Instance.gameScaler.InverseTransformPoint(transform.position);
        return CollidesLineSegmentWithCircle(origin, direction, length, center, radius + width / 2f, out hit);
    }
}
