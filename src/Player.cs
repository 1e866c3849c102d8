/*
 * Drives a ball launcher: it holds a loaded primary ball and a waiting secondary ball, aims by
 * rotating toward the pointer, and fires through callbacks passed to Init. Init clears earlier
 * state, waits out the level's start delay, then creates the first secondary ball and reloads it
 * into the primary slot. Each finished reload promotes the secondary ball and creates a new one.
 * DOTween tweens handle the reload, swap and laser motions, and while they are non-null or playing
 * they block aiming, firing or booster changes. Level colour changes and queued booster balls
 * replace the held balls with fresh pooled balls.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Player : MonoBehaviour
{
    [SerializeField] private Transform rotator;
    [SerializeField] private Transform primaryBallPosition;
    [SerializeField] private Transform secondaryBallPosition;
    [SerializeField] private LineRenderer laserLine;
    private Ball primaryBall;
    private Ball secondaryBall;
    private Action<FiredBallData> OnBallFired;
    private Action<Ray> OnLaserBooster;
    private static float transitionTime = 0.3f;
    public static event Action<BallColor> OnBoosterBallUsed;
    private Camera cam;
    /// <summary>
    /// Counts down one step per created secondary ball; -1 turns the countdown off.
    /// </summary>
    private int specialBoosterCountdown = -1;
    private Tween reloadTween;
    private Tween switchBallsTween;
    private Tween laserTween;
    private BallColor nextBoosterBallColor;

    private void Awake()
    {
        cam = Camera.main;
    }

    private void ResetAll()
    {
        StopAllCoroutines();

        // The laser goes first: its completion reloads, and that reload is completed next.
        laserTween?.Kill(true);
        reloadTween?.Kill(true);
        switchBallsTween?.Kill(true);

        if (primaryBall != null)
        {
            // A booster ball dropped here is still reported as used; the secondary ball is never
            // reported.
            if (primaryBall.ballColor.type == BallType.Booster)
                OnBoosterBallUsed?.Invoke(primaryBall.ballColor);
            primaryBall.Reclaim();
            primaryBall = null;
        }

        if (secondaryBall != null)
        {
            secondaryBall.Reclaim();
            secondaryBall = null;
        }

        OnBallFired = null;
        OnLaserBooster = null;
        nextBoosterBallColor = null;
        laserLine.gameObject.SetActive(false);
        specialBoosterCountdown = -1;

        // Unsubscribing here keeps the handler from being added twice when Init runs again.
        LevelController.Instance.OnAvailableBallColorsChanged -= CheckAvailableColors;
    }

    public void ResetPlayer()
    {
        ResetAll();
    }

    public void Init(Vector2 position, Action<FiredBallData> OnBallFired, Action<Ray> OnLaserBooster)
    {
        ResetAll();

        transform.localPosition = new Vector3(position.x, position.y, transform.localPosition.z);
        this.OnBallFired = OnBallFired;
        this.OnLaserBooster = OnLaserBooster;

        // With active skin id 3 the countdown starts at 20. The first created ball makes it 19, so
        // the 20th ball created is the special booster, and the count then restarts.
        if (Managers.PlayerManager.activeSkinId.Value == 3)
            specialBoosterCountdown = 20;
        else
            specialBoosterCountdown = -1;

        StartCoroutine(CreateBallAfterInit());

        LevelController.Instance.OnAvailableBallColorsChanged += CheckAvailableColors;
    }

    private IEnumerator CreateBallAfterInit()
    {
        var time = 0f;
        // Counts only unpaused time, so pausing stretches the wait.
        while (time < LevelDriver.initialDelay)
        {
            if (!LevelController.Instance.IsPaused)
                time += Time.deltaTime;
            yield return null;
        }

        // The first ball may take any colour; later balls come from Reload's completion and use
        // only the available colours.
        CreateSecondaryBall(false);
        Reload();
    }

    public void HandlePointerDown(BaseEventData eventData)
    {
        if (eventData is PointerEventData pointerEventData)
        {
            // A tap on the launcher's own collider swaps the balls; a tap anywhere else aims and
            // fires.
            var hit = Physics2D.GetRayIntersection(cam.ScreenPointToRay(pointerEventData.position));
            if (hit.collider != null && hit.collider.GetComponent<Player>())
                SwitchBalls();
            else
            {
                TurnToPoint(pointerEventData.position);
                Fire();
            }
        }
    }

    public void HandleDrag(BaseEventData eventData)
    {
        if (eventData is PointerEventData pointerEventData)
        {
            TurnToPoint(pointerEventData.position);
        }
    }

    private void TurnToPoint(Vector2 screenPoint)
    {
        // Aiming is frozen from the time a laser starts until its sequence is killed.
        if (laserTween != null)
            return;
        var playerScreenPos = (Vector2)cam.WorldToScreenPoint(transform.position);
        // Gives the rotation from straight up: a point directly to the right gives -90, which
        // turns the rotator's up axis to the right.
        TurnToAngle(-Vector2.SignedAngle(screenPoint - playerScreenPos, Vector2.up));
    }

    private void TurnToAngle(float angle)
    {
        // The balls are moved by world position, so their offsets in rotator space are saved
        // before the turn and applied again after it. This makes them swing with the rotator.
        var primaryBallRotatorLocalPosition = primaryBall == null ? (Vector3?)null : rotator.InverseTransformPoint(primaryBall.WorldPosition);
        var secondaryBallRotatorLocalPosition = secondaryBall == null ? (Vector3?)null : rotator.InverseTransformPoint(secondaryBall.WorldPosition);

        rotator.localRotation = Quaternion.Euler(0, 0, angle);

        if (primaryBallRotatorLocalPosition.HasValue)
            primaryBall.WorldPosition = rotator.TransformPoint(primaryBallRotatorLocalPosition.Value);
        if (secondaryBallRotatorLocalPosition.HasValue)
            secondaryBall.WorldPosition = rotator.TransformPoint(secondaryBallRotatorLocalPosition.Value);
    }

    private void CreateSecondaryBall(bool useOnlyAvailableColors = true)
    {
        secondaryBall = BallPool.Instance.Get();
        if (specialBoosterCountdown > 0)
            specialBoosterCountdown--;
        if (specialBoosterCountdown == 0)
        {
            secondaryBall.Init(BallColors.i.specialBoosterBallColor);
            specialBoosterCountdown = 20;
        }
        else if (useOnlyAvailableColors)
            secondaryBall.Init(LevelController.Instance.AvailableBallColors);
        else
            secondaryBall.Init();

        secondaryBall.ZPos = -5;
        secondaryBall.WorldPosition = secondaryBallPosition.position;
    }

    private void Reload()
    {
        if (secondaryBall == null)
            return;

        // Kill(true) finishes a running reload first, so its promotion still happens.
        reloadTween?.Kill(true);
        // Moves the secondary ball to the primary slot over 0.3 s. While it runs, primaryBall is
        // null, so Fire does nothing.
        reloadTween = DOTween.To(progress => secondaryBall.WorldPosition = Vector2.Lerp(secondaryBallPosition.position, primaryBallPosition.position, progress), 0, 1, transitionTime)
        .OnComplete(() =>
        {
            primaryBall = secondaryBall;
            CreateSecondaryBall();
        })
        .OnKill(() => reloadTween = null);
    }

    private void SwitchBalls()
    {
        if (secondaryBall == null || primaryBall == null)
            return;

        // A loaded booster ball can't be swapped out.
        if (primaryBall.ballColor.type == BallType.Booster)
            return;

        switchBallsTween?.Kill(true);
        Managers.SoundManager.PlayObstacleHitClip();
        switchBallsTween = DOTween.To(progress =>
        {
            primaryBall.WorldPosition = Vector2.Lerp(primaryBallPosition.position, secondaryBallPosition.position, progress);
            secondaryBall.WorldPosition = Vector2.Lerp(secondaryBallPosition.position, primaryBallPosition.position, progress);
        }, 0, 1, transitionTime)
        .OnComplete(() =>
        {
            // The references are swapped only once the motion ends. Killing with completion still
            // swaps them.
            var temp = primaryBall;
            primaryBall = secondaryBall;
            secondaryBall = temp;
        })
        .OnKill(() => switchBallsTween = null);
    }

    private void Fire()
    {
        if ((switchBallsTween != null && switchBallsTween.IsPlaying()) || (laserTween != null && laserTween.IsPlaying()) || primaryBall == null)
            return;

        // A lightning bolt booster never leaves as a ball. It is reclaimed and replaced by a ray
        // cast along the aim direction.
        if (primaryBall.ballColor.type == BallType.Booster && BallColors.i.GetBoosterByBallColor(primaryBall.ballColor) == BoosterType.LightningBolt)
        {
            var boosterBallColor = primaryBall.ballColor;
            primaryBall.Reclaim();
            OnBoosterBallUsed?.Invoke(boosterBallColor);
            Managers.SoundManager.PlayLaserClip();
            primaryBall = null;
            var ray = new Ray(transform.localPosition, rotator.TransformDirection(Vector3.up));
            OnLaserBooster?.Invoke(ray);
        
            laserTween?.Kill(true);
            // Grows the line to 20 units over 0.2 s, holds it for 0.1 s, hides it, then reloads.
            laserTween = DOTween.Sequence()
                .AppendCallback(() => laserLine.gameObject.SetActive(true))
                .Append(DOTween.To(x => laserLine.SetPosition(1, Vector3.up * x), 0, 20, 0.2f))
                .AppendInterval(0.1f)
                .AppendCallback(() => laserLine.gameObject.SetActive(false))
                .AppendCallback(() => Reload())
                .OnKill(() => laserTween = null);
            return;
        }

        var firedBallData = new FiredBallData{ball = primaryBall, direction = rotator.TransformDirection(Vector3.up)};
        // The fired ball goes to the receiver. Clearing primaryBall below ends this launcher's
        // hold on it.
        OnBallFired?.Invoke(firedBallData);
        if (primaryBall.ballColor.type == BallType.Booster)
            OnBoosterBallUsed?.Invoke(primaryBall.ballColor);
        Managers.SoundManager.PlayFireClip();
        primaryBall = null;

        Reload();
    }

    private void CheckAvailableColors()
    {
        var availableBallColors = LevelController.Instance.AvailableBallColors;

        // Only normal balls whose colour is no longer available are swapped for a new pooled ball
        // built from the available colours; booster balls stay.
        if (primaryBall != null && primaryBall.ballColor.type == BallType.Normal && !availableBallColors.Contains(primaryBall.ballColor))
        {
            var newPrimaryBall = BallPool.Instance.Get();
            newPrimaryBall.Init(availableBallColors, primaryBall);
            primaryBall.Reclaim();
            primaryBall = newPrimaryBall;
        }

        if (secondaryBall != null && secondaryBall.ballColor.type == BallType.Normal && !availableBallColors.Contains(secondaryBall.ballColor))
        {
            var newSecondaryBall = BallPool.Instance.Get();
            newSecondaryBall.Init(availableBallColors, secondaryBall);
            secondaryBall.Reclaim();
            secondaryBall = newSecondaryBall;
        }
    }

    public void SwitchToBoosterBall(BallColor boosterBallColor)
    {
        nextBoosterBallColor = boosterBallColor;
    }

    /// <summary>
    /// False while a booster is queued or while the loaded ball is already a booster.
    /// </summary>
    public bool CanSwitchToBoosterBall => nextBoosterBallColor == null && (primaryBall == null || primaryBall.ballColor.type != BallType.Booster);

    private void Update()
    {
        // A queued booster waits until no reload or swap is playing and a primary ball exists,
        // then replaces that ball.
        var inAction = (reloadTween != null && reloadTween.IsPlaying()) || (switchBallsTween != null && switchBallsTween.IsPlaying());
        if (nextBoosterBallColor != null && primaryBall != null && !inAction)
        {
            var newPrimaryBall = BallPool.Instance.Get();
            newPrimaryBall.Init(nextBoosterBallColor, primaryBall);
            primaryBall.Reclaim();
            primaryBall = newPrimaryBall;
            nextBoosterBallColor = null;
        }
    }
}
