/*
 * Wraps a pooled Ball as a node in an intrusive doubly linked list of segment elements. It tracks
 * the ball's distance along a path, a sideways insertion animation for fired balls, a timed path
 * booster and explosion state. A driver either adopts a given Ball or takes one from BallPool;
 * RemoveBall returns it to the pool, and the finalizer returns it otherwise. Match handling walks
 * previous/next over neighbouring balls and explodes the run, and each explosion reports a
 * combo-scaled multiplier to LevelController.
 */
using UnityEngine;

public class BallDriver : SegmentElement
{
    public Ball Debug_GetBallObj()
    {
        return ballObj;
    }
    
    public static float insertionDuration = 0.2f; // Has to be equal to GameBoard.insertionDuration
    /// <summary>
    /// A ball grows to its full width over insertionDuration, so with 0.2 s it covers five ball
    /// widths per second.
    /// </summary>
    public static float insertionSpeed = Ball.Width / insertionDuration;
    
    /// <summary>
    /// The default insertionProgress of 2 keeps spawned balls out of the inserting state; only the
    /// fired-ball constructor starts it at 0.
    /// </summary>
    public bool isInserting => insertionProgress < 1;
    
    private Ball ballObj;
    public float pathPosition;
    /// <summary>
    /// The offset shrinks linearly to zero as progress goes from 0 to 1. For example, progress 0.25
    /// with an initial offset of 2 gives 1.5, while ApparentWidth is then a quarter of Ball.Width.
    /// </summary>
    public float perpendicularOffset => isInserting ? (1 - insertionProgress) * initialPerpendicularOffset : 0;
    public float ApparentWidth => Ball.Width * ((isInserting) ? (insertionProgress) : 1);

    private float initialPerpendicularOffset;
    public float insertionProgress = 2; // Has to be >= 1 if this is not a firedBall in order to not be ignored in detecting balls possibly colliding after spawn

    public PathBoosterType? pathBooster = null;
    /// <summary>
    /// -1 means no booster is running; SetPathBooster starts it at 7 and RemovePathBooster puts it
    /// back to -1.
    /// </summary>
    public float pathBoosterRemainingTime = -1;
    
    public bool IsExploding = false; // For colorAbilityBall to not recursively explode itself and not explode colorAbilityBall-produced ball, because otherwise something weird happens

    public static float explosionMultiplierIncrement = 0.5f;
    public int explosionComboLength = 1; // For use of others to propagate combo to apply proper multiplication

    public BallDriver(float pathPosition = 0, Ball ballObj = null)
    {
        this.pathPosition = pathPosition;
        if (ballObj != null)
        {
            this.ballObj = ballObj;
        }
        else
        {
            // A pooled ball is initialised only when it is taken here; an adopted ball is used as
            // it is.
            this.ballObj = BallPool.Instance.Get(); 
            this.ballObj.Init();
        }
    }
    
    /// <summary>
    /// Used for a fired ball: progress starts at 0, so the ball starts narrow and offset sideways
    /// and grows into the line.
    /// </summary>
    public BallDriver(float pathPosition, FiredBallData firedBall, float initialPerpendicularOffset)
        : this(pathPosition, firedBall.ball)
    {
        this.insertionProgress = 0;
        this.initialPerpendicularOffset = initialPerpendicularOffset;
    }

    public void SetPosition(Vector2 position)
    {
        ballObj.Position = position;
    }
    
    public Vector2 GetPosition()
    {
        return ballObj.Position;
    }

    public Vector2 GetWorldPosition()
    {
        return ballObj.WorldPosition;
    }
    
    public BallColor GetColor()
    {
        return ballObj.ballColor;
    }

    public void SetIsVisible(bool isVisible)
    {
        ballObj.IsVisible = isVisible;
    }

    public void SetIsUnderground(bool isUnderground)
    {
        ballObj.IsUnderground = isUnderground;
    }

    public bool GetIsUnderground()
    {
        return ballObj.IsUnderground;
    }

    public void SetPathBooster(PathBoosterType pathBooster)
    {
        // Setting a booster always restarts the 7 second timer and replaces any booster already on
        // this ball.
        pathBoosterRemainingTime = 7f;
        this.pathBooster = pathBooster;
        ballObj.SetPathBoosterSprite(pathBooster);
    }

    public bool IsPathBoosterBlinking => ballObj.IsPathBoosterBlinking;

    public void StartPathBoosterBlinking()
    {
        ballObj.StartPathBoosterBlinking();
    }
      
    public void RemovePathBooster()
    {
        pathBooster = null;
        pathBoosterRemainingTime = -1;
        ballObj.RemovePathBooster();
    }

    public void SetSpawningProgress(float progress)
    {
        ballObj.SetSpawningProgress(progress);
    }

    public CustomCollider GetCollider()
    {
        return ballObj.Collider;
    }

