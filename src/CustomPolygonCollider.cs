/*
 * Collider made from local-space points, tested against a stadium: a circle of the given width
 * swept along direction for length. The points become edges, forming a closed loop, or a single
 * open edge when there are exactly two points. Each edge's direction and length are precomputed on
 * Awake, OnValidate and SetPoints. CollidesWithStadium checks every edge in gameScaler space and
 * keeps the hit with the smallest scalarPos. Each edge is first tested as a line clipped to the
 * edge, then against circles at its endpoints.
 */
using System.Collections.Generic;
using UnityEngine;

public class CustomPolygonCollider : CustomCollider {
    
    [SerializeField] List<Vector2> points = new List<Vector2> {
        new Vector2(-1f, -1f),
        new Vector2(1f, -1f),
        new Vector2(1f, 1f),
        new Vector2(-1f, 1f)
    };
    /// <summary>
    /// Always replaced as a whole list and must be rebuilt after points change.
    /// </summary>
    List<LineSegment> lineSegments = new List<LineSegment>();

    [System.Serializable] public class LineSegment {
        public Vector2 start, end;
        public Vector2 direction { get; private set; }
        public float length { get; private set; }

        public void Precompute() {
            Vector2 v = end - start;
            direction = v.normalized;
            length = v.magnitude;
        }
    }

    void RecalculateLineSegments() {
        lineSegments = new List<LineSegment>();
        for (int i = 0; i < points.Count; i++) {
            // With two points the wrap-around would add a second edge from end back to start, so
            // only one edge is built.
            if (points.Count == 2 && i == 1) break;
            LineSegment lineSegment = new LineSegment {
                start = points[i],
                end = points[(i + 1) % points.Count]
            };
            lineSegment.Precompute();
            lineSegments.Add(lineSegment);
        }
    }

    public void SetPoints(List<Vector2> points) {
        // The list is stored by reference, so later outside edits reach lineSegments only after a
        // recalculation.
        this.points = points;
        RecalculateLineSegments();
    }

    private void OnDrawGizmos() {
        foreach (var lineSegment in lineSegments) {
            Gizmos.DrawLine(transform.TransformPoint(lineSegment.start), transform.TransformPoint(lineSegment.end));
        }
    }

    private void Awake() {
        RecalculateLineSegments();
    }

    private void OnValidate() {
        RecalculateLineSegments();
    }

    public override bool CollidesWithStadium(Vector2 origin, Vector2 direction, float length, float width, out Hit hit) {
        hit = null;
        foreach (var lineSegment in lineSegments) {
            if (CheckLineSegment(origin, direction, length, width, lineSegment, out Hit newHit)) {
                // Keeps the earliest hit along the sweep; on a tie the first edge checked wins.
                if (hit == null || hit.scalarPos > newHit.scalarPos) {
                    hit = newHit;
                }
            }
        }
        return hit != null;
    }

    bool CheckLineSegment(Vector2 origin, Vector2 direction, float length, float width, LineSegment lineSegment, out Hit hit) {
        // Edge endpoints and direction go from this object's local space through world space into
        // gameScaler's local space, where the stadium arguments are compared.
        Transform targetSpace = GameController.Instance.gameScaler;
        Vector2 startInTargetSpace = targetSpace.InverseTransformPoint(transform.TransformPoint(lineSegment.start));
        Vector2 endInTargetSpace = targetSpace.InverseTransformPoint(transform.TransformPoint(lineSegment.end));
        Vector2 lineDirInTargetSpace = targetSpace.InverseTransformDirection(transform.TransformDirection(lineSegment.direction));

        // Endpoint circles are tried only when the edge body misses, and the start circle is
        // returned without checking the end one.
        if (CheckLine(origin, direction, length, width, startInTargetSpace, lineDirInTargetSpace, lineSegment.length, out hit)) {
            return true;
        } else {
            if (CollidesLineSegmentWithCircle(origin, direction, length, startInTargetSpace, width / 2f, out hit)) {
                return true;
            }
            if (CollidesLineSegmentWithCircle(origin, direction, length, endInTargetSpace, width / 2f, out hit)) {
                return true;
            }
        }
        hit = null;
        return false;
    }

    bool CheckLine(Vector2 sOrigin, Vector2 sDir, float sLength, float sWidth, Vector2 lOrigin, Vector2 lDir, float lLength, out Hit hit) {
        // Equation is: a x b = |a||b|sinθ
        float crossProduct = Vector3.Cross(sDir, lDir).z;
        // A zero cross product means the paths are parallel, so the body test reports no hit and
        // only the endpoint circles remain.
        if (crossProduct == 0f) {
            hit = null;
            return false;
        }
        float halfWidth = sWidth / 2f;
        float radOffset = Mathf.Deg2Rad * Vector2.Angle(sDir, lDir);
        // Distance along the path, in units of sDir, where the centre line meets the edge's line,
        // found by solving sOrigin + t·sDir = lOrigin + u·lDir with 2D cross products.
        float scalarXPos = (Vector3.Cross(lOrigin, lDir).z - Vector3.Cross(sOrigin, lDir).z) / crossProduct;
        // cos(π/2 − θ) equals sin θ, so this is halfWidth / sin θ: how far before the crossing the
        // circle's rim touches the line. With halfWidth 0.5 it is 1.0 at 30° and 0.5 at 90°.
        float projHyp = halfWidth / Mathf.Cos(Mathf.PI / 2f - radOffset);
        float circleScalarPos = scalarXPos - projHyp;
        if (circleScalarPos < 0f || circleScalarPos > sLength) {
            hit = null;
            return false;
        }
        Vector2 pointOfImpact = sOrigin + scalarXPos * sDir - lOrigin;
        // Position of the crossing along the edge from its start, divided by the larger direction
        // component to avoid dividing by a near-zero value.
        float lineScalarPos = Mathf.Abs(lDir.x) > Mathf.Abs(lDir.y) ? pointOfImpact.x / lDir.x : pointOfImpact.y / lDir.y;
        // Shifts the crossing by halfWidth / tan θ toward the contact point; with halfWidth 0.5
        // this is 0.5 at 45°, near 0 at 90°, and the sign flips above 90°.
        float edgeOffset = halfWidth / Mathf.Tan(radOffset);
        float finalOffset = lineScalarPos - edgeOffset;
        if (finalOffset < 0f || finalOffset > lLength) {
            hit = null;
            return false;
        }
        // scalarPos is where the circle's centre is at contact, not where the centre line crosses
        // the edge.
        hit = new Hit {
            scalarPos = circleScalarPos
        };
        return true;
    }
}
