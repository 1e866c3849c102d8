using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Colliders that fired gems are swept against, in the game board's space.
/// </summary>
public abstract class CustomCollider : MonoBehaviour
{
    public class Hit
    {
        /// <summary>
        /// Distance along the sweep direction at which the gem's centre stops.
        /// </summary>
        public float scalarPos;
    }

    [System.Serializable]
    public class AdditionalDataEntry
    {
        public string key;
        public Object value;
    }

    [SerializeField] private List<AdditionalDataEntry> additionalData = new List<AdditionalDataEntry>();

    public abstract bool CollidesWithStadium(Vector2 origin, Vector2 direction, float length, float width, out Hit hit);

    /// <summary>
    /// Moves a point from origin along the unit direction for length and gives where it first
    /// touches the circle; a start inside the circle hits at 0.
    /// </summary>
    public bool CollidesLineSegmentWithCircle(Vector2 origin, Vector2 direction, float length, Vector2 center, float radius, out Hit hit)
    {
        hit = null;
        Vector2 toCenter = center - origin;
        float along = Vector2.Dot(toCenter, direction);
        float missSqr = toCenter.sqrMagnitude - along * along;
        if (missSqr > radius * radius)
            return false;

        float scalarPos = toCenter.sqrMagnitude <= radius * radius ? 0f : along - Mathf.Sqrt(radius * radius - missSqr);
        if (scalarPos < 0f || scalarPos > length)
            return false;

        hit = new Hit { scalarPos = scalarPos };
        return true;
    }

    /// <summary>
    /// Null when the collider holds nothing under that key.
    /// </summary>
    public Object GetAdditionalData(string key)
    {
        return additionalData.FirstOrDefault(e => e.key == key)?.value;
    }
}
