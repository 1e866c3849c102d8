/*
 * Runs one level's play each frame. It advances every path driver, moves fired balls and resolves
 * each one's nearest collision, grants and expires path boosters, and reports when the level is
 * cleared. Fired balls come in through HandleBallFired and stay in a set until they hit something
 * or leave the screen. Each path driver reads the active path booster through a delegate, so
 * changes made by UsePathBooster reach every path at once. After ReleaseResources the path and
 * fired-ball collections are null, so Update and GetAllBalls must not be called again.
 */
using System.Collections.Generic;
using UnityEngine;
using static GameBoard;

public class LevelDriver
{

    public static readonly float initialDelay = 0.5f;

    private LevelData levelData;

    private LoadLevelResult gameBoardResult;

    private List<LevelPathDriver> levelPaths;

    private HashSet<FiredBallData> firedBalls;

    private Camera cam;


    /// <summary>
    /// Counts seconds since the last random booster was handed out. Once it passes 15,
    /// UpdatePathBoosters tags one random ball and resets the count.
    /// </summary>
    private float pathBoosterTimer = 0;
    /// <summary>
    /// This is the booster the player activated. It stays non-null while
    /// activePathBoosterRemainingTime counts down from the 4 seconds set by UsePathBooster.
    /// </summary>
    private PathBoosterType? activePathBooster = null;
    private float activePathBoosterRemainingTime = 0;

    public LevelDriver(LevelData levelData, LoadLevelResult gameBoardResult)
    {
        this.levelData = levelData;
        this.gameBoardResult = gameBoardResult;

        levelPaths = new List<LevelPathDriver>();
        foreach (var levelPath in levelData.levelPaths)
        {
            // The lambda captures this driver, so each path sees the current activePathBooster
            // value rather than a copy taken at construction.
            this.levelPaths.Add(new LevelPathDriver(levelPath, gameBoardResult, () => activePathBooster));
        }
        firedBalls = new HashSet<FiredBallData>();

        cam = Camera.main;
    }

    /// <summary>
    /// The finalizer runs on the garbage collector thread, where Unity objects should not be
    /// touched, so ReleaseResources runs later on the main thread; it nulls both collections so a
    /// second call does nothing.
    /// </summary>
    ~LevelDriver()
    {
        // Here to catch forgetting to call ReleaseResources
        BallPool.RunOnMainThread(ReleaseResources);
    }

    public void ReleaseResources()
    {
        // Release all of the balls owned still
        if (levelPaths != null)
        {
            // GetAllBalls enumerates levelPaths, so the balls must be removed before levelPaths is
            // set to null below.
            foreach (var ball in GetAllBalls())
            {
                ball.RemoveBall();
            }
        }

        levelPaths = null;

        if (firedBalls != null)
        {
            foreach (var firedBall in firedBalls)
            {
                firedBall.ball.Reclaim();
            }
        }

        firedBalls = null;
    }

    public void UsePathBooster(PathBoosterType pathBooster)
    {
        activePathBooster = pathBooster;
        activePathBoosterRemainingTime = 4;
    }

