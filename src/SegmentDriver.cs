/*
 * Moves chains of balls along a level path each frame. A LevelPathDriver keeps a linked list of
 * segments ordered by path position and headed by a ball-less NullSegmentDriver. Each segment owns
 * a linked run of balls between two sentinel elements, ordered from lowest to highest path
 * position. PushingSegmentDriver drives the chain nearest the path start forward and spawns balls
 * behind it. StationarySegmentDriver waits until the segment behind catches up, or, on a colour
 * match across the gap, turns into a ReverseSegmentDriver that rolls back and merges, possibly
 * exploding balls with a growing combo count. LevelPathDriver.Update runs the segments in list
 * order, checks for failure, then maps every path position to board coordinates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base for one run of touching balls. Segments form a doubly linked list, and each keeps its balls
/// in a doubly linked element list bracketed by two sentinels, so FirstBall and LastBall are the
/// elements just inside the sentinels and read as null when the neighbour is a sentinel.
/// </summary>
public abstract class SegmentDriver
{
    public SegmentDriver previousSegment;
    public SegmentDriver nextSegment;
    public SegmentElement firstElement;
    public SegmentElement lastElement;
    /// <summary>
    /// Set when the segment is unlinked or replaced; its own previousSegment and nextSegment are
    /// left as they were, which lets a loop that is walking the list continue past it.
    /// </summary>
    public bool IsRemoved;
    /// <summary>
    /// The two sentinels start linked to each other, giving an empty segment.
    /// </summary>
    protected SegmentDriver()
    {
        firstElement = new NullSegmentElement();
        lastElement = new NullSegmentElement();
        firstElement.next = lastElement;
        lastElement.previous = firstElement;
    }
    /// <summary>
    /// Adopts an existing chain of balls by rewiring only its two ends, so the balls between
    /// firstBall and lastBall must already be linked to each other; the ends stop pointing at any
    /// earlier sentinels.
    /// </summary>
    protected SegmentDriver(BallDriver firstBall, BallDriver lastBall) : this()
    {
        firstElement.next = firstBall;
        firstBall.previous = firstElement;
        lastElement.previous = lastBall;
        lastBall.next = lastElement;
    }
    public virtual void Update() { }
    public BallDriver FirstBall => firstElement.next as BallDriver;
    public BallDriver LastBall => lastElement.previous as BallDriver;
    /// <summary>
    /// Splices this segment in directly after otherSegment, which must not be null.
    /// </summary>
    public void PutAfterSegment(SegmentDriver otherSegment)
    {
        previousSegment = otherSegment;
        nextSegment = otherSegment.nextSegment;
        previousSegment.nextSegment = this;
        if (nextSegment != null)
            nextSegment.previousSegment = this;
    }
    /// <summary>
    /// Unlinks this segment; previousSegment must be set, so the list head cannot be removed this
    /// way.
    /// </summary>
    public void RemoveSegment()
    {
        previousSegment.nextSegment = nextSegment;
        if (nextSegment != null)
            nextSegment.previousSegment = previousSegment;
        IsRemoved = true;
    }
    /// <summary>
    /// Puts newSegment in this segment's place in the list; when this was the tail, newSegment
    /// keeps whatever nextSegment it already had.
    /// </summary>
    public void SwitchToSegment(SegmentDriver newSegment)
    {
        previousSegment.nextSegment = newSegment;
        newSegment.previousSegment = previousSegment;
        if (nextSegment != null)
        {
            nextSegment.previousSegment = newSegment;
            newSegment.nextSegment = nextSegment;
        }
        IsRemoved = true;
    }
    /// <summary>
    /// Advances every ball by moveLength, walking from the lowest path position up. Each inserting
    /// ball moves itself by half its growth this frame and adds the full growth to the push carried
    /// by every later ball, so the newcomer opens a gap centred on itself. Booster timers tick here
    /// too, which is why callers invoke this even with a zero move.
    /// </summary>
    public void UpdateBalls(float moveLength)
    {
        var morePushOffset = moveLength;
        foreach (var ball in GetBalls())
        {
            if (ball.isInserting)
            {
                var deltaTime = Time.deltaTime;
                var isLastInsertingFrame = false;
                // An insertion may finish mid-frame: with progress 0.9 a tenth of
                // insertionDuration remains, and if that is no more than the frame time the step
                // is clipped to that remainder, so the ball grows by exactly what is left.
                var insertionTimeOffset = (1 - ball.insertionProgress) * BallDriver.insertionDuration;
                if (insertionTimeOffset <= Time.deltaTime)
                {
                    deltaTime = insertionTimeOffset;
                    isLastInsertingFrame = true;
                }
                ball.pathPosition += morePushOffset + deltaTime * BallDriver.insertionSpeed * 0.5f;
                ball.insertionProgress += deltaTime / BallDriver.insertionDuration;
                morePushOffset += deltaTime * BallDriver.insertionSpeed;
                if (isLastInsertingFrame)
                {
                    // Progress is pushed past 1 once the insertion ends; the landed ball then
                    // tries to explode its same-colour run with combo length 1, or a special ball
                    // triggers its ability.
                    ball.insertionProgress = 2f;
                    var color = ball.GetColor().type;
                    if (color == BallType.Normal)
                        ball.ExplodeIntervalIfColorMatches(1);
                    else if (color == BallType.SpecialBooster)
                        ball.HandleColorAbilityBall();
                }
            }
            else
            {
                ball.pathPosition += morePushOffset;
            }
            if (ball.pathBooster.HasValue)
            {
                // Blinking starts once less than 3.3 seconds remain, and the booster is removed
                // once the timer goes negative.
                ball.pathBoosterRemainingTime -= Time.deltaTime;
                if (ball.pathBoosterRemainingTime < 3.3f && !ball.IsPathBoosterBlinking)
                    ball.StartPathBoosterBlinking();
                if (ball.pathBoosterRemainingTime < 0f)
                    ball.RemovePathBooster();
            }
        }
    }
    /// <summary>
    /// Positive when this segment's first ball intrudes into the previous segment's last ball: a
    /// previous last ball at 5.0 and a first ball at 5.8, both 1 wide, give 5.5 − 5.3 = 0.2. Both
    /// segments must hold balls.
    /// </summary>
    public float GetOverlapWithPrevious()
    {
        var previousP = previousSegment.LastBall.pathPosition + previousSegment.LastBall.ApparentWidth * 0.5f;
        var newP = FirstBall.pathPosition - FirstBall.ApparentWidth * 0.5f;
        return previousP - newP;
    }
    protected void HandleFinishedExplosions() => HandleFinishedExplosions(RemoveSegment);
    /// <summary>
    /// Removes only the first finished run of exploded balls per call. Balls after the run move
    /// into a new StationarySegmentDriver placed directly after this one, with a combo length one
    /// higher than the run's. This segment is then cut off before the run, and OnSegmentEmpty runs
    /// if nothing is left.
    /// </summary>
    protected void HandleFinishedExplosions(Action OnSegmentEmpty)
    {
        var finishedIntervals = GetFirstFinishedExplosion();
        if (!finishedIntervals.HasValue)
            return;
        var (first, last) = finishedIntervals.Value;
        SegmentElement elem = first;
        while (elem is BallDriver ball && elem != last.next)
        {
            ball.RemoveBall();
            // Each removed ball that carried a path booster activates it.
            if (ball.pathBooster is { } pathBoosterType)
                LevelController.Instance.UsePathBooster(pathBoosterType);
            elem = ball.next;
        }
        // Read before the run is dropped; the next combo in the chain counts one higher.
        var prevComboLength = last.explosionComboLength;
        if (last.next is BallDriver firstUnexploded)
        {
            // LastBall is read here, before this segment's end is rewired below; after that
            // rewiring it would point at the ball before the run.
            var newSegment = new StationarySegmentDriver(firstUnexploded, LastBall);
            newSegment.PutAfterSegment(this);
            newSegment.SetPossibleComboLength(prevComboLength + 1);
        }
        else
        {
            // With no balls after the run, a stationary segment next in the list inherits the
            // raised combo length instead.
            if (nextSegment is StationarySegmentDriver nextSegmentAsStationary)
                nextSegmentAsStationary.SetPossibleComboLength(prevComboLength + 1);
            // so finished combos can be counted when one combo also ends the level.
            // otherwise it would register later above.
            else if (prevComboLength > 1)
                LevelController.Instance.ComboEndedEvent(prevComboLength);
        }

        // first.previous is either the ball before the run or the firstElement sentinel; in the
        // latter case the segment is now empty.
        var nextElem = first.previous;
        nextElem.next = lastElement;
        lastElement.previous = nextElem;

        if (firstElement.next == lastElement)
            OnSegmentEmpty();
    }
    /// <summary>
    /// Returns the first maximal run of consecutive exploded balls, but only once a non-exploded
    /// element follows it. The lastElement sentinel counts as such an element, so a run reaching
    /// the segment's end is found too. Returns null when no ball has exploded.
    /// </summary>
    private (BallDriver first, BallDriver last)? GetFirstFinishedExplosion()
    {
        BallDriver firstExploded = null, lastExploded = null;
        foreach (var elem in GetElems())
        {
            var ball = elem as BallDriver;
            if (ball != null && ball.IsExploded)
            {
                if (firstExploded == null)
                    firstExploded = ball;
                lastExploded = ball;
            }
            else if (firstExploded != null)
            {
                return (firstExploded, lastExploded);
            }
        }
        return null;
    }
    /// <summary>
    /// Walks the element chain from the firstElement sentinel, following next links until one is
    /// null.
    /// </summary>
    IEnumerable<SegmentElement> GetElems()
    {
        for (var elem = firstElement; elem != null; elem = elem.next)
            yield return elem;
    }
    public IEnumerable<BallDriver> GetBalls()
    {
        foreach (var e in GetElems())
            if (e is BallDriver b)
                yield return b;
    }
}

/// <summary>
/// Head of the segment list: it owns no balls, and segment code checks for this type rather than
/// for a null previousSegment.
/// </summary>
public class NullSegmentDriver : SegmentDriver
{
    public LevelPathDriver levelPath;
    public NullSegmentDriver(LevelPathDriver levelPath) : base()
    {
        this.levelPath = levelPath;
    }
}
/// <summary>
/// Segment that drives its balls forward along the path and, while the level allows, keeps spawning
/// balls behind its first one.
/// </summary>
public class PushingSegmentDriver : SegmentDriver
{
    public static readonly float normalSpeed = 0.8f;
    public static readonly float endingSpeed = 0.30f;
    public static readonly float restDuration = 0.1f;
    public static readonly float accelerationRate = 1f;

    public static readonly float initializingSpeed = 10f;
    /// <summary>
    /// The initializing speed of 10 falls at 25 per second, so dropping to zero would take 0.4
    /// seconds.
    /// </summary>
    public static readonly float initializingDecelerationRate = initializingSpeed / 0.4f;
    LevelPathData levelPath;
    Func<PathBoosterType?> GetActivePathBooster;
    bool shouldInitializeLevel;
    bool levelInitialized = false;
    float speed = 0f;
    /// <summary>
    /// Starting segment: begins at the fast initializing speed scaled by speedCoefficient and seeds
    /// one ball at position 0.
    /// </summary>
    public PushingSegmentDriver(LevelPathData levelPath, Func<PathBoosterType?> GetActivePathBooster) : base()
    {
        this.levelPath = levelPath;
        this.GetActivePathBooster = GetActivePathBooster;
        shouldInitializeLevel = true;
        speed = initializingSpeed * levelPath.speedCoefficient;
        CreateNewBall();
    }
    /// <summary>
    /// Takes over an existing chain. Speed starts at 0 and ramps to the target at accelerationRate,
    /// e.g. 0.8 seconds to reach 0.8 with a coefficient of 1.
    /// </summary>
    public PushingSegmentDriver(BallDriver firstBall, BallDriver lastBall, LevelPathData levelPath, Func<PathBoosterType?> GetActivePathBooster) : base(firstBall, lastBall)
    {
        this.levelPath = levelPath;
        this.GetActivePathBooster = GetActivePathBooster;
    }
    /// <summary>
    /// Inserts a ball right after the firstElement sentinel, making it the new first ball behind
    /// the rest.
    /// </summary>
    private void CreateNewBall(float pathPosition = 0)
    {
        var newBall = new BallDriver(pathPosition, null);
        newBall.PutAfterElement(firstElement);
        LevelController.Instance.BallCreatedEvent(newBall, levelPath.index);
    }
    /// <summary>
    /// Runs when explosions empty the segment: a fresh ball keeps it alive while spawning
    /// continues, otherwise it leaves the list.
    /// </summary>
    void HandleSegmentEmpty()
    {
        if (LevelController.Instance.ShouldCreateNewBalls(levelPath.index))
            CreateNewBall();
        else
            RemoveSegment();
    }
    /// <summary>
    /// Each frame: pick a target speed, ease speed toward it, apply any path booster, move the
    /// balls, fill the gap at the path start with new balls, then clear one finished explosion.
    /// </summary>
    public override void Update()
    {
        // Past 80% of the path length the target falls from 0.8 to 0.3, both scaled by
        // speedCoefficient.
        var isEndingPhase = LastBall.pathPosition >= levelPath.Length * 0.8f;
        var currentSpeed = levelPath.speedCoefficient * (isEndingPhase ? endingSpeed : normalSpeed);
        // During the opening rush, speed holds until the last ball passes 10% of the path, then
        // falls at initializingDecelerationRate. Once it reaches the target, the easing branches
        // below take over for the rest of the level.
        if (shouldInitializeLevel && !levelInitialized)
        {
            // decelerate quicker at first, so balls don't rush by much
            if (LastBall.pathPosition >= levelPath.Length * 0.1f)
                speed -= initializingDecelerationRate * Time.deltaTime;
            if (speed <= currentSpeed)
            {
                speed = currentSpeed;
                levelInitialized = true;
            }
        }
        else if (speed > currentSpeed)
        {
            // Easing moves speed toward the target by at most accelerationRate per second and
            // never overshoots it.
            speed = Mathf.Max(currentSpeed, speed - accelerationRate * Time.deltaTime);
        }
        else if (speed < currentSpeed)
        {
            speed = Mathf.Min(currentSpeed, speed + accelerationRate * Time.deltaTime);
        }
        var actualSpeed = speed;
        // Boosters only change the speed applied this frame, not the stored speed, so movement
        // resumes smoothly afterwards. Reverse uses normalSpeed without speedCoefficient.
        if (GetActivePathBooster() == PathBoosterType.Slow)
        {
            actualSpeed *= 0.25f;
        }
        else if (GetActivePathBooster() == PathBoosterType.Pause)
        {
            actualSpeed = 0;
        }
        else if (GetActivePathBooster() == PathBoosterType.Reverse)
        {
            actualSpeed = -normalSpeed;
        }
        UpdateBalls(actualSpeed * Time.deltaTime);
        // Spawns one ball per width of free space: with a first ball at 2.3 widths, balls appear
        // at 1.3 and then 0.3 widths, and the loop stops because 0.3 is not above one width.
        while (FirstBall.pathPosition > Ball.Width && LevelController.Instance.ShouldCreateNewBalls(levelPath.index))
            CreateNewBall(FirstBall.pathPosition - Ball.Width);

        HandleFinishedExplosions(HandleSegmentEmpty);
    }
}
/// <summary>
/// Segment that stays put unless the segment behind it catches up, and that decides whether the gap
/// behind it closes by rolling back.
/// </summary>
public class StationarySegmentDriver : SegmentDriver
{
    /// <summary>
    /// Combo length handed over by whoever created this segment; it counts in the next Update only
    /// and is then reset to 2.
    /// </summary>
    int possibleComboLength = 2;
    public StationarySegmentDriver(BallDriver firstBall, BallDriver lastBall) : base(firstBall, lastBall) { }
    public void SetPossibleComboLength(int possibleComboLength)
    {
        this.possibleComboLength = possibleComboLength;
    }
    public bool IsAfterFirstUpdate { get; private set; }
    /// <summary>
    /// A positive overlap means the previous segment pushed into this one. This segment then moves
    /// forward by the overlap, clears one finished explosion, joins its balls onto the previous
    /// segment's chain and leaves the list. Otherwise it only updates in place.
    /// </summary>
    public override void Update()
    {
        bool movedWithPrevious = false;
        if (!(previousSegment is NullSegmentDriver))
        {
            var overlap = GetOverlapWithPrevious();
            if (overlap > 0)
            {
                UpdateBalls(overlap);
                HandleFinishedExplosions();
                movedWithPrevious = true;
                if (!IsRemoved)
                {
                    // connect the two segments in order to track them together as one
                    var prevLastElem = previousSegment.LastBall;
                    var firstElem = FirstBall;
                    var lastElem = LastBall;
                    prevLastElem.next = firstElem;
                    firstElem.previous = prevLastElem;
                    lastElem.next = previousSegment.lastElement;
                    previousSegment.lastElement.previous = lastElem;
                    RemoveSegment();
                }
            }
        }
        if (!movedWithPrevious)
        {
            // A zero move still advances insertion and booster timers.
            UpdateBalls(0);
            HandleFinishedExplosions();
        }
        // When the balls on both sides of the gap share a colour, the segment becomes a
        // ReverseSegmentDriver carrying the combo length.
        if (!IsRemoved && !(previousSegment is NullSegmentDriver)
            && previousSegment.LastBall.GetColor() == FirstBall.GetColor())
        {
            SwitchToSegment(new ReverseSegmentDriver(FirstBall, LastBall, possibleComboLength));
        }
        else if (!IsAfterFirstUpdate && possibleComboLength > 2)
        {
            // Otherwise, on the first update, a raised combo length ends here and is reported one
            // lower, so a length of 3 reports a combo of 2.
            LevelController.Instance.ComboEndedEvent(possibleComboLength - 1);
        }
        possibleComboLength = 2;
        IsAfterFirstUpdate = true;
    }
}
/// <summary>
/// Segment that rolls back toward the previous segment and absorbs it on contact, checking the
/// junction for a colour match that explodes with the current combo length.
/// </summary>
public class ReverseSegmentDriver : SegmentDriver
{
    static readonly float speedBeforeCollision = 10;
    static readonly float speedAfterCollision = 3.5f;
    static readonly float durationAfterCollision = 0.18f;
    bool hasCausedExplosion = false;
    /// <summary>
    /// Negative until the first contact, then counts the seconds since it.
    /// </summary>
    float timeAfterCollision = -1;
    public ReverseSegmentDriver(BallDriver firstBall, BallDriver lastBall, int comboLength) : base(firstBall, lastBall)
    {
        this.comboLength = comboLength;
    }
    public int comboLength;
    public bool HasCollided => timeAfterCollision >= 0;
    public override void Update()
    {
        // Rolls back at 10 per second before contact and 3.5 after, so it keeps pressing against
        // the absorbed balls.
        UpdateBalls(-(HasCollided ? speedAfterCollision : speedBeforeCollision) * Time.deltaTime);
        HandleFinishedExplosions();

        if (!IsRemoved)
        {
            float overlap;
            // Repeats because, after one segment is absorbed, the one behind it may overlap too.
            while (!(previousSegment is NullSegmentDriver) && (overlap = GetOverlapWithPrevious()) > 0)
            {
                // The previous segment's balls shift back by the overlap so the two runs touch
                // exactly.
                foreach (var ball in previousSegment.GetBalls())
                    ball.pathPosition -= overlap;
                // The previous segment's balls are spliced in front of this one's and take this
                // segment's firstElement as their sentinel. The previous segment then leaves the
                // list, so previousSegment moves one step back.
                var firstBallBeforeMerge = FirstBall;
                FirstBall.previous = previousSegment.LastBall;
                previousSegment.LastBall.next = FirstBall;
                previousSegment.FirstBall.previous = firstElement;
                firstElement.next = previousSegment.FirstBall;
                previousSegment.RemoveSegment();
                // The ball that was first before the merge sits at the junction, and an explosion
                // there counts as a combo.
                if (firstBallBeforeMerge.ExplodeIntervalIfColorMatches(comboLength))
                {
                    LevelController.Instance.ComboEvent(comboLength);
                    hasCausedExplosion = true;
                }
                if (!HasCollided)
                    timeAfterCollision = 0;
            }
            if (HasCollided)
            {
                // After contact it waits 0.18 seconds per combo step beyond the first before
                // settling as a stationary segment, e.g. 0.36 seconds for a combo length of 3.
                if (timeAfterCollision > durationAfterCollision * (comboLength - 1))
                {
                    SwitchToSegment(new StationarySegmentDriver(FirstBall, LastBall));
                    // A raised combo that produced no explosion ends here and is reported one
                    // lower.
                    if (!hasCausedExplosion && comboLength > 2)
                    {
                        LevelController.Instance.ComboEndedEvent(comboLength - 1);
                    }
                }
                timeAfterCollision += Time.deltaTime;
            }
        }
    }
}
/// <summary>
/// Moves back and forth between startPathPosition and endPathPosition, reflecting any overshoot:
/// with a range of 2 to 5, a step from 4.9 to 5.2 lands at 4.8 and turns around.
/// </summary>
public class TeethObstacleDriver
{
    public TeethObstacleDriver(GameObject obj, float startPathPosition, float endPathPosition, float speed)
    {
        this.obj = obj;
        this.startPathPosition = startPathPosition;
        this.endPathPosition = endPathPosition;
        pathPosition = startPathPosition;
        this.speed = speed;
    }
    public float pathPosition;
    public float startPathPosition;
    public float endPathPosition;
    public float speed;
    public GameObject obj;
    /// <summary>
    /// +1 moves toward endPathPosition and −1 toward startPathPosition.
    /// </summary>
    float speedCoefficient = 1f;
    public void Update()
    {
        pathPosition += speedCoefficient * speed * Time.deltaTime;
        if (pathPosition < startPathPosition)
        {
            pathPosition = startPathPosition + (startPathPosition - pathPosition);
            speedCoefficient = 1;
        }
        if (pathPosition > endPathPosition)
        {
            pathPosition = endPathPosition - (pathPosition - endPathPosition);
            speedCoefficient = -1;
        }
    }
}
/// <summary>
/// Owns one path's segment list, starting from nullSegment, and its teeth obstacles, and turns
/// their path positions into board positions.
/// </summary>
public class LevelPathDriver
{
    public static readonly float speedAfterFailure = 20f;
    public static readonly float spawnZoneLength = 0.30f;
    LevelPathData levelPathData;
    Func<PathBoosterType?> GetActivePathBooster;
    SegmentDriver nullSegment;
    List<TeethObstacleDriver> teethObstacles;
    float lastBallPathPosition;
    /// <summary>
    /// Sets up the list as nullSegment followed by one pushing segment. It creates one obstacle
    /// driver per edge pair, with object, start and speed taken from the pair's first edge, then
    /// places everything once.
    /// </summary>
    public LevelPathDriver(LevelPathData levelPathData, GameBoard.LoadLevelResult gameBoardResult, Func<PathBoosterType?> GetActivePathBooster)
    {
        this.levelPathData = levelPathData;
        this.GetActivePathBooster = GetActivePathBooster;
        nullSegment = new NullSegmentDriver(this);
        var pushingSegment = new PushingSegmentDriver(levelPathData, GetActivePathBooster);
        pushingSegment.PutAfterSegment(nullSegment);

        teethObstacles = new List<TeethObstacleDriver>();
        foreach (var pair in levelPathData.teethObstacleEdgePairs)
        {
            var obj = gameBoardResult.teethObstacleObjs[pair.Item1];
            var obstacle = new TeethObstacleDriver(
                    obj,
                    pair.Item1.pathPosition,
                    pair.Item2.pathPosition,
                    pair.Item1.teethSpeed);
            teethObstacles.Add(obstacle);
        }
        RecalculatePositions();
    }
    bool initialized;
    float time = 0;
    /// <summary>
    /// Waits until LevelDriver.initialDelay has passed. While playing, the head segment is
    /// normalised first: a stationary head starts pushing, and a reverse head that has had no
    /// contact, with nothing behind it to hit, becomes stationary and keeps its combo length. Then
    /// every segment updates once in list order.
    /// </summary>
    public void Update()
    {
        if (time > LevelDriver.initialDelay && !initialized)
            initialized = true;
        time += Time.deltaTime;
        if (!initialized)
            return;

        if (LevelController.Instance.LevelFailed)
        {
            UpdateBallsAfterFailure();
        }
        else
        {
            var firstSegment = nullSegment.nextSegment;
            if (firstSegment is StationarySegmentDriver)
            {
                firstSegment.SwitchToSegment(
                    new PushingSegmentDriver(firstSegment.FirstBall, firstSegment.LastBall,
                    levelPathData, GetActivePathBooster));
            }
            else if (firstSegment is ReverseSegmentDriver firstSegmentAsReverse &&
                !firstSegmentAsReverse.HasCollided)
            {
                var newSegment = new StationarySegmentDriver(firstSegment.FirstBall, firstSegment.LastBall);
                firstSegment.SwitchToSegment(newSegment);
                newSegment.SetPossibleComboLength(firstSegmentAsReverse.comboLength);
            }
            SegmentDriver lastUpdatedSegment = nullSegment;
            // A segment created during this loop to replace another is skipped this frame, because
            // the replaced segment still points to its old nextSegment.
            for (var segment = nullSegment; segment != null; segment = segment.nextSegment)
            {
                segment.Update();
                lastUpdatedSegment = segment;
            }
            // merging two segments can remove all segments from nullSegment to lastUpdatedSegment
            if (lastUpdatedSegment.IsRemoved)
            {
                // Walks back over removed segments to a live one, then forward to the live tail.
                while (lastUpdatedSegment?.IsRemoved == true)
                    lastUpdatedSegment = lastUpdatedSegment.previousSegment;
                if (lastUpdatedSegment != null && !lastUpdatedSegment.IsRemoved)
                    while (lastUpdatedSegment.nextSegment?.IsRemoved == false)
                        lastUpdatedSegment = lastUpdatedSegment.nextSegment;
            }

            // The level fails when the last live segment's last ball passes the path end by more
            // than 0.15, unless collisions, a new segment's first update, insertions or explosions
            // are still pending.
            if (lastUpdatedSegment != null && !lastUpdatedSegment.IsRemoved &&
                lastUpdatedSegment.LastBall != null && lastUpdatedSegment.LastBall.pathPosition > levelPathData.Length + 0.15f)
            {
                bool shouldFail = true;
                // last segment is reverse -> collisions not yet completely executed
                if (lastUpdatedSegment is ReverseSegmentDriver)
                    shouldFail = false;
                // new segment can't create any balls until it could swing after first update
                else if (lastUpdatedSegment is StationarySegmentDriver lastSegmentAsStationary && !lastSegmentAsStationary.IsAfterFirstUpdate)
                    shouldFail = false;
                else
                    // some segment is still insering/exploding -> collisions/explosions not complete
                    foreach (var ball in lastUpdatedSegment.GetBalls())
                        if (ball.isInserting || ball.IsExploding)
                        {
                            shouldFail = false;
                            break;
                        }
                if (shouldFail)
                    LevelController.Instance.LevelFailedEvent();
            }
            // Remembered for GetRemainingPathPoints; when only nullSegment is left there is no
            // LastBall, and the stored value keeps its previous value.
            if (lastUpdatedSegment.LastBall != null)
                lastBallPathPosition = lastUpdatedSegment.LastBall.pathPosition;
        }
        // Obstacles and board positions keep updating after a failure too.
        foreach (var obstacle in teethObstacles)
            obstacle.Update();
        RecalculatePositions();
    }
    /// <summary>
    /// Samples the path once per unit from the last ball's position to the path end, e.g. 37.4,
    /// 38.4 and 39.4 for a length of 40. It returns an empty list once the last ball is beyond the
    /// end. Because the samples ascend, one enumerator steps forward through the line parts.
    /// </summary>
    public List<Vector2> GetRemainingPathPoints()
    {
        var remainingPathPositions = new List<float>();
        for (var i = lastBallPathPosition; i <= levelPathData.Length; i += 1)
            remainingPathPositions.Add(i);

        var positions = new List<Vector2>();
        using (var iter = levelPathData.GetLineParts().GetEnumerator())
        {
            iter.MoveNext();
            foreach (var pathPosition in remainingPathPositions)
            {
                while (pathPosition > iter.Current.Item2.pathPosition && iter.MoveNext()) { }
                var lineProgress = Mathf.InverseLerp(iter.Current.Item1.pathPosition, iter.Current.Item2.pathPosition, pathPosition);
                var pos = Vector2.Lerp(iter.Current.Item1.position, iter.Current.Item2.position, lineProgress);
                positions.Add(pos);
            }
        }
        return positions;
    }
    /// <summary>
    /// After a failure every ball runs forward at 20 per second, and any insertion ends at once.
    /// </summary>
    public void UpdateBallsAfterFailure()
    {
        foreach (var ball in GetAllBalls())
        {
            if (ball.isInserting)
                ball.insertionProgress = 2;
            ball.pathPosition += speedAfterFailure * Time.deltaTime;
        }
    }
    /// <summary>
    /// Positions balls and obstacles with a single forward pass over the line parts each. This
    /// relies on GetAllBalls yielding non-decreasing path positions; a ball behind the current part
    /// would be clamped to that part's start by InverseLerp.
    /// </summary>
    void RecalculatePositions()
    {
        using (var iter = levelPathData.GetLineParts().GetEnumerator())
        {
            iter.MoveNext();
            foreach (var ball in GetAllBalls())
            {
                while (ball.pathPosition > iter.Current.Item2.pathPosition && iter.MoveNext()) { }
                var lineProgress = Mathf.InverseLerp(iter.Current.Item1.pathPosition, iter.Current.Item2.pathPosition, ball.pathPosition);
                var pos = Vector2.Lerp(iter.Current.Item1.position, iter.Current.Item2.position, lineProgress);
                // An inserting ball is shifted sideways off the line by its perpendicularOffset.
                if (ball.isInserting)
                {
                    var lineDir = (iter.Current.Item2.position - iter.Current.Item1.position).normalized;
                    var lineDirPerp = new Vector2(-lineDir.y, lineDir.x);
                    pos += ball.perpendicularOffset * lineDirPerp;
                }
                ball.SetPosition(pos);
                // Balls at or below 0 or beyond the path length are hidden. The spawn fade ramps
                // linearly over the first 0.30 units, e.g. 0.5 at position 0.15.
                ball.SetIsVisible(ball.pathPosition > 0 && ball.pathPosition <= levelPathData.Length);
                ball.SetIsUnderground(iter.Current.Item1.isUnderpass && iter.Current.Item2.isUnderpass);
                ball.SetSpawningProgress(ball.pathPosition > spawnZoneLength ? 1f :
                    Mathf.Lerp(0f, 1f, ball.pathPosition / spawnZoneLength));
            }
        }
        if (teethObstacles.Count > 0)
        {
            using (var iter = levelPathData.GetLineParts().GetEnumerator())
            {
                iter.MoveNext();
                foreach (var obstacle in teethObstacles)
                {
                    // prevLine is filled only when this obstacle's own search steps past a part;
                    // otherwise the angle comes from the current part alone.
                    ValueTuple<LevelLinePointData, LevelLinePointData> prevLine = default;
                    var currLine = iter.Current;
                    while (obstacle.pathPosition > currLine.Item2.pathPosition && iter.MoveNext())
                    {
                        prevLine = currLine;
                        currLine = iter.Current;
                    }
                    var lineProgress = Mathf.InverseLerp(currLine.Item1.pathPosition, currLine.Item2.pathPosition,
                        obstacle.pathPosition);
                    var pos = Vector2.Lerp(currLine.Item1.position, currLine.Item2.position, lineProgress);
                    obstacle.obj.transform.localPosition = pos.WithZ(-4f);
                    // The heading is blended from the previous part's angle to the current one
                    // across the part, so the obstacle turns gradually at corners.
                    var currAngle = Vector2.SignedAngle(currLine.Item2.position - currLine.Item1.position, Vector2.down);
                    var prevAngle = prevLine.Item1 == null ? currAngle :
                        Vector2.SignedAngle(prevLine.Item2.position - prevLine.Item1.position, Vector2.down);
                    obstacle.obj.transform.localEulerAngles = Vector3.back * Mathf.LerpAngle(prevAngle, currAngle, lineProgress);
                }
            }
        }
    }
    /// <summary>
    /// Adds a fired ball next to the ball it hit, on whichever side it came from.
    /// </summary>
    public void InsertFiredBall(FiredBallData firedBall, BallDriver hitBall)
    {
        firedBall.ball.ZPos = 0;
        // where to add new ball
        Vector2 lineDir = Vector2.zero;
        var penetration = 0f;
        // line penetration, or where the ball would be if it was shot ignoring the edge
        foreach (var linePair in levelPathData.GetLineParts())
        {
            if (hitBall.pathPosition <= linePair.Item2.pathPosition)
            {
                lineDir = (linePair.Item2.position - linePair.Item1.position).normalized;
                var projDist = Vector2.Dot(firedBall.ball.Position - linePair.Item1.position, lineDir);
                var projPos = linePair.Item1.position + lineDir * projDist;
                penetration = Mathf.Min((firedBall.ball.Position - projPos).magnitude,
                    Ball.Width * 0.7f);
                if (Vector3.Cross(linePair.Item2.position - linePair.Item1.position,
                    firedBall.ball.Position - linePair.Item1.position).z < 0)
                    penetration *= -1f;
                break;
            }
        }
        // Compares the fired ball's distance to points half a width ahead of and behind the hit
        // ball along the line. Nearer the point ahead, it goes after the hit ball, half a width
        // further along; otherwise it goes before, half a width back. If no part matched, lineDir
        // stays zero, both points coincide and the ball goes before.
        var cameToPathFrom = hitBall.GetPosition() + lineDir * Ball.Width * 0.5f;
        var cameToOtherPathFrom = hitBall.GetPosition() - lineDir * Ball.Width * 0.5f;
        var dist = (cameToPathFrom - firedBall.ball.Position).sqrMagnitude;
        var otherDist = (cameToOtherPathFrom - firedBall.ball.Position).sqrMagnitude;
        var insertedBall = new BallDriver(hitBall.pathPosition, firedBall, penetration);
        if (dist < otherDist)
        {
            insertedBall.pathPosition += Ball.Width * 0.5f;
            insertedBall.PutAfterBall(hitBall);
        }
        else
        {
            insertedBall.pathPosition -= Ball.Width * 0.5f;
            insertedBall.PutBeforeBall(hitBall);
        }
        LevelController.Instance.FiredBallAddedEvent(insertedBall);
        Managers.SoundManager.PlayObstacleHitClip();
    }
    /// <summary>
    /// True once the delay has passed and no segment follows nullSegment.
    /// </summary>
    public bool IsCleared => initialized && nullSegment.nextSegment == null;
    /// <summary>
    /// Yields balls segment by segment in list order, each segment's balls from first to last.
    /// </summary>
    public IEnumerable<BallDriver> GetAllBalls()
    {
        for (var segment = nullSegment; segment != null; segment = segment.nextSegment)
            foreach (var b in segment.GetBalls())
                yield return b;
    }
}
/// <summary>
/// A fired ball's Ball object and travel direction; speed is shared by all fired balls.
/// </summary>
public struct FiredBallData
{
    public static readonly float speed = 18f;
    public Ball ball;
    public Vector2 direction;
}