    /// <summary>
    /// Explodes once per driver, because later calls return at the IsExploding guard. The
    /// multiplier is 1 + (combo - 1) * 0.5, so combo 3 gives 2.0, which LevelController turns into
    /// 20 points.
    /// </summary>
    public void Explode(int comboLength = 1, BallColor explosionBallColor = null)
    {
        if (IsExploding)
            return;

        this.explosionComboLength = comboLength;
        LevelController.Instance.BallWillExplodeEvent(this, 1 + (comboLength - 1) * BallDriver.explosionMultiplierIncrement);

        IsExploding = true;

        ballObj.Explode(false, explosionBallColor);
    }

    public bool IsExploded => ballObj.IsExploded; 
    
    // Intrusive double-linked list
    
    public void PutAfterElement(SegmentElement otherElem)
    {
        // Splices this node between otherElem and its current successor, so otherElem.next must
        // not be null, since its previous link is written.
        previous = otherElem;
        next = otherElem.next;
        next.previous = this;
        previous.next = this;
    }

    public void PutBeforeBall(BallDriver otherBall)
    {
        // Inserting after the predecessor places this ball directly before otherBall, so
        // otherBall.previous must not be null.
        PutAfterElement(otherBall.previous);
    }
    
    public void PutAfterBall(BallDriver otherBall)
    {
        PutAfterElement(otherBall);
    }

	/// <summary>
	/// Walks forward via next from firstBall, stopping at the first element that is not a
	/// BallDriver or at the element after lastBall. The match sound then plays once for the whole
	/// run, keyed by combo length.
	/// </summary>
	private static void ExplodeInterval(BallDriver firstBall, BallDriver lastBall, int comboLength, BallColor explosionBallColor = null)
	{
		SegmentElement currElem = firstBall;
		
		while (true)
		{
			if (!(currElem is BallDriver ball))
                break;

            if (currElem == lastBall.next)
                break;
                
            ball.Explode(comboLength, explosionBallColor);
            currElem = ball.next;
		}

        Managers.SoundManager.PlayMatch3Clip(comboLength);
	}

	/// <summary>
	/// Extends left and right over neighbours whose colour compares equal to this ball's, counting
	/// this ball too. Three or more explodes the whole run and returns true. For example, R R [R] B
	/// counts 3 and explodes the three reds, while R [R] B counts 2 and returns false.
	/// </summary>
	public bool ExplodeIntervalIfColorMatches(int comboLength = 1)
	{
		BallDriver leftmostBall = this;

		int numberOfBallsToExplode = 1;

		while (leftmostBall.previous is BallDriver leftBall && leftBall.GetColor() == GetColor())
		{
			leftmostBall = leftBall;

			numberOfBallsToExplode++;
		}

		BallDriver rightmostBall = this;

		while (rightmostBall.next is BallDriver rightBall && rightBall.GetColor() == GetColor())
		{
			rightmostBall = rightBall;

			numberOfBallsToExplode++;
		}

		if (numberOfBallsToExplode >= 3)
		{
			ExplodeInterval(leftmostBall, rightmostBall, comboLength);
			return true;
		}

		return false;
	}

    /// <summary>
    /// The explosion colour is the left neighbour's colour, or the right neighbour's when no ball
    /// is on the left. The run spreads left over balls matching the left neighbour and right over
    /// balls matching the right neighbour, so the two sides may differ. For example, G G [X] B B B
    /// explodes all six balls with colour G. With no neighbouring balls, only this ball explodes,
    /// with a null colour.
    /// </summary>
    public void HandleColorAbilityBall()
    {
        BallDriver leftmostBall = this;
        BallDriver rightmostBall = this;

        BallColor ballColor = null;

		// Check left dimension

		if (previous is BallDriver leftBall)
		{
			ballColor = leftBall.GetColor();
			while (leftmostBall.previous is BallDriver furtherLeftBall 
				&& furtherLeftBall.GetColor() == leftBall.GetColor()
			)
			{
				leftmostBall = furtherLeftBall;
			}
		}

		// Check right dimension

		if (next is BallDriver rightBall)
		{
			if (ballColor == null) ballColor = rightBall.GetColor();
			while (rightmostBall.next is BallDriver furtherRightBall
				&& furtherRightBall.GetColor() == rightBall.GetColor())
			{
				rightmostBall = furtherRightBall;
			}
		}
		
		// Explode

		ExplodeInterval(leftmostBall, rightmostBall, comboLength: 1, explosionBallColor: ballColor);
    }

    /// <summary>
    /// Clearing the reference stops the finalizer from reclaiming the same Ball a second time.
    /// Afterwards no member that reaches the Ball may be used.
    /// </summary>
    public void RemoveBall()
    {
        ballObj.Reclaim();
        ballObj = null;
    }
    
    /// <summary>
    /// The finalizer returns the Ball only if RemoveBall was never called, on the main thread.
    /// </summary>
    ~BallDriver()
    {
		if (ballObj != null)
		{
			// The reclaim is handed to the main thread because finalizers run on the garbage
			// collector's thread.
			BallPool.RunOnMainThread(ballObj.Reclaim);
		}
    }
}