    public void UpdatePathBoosters()
    {
        // update regular booster

        if (pathBoosterTimer > 15)
        {
            // Random selection takes two passes. The first counts the eligible balls, meaning
            // those on the path (position >= 0), not exploding and not inserting. The second walks
            // the same balls in the same order to reach the chosen one. With 5 eligible balls,
            // Random.Range(0, 5) returns 0 to 4.
            int ballsCount = 0;
            foreach (var ball in GetAllBalls())
            {
                if (ball.pathPosition >= 0
                &&  ball.IsExploding == false
                &&  ball.isInserting == false)
                {
                    ballsCount += 1;
                }
            }

            // With no eligible balls, no ball matches in the second pass, so no booster is given,
            // but the timer still resets.
            int randomItemIndex = Random.Range(0, ballsCount);
            int i = 0;

            foreach (var ball in GetAllBalls())
            {
                if (ball.pathPosition >= 0
                &&  ball.IsExploding == false
                &&  ball.isInserting == false)
                {
                    if (i != randomItemIndex)
                    {
                        i++;
                    }
                    else
                    {
                        // The integer Random.Range excludes its upper bound, so only the enum
                        // values with underlying numbers 0, 1 and 2 can be picked.
                        PathBoosterType boosterType = (PathBoosterType)Random.Range(0, 3);
                        ball.SetPathBooster(boosterType);
                        break;
                    }
                }
            }

            pathBoosterTimer = 0;
        }

        pathBoosterTimer += Time.deltaTime;

        // update active booster

        if (activePathBooster != null)
        {
            // Expiry is checked before the decrement. The booster therefore lasts until the
            // remaining time has already gone below zero, which is about 4 seconds plus one frame.
            if (activePathBoosterRemainingTime < 0)
            {
                activePathBooster = null;
            }
            activePathBoosterRemainingTime -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Order per frame: paths move first, then fired balls are tested against the new ball
    /// positions, then boosters update, then the clear check runs.
    /// </summary>
    public void Update()
    {
        // Update all of the ball paths

        foreach (var levelPath in this.levelPaths)
        {
            levelPath.Update();
        }

        // Update firedBalls

        List<FiredBallData> explodedBalls = new List<FiredBallData>();

        // Finished balls are gathered into a separate list because removing from a HashSet while
        // enumerating it throws.
        foreach (var firedBall in this.firedBalls)
        {
            if (!UpdateFiredBall(firedBall))
            {
                explodedBalls.Add(firedBall);
            }
        }

        foreach (var explodedBall in explodedBalls)
        {
            firedBalls.Remove(explodedBall);
        }

        UpdatePathBoosters();

        // Update for finishing the level

        if (LevelController.Instance.LevelCleared == false)
        {
            // The level counts as cleared only if every path reports cleared; with no paths at all
            // it counts as cleared at once.
            bool levelJustCleared = true;

            foreach (var levelPath in levelPaths)
            {
                if (levelPath.IsCleared == false)
                {
                    levelJustCleared = false;
                }
            }

            if (levelJustCleared)
            {
                // Send event

                List<List<Vector2>> remainingPaths = new List<List<Vector2>>();
                // The remaining path points are passed in the same order as levelPaths.
                foreach (var levelPath in this.levelPaths)
                {
                    remainingPaths.Add(levelPath.GetRemainingPathPoints());
                }

                LevelController.Instance.LevelClearedEvent(remainingPaths);
            }
        }
    }

    public void HandleBallFired(FiredBallData firedBall)
    {
        firedBalls.Add(firedBall);
    }

    /// <summary>
    /// Sweeps the ball's movement for this frame as a stadium of width Ball.Width. It tests this
    /// shape against every visible path ball and every active obstacle, and keeps only the nearest
    /// hit by scalarPos. The response to that hit is stored in explodeAction and runs once after
    /// all tests, so only the earliest collision acts. Returns false when the ball is used up (it
    /// hit something or left the screen) so Update drops it from the set.
    /// </summary>
    private bool UpdateFiredBall(FiredBallData firedBall)
    {
        Ball ball = firedBall.ball;

        // Determine if it will collide anywhere in its path

        Vector2 ballPos = ball.Position;
        Vector2 ballDir = firedBall.direction;
        float travelDist = FiredBallData.speed * Time.deltaTime;
        Vector2 potentialNewPosition = ballPos + ballDir * travelDist;

        // Starting at infinity lets the first hit found always win, and later hits replace it only
        // if strictly nearer.
        float earliestCollisionPosition = float.PositiveInfinity;

        System.Action explodeAction = null;

        foreach (var levelPath in levelPaths)
        {
            foreach (var other in levelPath.GetAllBalls())
            {
                // Balls that are underground, being inserted or already exploding cannot be hit.
                if (!other.GetIsUnderground()
                &&  !other.isInserting
                &&  !other.IsExploding
                &&  other.GetCollider().CollidesWithStadium(ballPos, ballDir, travelDist, Ball.Width, out var hit))
                {
                    if (hit.scalarPos < earliestCollisionPosition)
                    {
                        earliestCollisionPosition = hit.scalarPos;

                        BallColor ballColor = firedBall.ball.ballColor;
                        // A fired booster ball triggers its booster effect on the ball it hits.
                        // Any other ball is inserted into the path next to the hit ball.
                        if (ballColor.type == BallType.Booster
                        &&  BallColors.i.GetBoosterByBallColor(ballColor) == BoosterType.Destroyer)
                        {
                            // Destroyer ball

                            explodeAction = () =>
                            {
                                HandleDestroyerBooster(firedBall, other);
                            };
                        }
                        else if (ballColor.type == BallType.Booster
                        &&  BallColors.i.GetBoosterByBallColor(ballColor) == BoosterType.ColorDestroyer)
                        {
                            // Color destroyer ball

                            explodeAction = () =>
                            {
                                HandleColorDestroyerBooster(firedBall, other);
                            };
                        }
                        else if (ballColor.type == BallType.Booster
                        &&  BallColors.i.GetBoosterByBallColor(ballColor) == BoosterType.Bomb)
                        {
                            // Bomb ball

                            explodeAction = () =>
                            {
                                HandleBombBooster(firedBall, other);
                            };
                        }
                        else
                        {
                            // Ordinary ball insertion

                            explodeAction = () =>
                            {
                                levelPath.InsertFiredBall(firedBall, other);
                            };
                        }
                    }
                }
            }
        }

        // Obstacles are tested after balls with a strict <, so on an exact tie in distance the
        // ball hit is kept.
        foreach (var obstacleCollider in gameBoardResult.obstacleColliders)
        {
            // Inactive obstacle objects are skipped.
            if (obstacleCollider.gameObject.activeInHierarchy
            && obstacleCollider.CollidesWithStadium(ballPos, ballDir, travelDist, Ball.Width, out CustomCollider.Hit hit))
            {
                if (hit.scalarPos < earliestCollisionPosition)
                {
                    earliestCollisionPosition = hit.scalarPos;

                    // The ball is moved to the contact point along its direction before it
                    // explodes, so it does not stop short or pass into the obstacle.
                    Vector2 finalPosition = ballPos + ballDir * hit.scalarPos;

                    explodeAction = () =>
                    {
                        ball.Position = finalPosition;
                        ball.Explode(true);
                        // Obstacles tagged with a seashell let that component handle the hit; all
                        // other obstacles just play the obstacle sound.
                        var seashellObj = obstacleCollider.GetAdditionalData("seashell");
                        if (seashellObj != null)
                        {
                            (seashellObj as GameObject).GetComponent<Seashell>().HandleBoosterHit();
                        }
                        else 
                        {
                            Managers.SoundManager.PlayObstacleHitClip();
                        }
                    };
                }
            }
        }

        if (explodeAction != null)
        {
            explodeAction();
            return false;
        }
        else
        {
            // With no hit, the ball advances the full distance for this frame.
            ball.Position = potentialNewPosition;

            Vector3 screenPos = cam.WorldToScreenPoint(ball.transform.position);

            // The ball is reclaimed once it is more than 100 pixels outside any screen edge.
            if (screenPos.x < -100 || screenPos.x > Screen.width+100
            ||  screenPos.y < -100 || screenPos.y > Screen.height+100)
            {
                ball.Reclaim();
                return false;
            }

            return true;
        }

    }

    /// <summary>
    /// Explodes every above-ground, non-exploding ball that lies in front of the ray origin and
    /// within Ball.Width / 2 + 0.5 of the ray's line.
    /// </summary>
    public void HandleLaserBooster(Ray ray)
    {
        var numKills = 0;
        foreach (var ball in GetAllBalls())
        {
            if (ball.GetIsUnderground() == false
                && ball.IsExploding == false)
            {
                var p = ball.GetPosition();
                // Test if p - o is in the same direction as d
                if (Vector2.Dot(p - (Vector2)ray.origin, ray.direction) < 0) continue;
                // Test if p is < r from the line l(x) = o + td

                var radiusTest = Vector3.Cross(ray.direction, (Vector3)p - ray.origin).magnitude;

                if (radiusTest < Ball.Width * 0.5f + 0.5f)
                {
                    ball.Explode();
                    numKills += 1;
                }

            }
        }

        // The match sound plays only if at least one ball was destroyed.
        if (numKills > 0)
        {
            Managers.SoundManager.PlayMatch3Clip();
            
        }
    }

    private void HandleDestroyerBooster(FiredBallData firedBall, BallDriver hitBall)
    {
        // Destroy the stopper ball
        firedBall.ball.Explode(true);
        // Only the single ball that was hit is destroyed, along with the fired ball itself.
        hitBall.Explode();

        Managers.SoundManager.PlayMatch3Clip();
        Managers.SoundManager.PlayBombClip();
    }

    private void HandleColorDestroyerBooster(FiredBallData firedBall, BallDriver hitBall)
    {
        // Destroy the stopper ball
        firedBall.ball.Explode(true);

        // Destroy all balls of the same color as the hit ball
        BallColor color = hitBall.GetColor();
        // The search covers every path, so matching balls on other paths explode too. The hit ball
        // itself is included.
        foreach (var ball in GetAllBalls())
        {
            if (ball.GetColor() == color)
            {
                ball.Explode();
            }
        }

        Managers.SoundManager.PlayMatch3Clip();
    }

    private void HandleBombBooster(FiredBallData firedBall, BallDriver hitBall)
    {
        // Destroy the stopper ball
        firedBall.ball.Explode(true);

        // Destroy all balls nearby the hit ball

        foreach (var ball in GetAllBalls())
        {
            // The radius is 4 world units around the hit ball. The hit ball is included because
            // its distance is 0.
            if (Vector2.Distance(ball.GetPosition(), hitBall.GetPosition()) < 4)
            {
                ball.Explode();
            }
        }

        Managers.SoundManager.PlayMatch3Clip();
        Managers.SoundManager.PlayBombClip();
    }

    /// <summary>
    /// Iterates lazily, path by path in list order. levelPaths is read when enumeration starts, not
    /// when this method is called.
    /// </summary>
    public IEnumerable<BallDriver> GetAllBalls()
    {
        foreach (var levelPath in levelPaths)
        {
            foreach (var x in levelPath.GetAllBalls())
            {
                yield return x;
            }
        }
    }
}
