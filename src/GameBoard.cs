/*
 * Builds a level's scene objects from its data and returns the colliders and teeth objects the
 * caller needs for play. LoadLevel clears both parents first. For each path it places start and
 * end portals and splits the points into drawn and underpass parts. It draws a line for each drawn
 * part, with exit markers where it meets an underpass, then places logs along the path and one
 * tooth per teeth pair. After the paths it spawns stones or starfish, crabs, clouds and seashells,
 * and colliders from every spawned obstacle except clouds go into one list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class GameBoard : MonoBehaviour
{
    [System.Serializable]
    public class Prefabs
    {
        public LineRenderer levelPathLine;
        public LineRenderer underpassLine;
        public GameObject underpassExit;
        public GameObject startPortal;
        public GameObject endPortal;
        public List<GameObject> stones;
        public List<GameObject> starfish;
        public List<GameObject> logs;
        public CloudsObstacle cloudsObstaclePrefab;
        public Seashell seashellPrefab;
        public LaserObstacle crabObstaclePrefab;
        public GameObject teethObstaclePrefab;
    }

    [SerializeField]
    private Prefabs prefabs;

    [SerializeField]
    private Transform pathsParent;

    [SerializeField]
    private Transform elementsParent;

    /// <summary>
    /// Object.Destroy takes effect at the end of the frame, so the loop can walk a parent's
    /// children while destroying them, and the old objects remain until then.
    /// </summary>
    public void ResetBoard()
    {
        foreach (Transform t in pathsParent)
            Destroy(t.gameObject);
        foreach (Transform t in elementsParent)
            Destroy(t.gameObject);
    }

    public struct LoadLevelResult
    {
        /// <summary>
        /// Collected with includeInactive set to true, so colliders on inactive children are
        /// included; clouds add none.
        /// </summary>
        public List<CustomCollider> obstacleColliders;
        /// <summary>
        /// One tooth for each tooth pair of each path, keyed by the pair's opening edge.
        /// </summary>
        public Dictionary<PathObstacleData, GameObject> teethObstacleObjs;
    }

    public LoadLevelResult LoadLevel(LevelData level)
    {
        ResetBoard();

        var obstacleColliders = new List<CustomCollider>();
        var teethObstacleObjs = new Dictionary<PathObstacleData, GameObject>();

        foreach (var levelPath in level.levelPaths)
        {
            var startPortal = Instantiate(prefabs.startPortal, elementsParent);
            startPortal.transform.localPosition = levelPath
                .linePoints[0]
                .position.WithZ(2);
            var endPortal = Instantiate(prefabs.endPortal, elementsParent);
            endPortal.transform.localPosition = levelPath
                .linePoints[levelPath.linePoints.Count - 1]
                .position.WithZ(2);

            // Splits the points into runs that alternate between drawn and underpass. For points
            // A, B, C(under), D(under), E: A starts a drawn part and B joins it. C is appended to
            // it and also starts an underpass part, D joins that, and E starts a drawn part [D,
            // E]. The result is drawn [A, B, C], underpass [C, D], drawn [D, E], so the drawn
            // lines touch the underpass ends.
            var lineParts = new List<LevelPathPart>();
            foreach (var e in levelPath.linePoints)
            {
                if (lineParts.Count == 0)
                    lineParts.Add(
                        new LevelPathPart()
                        {
                            isUnderpass = e.isUnderpass,
                            points = new List<Vector2> { e.position }
                        }
                    );
                else if (!lineParts.Last().isUnderpass && e.isUnderpass)
                {
                    lineParts.Last().points.Add(e.position);
                    lineParts.Add(
                        new LevelPathPart()
                        {
                            isUnderpass = true,
                            points = new List<Vector2> { e.position }
                        }
                    );
                }
                else if (lineParts.Last().isUnderpass && !e.isUnderpass)
                {
                    // This part starts at the underpass's last point, so it always holds at least
                    // two points.
                    lineParts.Add(
                        new LevelPathPart()
                        {
                            isUnderpass = false,
                            points = new List<Vector2> { lineParts.Last().points.Last(), e.position }
                        }
                    );
                }
                else
                {
                    lineParts.Last().points.Add(e.position);
                }
            }

            foreach (var part in lineParts)
            {
                if (part.isUnderpass)
                    continue;

                var line = Instantiate(prefabs.levelPathLine, pathsParent);
                line.positionCount = part.points.Count;
                line.SetPositions(
                    part.points.Select(p => new Vector3(p.x, p.y, 3)).ToArray()
                );
                // Parts alternate by construction, so a drawn part that is not first follows an
                // underpass; LevelPathPart is a class, so this compares references.
                if (part != lineParts.First())
                {
                    var underpassExitStart = Instantiate(
                        prefabs.underpassExit,
                        elementsParent
                    );
                    underpassExitStart.transform.localPosition = part.points[0]
                        .WithZ(-1);
                    // The z angle turns the marker's local down axis to the first segment's
                    // direction, which points away from the underpass. For a segment heading
                    // right, SignedAngle(right, down) is -90, so the z angle is 90 and local down
                    // (0,-1) turns to (1,0).
                    underpassExitStart.transform.localEulerAngles = 
                        Vector3.back *
                        Vector2.SignedAngle(
                            part.points[1] - part.points[0],
                            Vector2.down
                        );
                }

                // A drawn part that is not last gained the underpass entry point, so it has at
                // least two points and lastPointIndex - 1 is valid; the direction runs back along
                // the line, again away from the underpass.
                if (part != lineParts.Last())
                {
                    var lastPointIndex = part.points.Count - 1;
                    var underpassExitEnd = Instantiate(
                        prefabs.underpassExit,
                        elementsParent
                    );
                    underpassExitEnd.transform.localPosition = part.points[lastPointIndex]
                        .WithZ(-1);
                    underpassExitEnd.transform.localEulerAngles =
                        Vector3.back *
                        Vector2.SignedAngle(
                            part.points[lastPointIndex - 1] -
                                part.points[lastPointIndex],
                            Vector2.down
                        );
                }
            }

            // logObstacles
            using (var linePartsEnumerator = levelPath.GetLineParts().GetEnumerator())
            {
                // The enumerator only moves forward, so logs are expected in increasing
                // pathPosition order. Because InverseLerp clamps to 0..1, a log before the current
                // segment lands on its start, and one beyond the last segment lands on its end.
                linePartsEnumerator.MoveNext();
                foreach (var o in levelPath.logObstacles)
                {
                    var (startPointData, endPointData) = linePartsEnumerator.Current;
                    while (
                        o.pathPosition > endPointData.pathPosition
                        && linePartsEnumerator.MoveNext()
                    )
                        (startPointData, endPointData) = linePartsEnumerator.Current;

                    // For a segment from path position 10 to 20 and a log at 14, progress is 0.4,
                    // so the log sits 40% of the way between the two points.
                    var lineProgress = Mathf.InverseLerp(
                        startPointData.pathPosition,
                        endPointData.pathPosition,
                        o.pathPosition
                    );
                    var worldPoint = Vector2.Lerp(
                        startPointData.position,
                        endPointData.position,
                        lineProgress
                    );

                    // logId, like the stone and starfish ids, is 1-based: id 1 picks element 0.
                    var log = Instantiate(
                        prefabs.logs[o.logId - 1],
                        elementsParent
                    );
                    log.transform.localPosition = worldPoint.WithZ(-4);
                    // Angles outside -90..90 are turned half a circle, so the log keeps the same
                    // line within a quarter turn of its prefab rotation: -135 becomes 45, and 135
                    // becomes 315, the same as -45.
                    var angle = Vector2.SignedAngle(
                        endPointData.position - startPointData.position,
                        Vector2.down
                    );
                    if (angle < -90 || angle > 90)
                        angle += 180;
                    log.transform.localEulerAngles = Vector3.back * angle;

                    obstacleColliders.AddRange(
                        log.GetComponentsInChildren<CustomCollider>(true)
                    );
                }
            }

            // LevelPathDriver moves each tooth between its pair's two path positions.
            foreach (var (openingEdge, _) in levelPath.teethObstacleEdgePairs)
            {
                var tooth = Instantiate(prefabs.teethObstaclePrefab, elementsParent);
                // Dictionary.Add throws if two pairs share an opening edge.
                teethObstacleObjs.Add(openingEdge, tooth);
                obstacleColliders.AddRange(
                    tooth.GetComponentsInChildren<CustomCollider>(true)
                );
            }
        }

        foreach (var o in level.solidObstacles)
        {
            var obstacle = Instantiate(
                o.type == SolidObstacleType.SOLID_OBSTACLE_TYPE_STONE
                    ? prefabs.stones[o.id - 1]
                    : prefabs.starfish[o.id - 1],
                elementsParent
            );
            obstacle.transform.localPosition = o.position.WithZ(-2);

            obstacleColliders.AddRange(
                obstacle.GetComponentsInChildren<CustomCollider>(true)
            );
        }

        foreach (var o in level.laserObstacles)
        {
            var obstacle = Instantiate(
                prefabs.crabObstaclePrefab,
                elementsParent
            );
            obstacle.Init(
                o.startPosition,
                o.endPosition,
                o.timeInterval
            );
            obstacleColliders.AddRange(
                obstacle.GetComponentsInChildren<CustomCollider>(true)
            );
        }

        foreach (var o in level.cloudsObstacles)
        {
            var cloud = Instantiate(
                prefabs.cloudsObstaclePrefab,
                elementsParent
            );
            cloud.SetPosition(
                o.y
            );
        }

        foreach (var o in level.seashells)
        {
            var seashell = Instantiate(
                prefabs.seashellPrefab,
                elementsParent
            );
            seashell.transform.localPosition = o.position.WithZ(-2);
            seashell.Init(
                o.timeOpened,
                o.timeClosed,
                o.booster
            );
            obstacleColliders.AddRange(
                seashell.GetComponentsInChildren<CustomCollider>(true)
            );
        }

        return new()
        {
            obstacleColliders = obstacleColliders,
            teethObstacleObjs = teethObstacleObjs
        };
    }

    /// <summary>
    /// A class, so lineParts.Last().points.Add updates the stored part in place.
    /// </summary>
    private class LevelPathPart
    {
        public bool isUnderpass;
        public List<Vector2> points;
    }
}
