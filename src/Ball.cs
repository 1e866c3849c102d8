using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// One pooled gem, in the chain or in the cannon. Position is local to the game board, the space
/// LevelDriver and the colliders work in.
/// </summary>
public class Ball : MonoBehaviour
{
    public const float Width = 0.8f;

    [SerializeField] private SpriteRenderer pathBoosterSpriteRenderer;
    [SerializeField] private List<PathBoosterSpritesEntry> pathBoosterSprites;

    [System.Serializable]
    public class PathBoosterSpritesEntry
    {
        public PathBoosterType pathBooster;
        public Sprite sprite;
    }

    private SpriteRenderer spriteRenderer;
    private Tween explosionTween;
    private Tween pathBoosterTween;
    private float zPos;
    private bool isVisible = true;
    private bool isUnderground;

    public BallColor ballColor { get; private set; }
    public CustomCollider Collider { get; private set; }
    public bool IsExploded { get; private set; }

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        Collider = GetComponent<CustomCollider>();
    }

    public Vector2 Position
    {
        get => transform.localPosition;
        set => transform.localPosition = value.WithZ(zPos);
    }

    public Vector2 WorldPosition
    {
        get => transform.position;
        set => Position = transform.parent.InverseTransformPoint(value);
    }

    public float ZPos
    {
        get => zPos;
        set
        {
            zPos = value;
            Position = Position;
        }
    }

    public bool IsVisible
    {
        get => isVisible;
        set
        {
            isVisible = value;
            UpdateVisibility();
        }
    }

    /// <summary>
    /// Gems in an underpass are hidden as well as unhittable.
    /// </summary>
    public bool IsUnderground
    {
        get => isUnderground;
        set
        {
            isUnderground = value;
            UpdateVisibility();
        }
    }

    /// <summary>
    /// A chain gem of a random colour of the level's enabled colours.
    /// </summary>
    public void Init()
    {
        Init(LevelController.Instance.EnabledBallColors);
    }

    /// <summary>
    /// With no colour left, as at the end of a level, the level's enabled colours are used.
    /// </summary>
    public void Init(HashSet<BallColor> ballColors)
    {
        Init(RandomColor(ballColors.Count > 0 ? ballColors : LevelController.Instance.EnabledBallColors));
    }

    /// <summary>
    /// Takes the given gem's place; with no colour left it keeps that gem's colour.
    /// </summary>
    public void Init(HashSet<BallColor> ballColors, Ball ball)
    {
        Init(ballColors.Count > 0 ? RandomColor(ballColors) : ball.ballColor, ball);
    }

    public void Init(BallColor ballColor, Ball ball)
    {
        Init(ballColor);
        transform.localScale = ball.transform.localScale;
        ZPos = ball.ZPos;
        Position = ball.Position;
    }

    public void Init(BallColor ballColor)
    {
        this.ballColor = ballColor;
        spriteRenderer.sprite = ballColor.sprite;
        spriteRenderer.color = Color.white;
        transform.localScale = Vector3.one;
        IsExploded = false;
        isVisible = true;
        isUnderground = false;
        RemovePathBooster();
        UpdateVisibility();
    }

    private static BallColor RandomColor(HashSet<BallColor> ballColors)
    {
        return ballColors.ElementAt(Random.Range(0, ballColors.Count));
    }

    private void UpdateVisibility()
    {
        spriteRenderer.enabled = isVisible && !isUnderground;
        pathBoosterSpriteRenderer.enabled = spriteRenderer.enabled;
    }

    /// <summary>
    /// Gems grow in at the start of the path.
    /// </summary>
    public void SetSpawningProgress(float progress)
    {
        transform.localScale = Vector3.one * progress;
    }

    public void SetPathBoosterSprite(PathBoosterType pathBooster)
    {
        pathBoosterSpriteRenderer.sprite = pathBoosterSprites.First(e => e.pathBooster == pathBooster).sprite;
        pathBoosterSpriteRenderer.gameObject.SetActive(true);
    }

    public bool IsPathBoosterBlinking => pathBoosterTween != null;

    public void StartPathBoosterBlinking()
    {
        pathBoosterTween = DOTween.Sequence()
            .Append(pathBoosterSpriteRenderer.DOFade(0.2f, 0.25f))
            .Append(pathBoosterSpriteRenderer.DOFade(1f, 0.25f))
            .SetLoops(-1);
    }

    public void RemovePathBooster()
    {
        pathBoosterTween?.Kill();
        pathBoosterTween = null;
        pathBoosterSpriteRenderer.color = Color.white;
        pathBoosterSpriteRenderer.gameObject.SetActive(false);
    }

    /// <summary>
    /// A short burst, then IsExploded. A fired gem returns itself to the pool; a chain gem is
    /// removed by its segment. The special gem's burst takes the colour it matched.
    /// </summary>
    public void Explode(bool isFiredBall, BallColor explosionBallColor = null)
    {
        if (explosionBallColor != null)
            spriteRenderer.sprite = explosionBallColor.sprite;

        explosionTween = DOTween.Sequence()
            .Append(transform.DOScale(1.4f, 0.15f))
            .Insert(0, spriteRenderer.DOFade(0f, 0.15f))
            .OnComplete(() =>
            {
                IsExploded = true;
                if (isFiredBall)
                    Reclaim();
            });
    }

    /// <summary>
    /// Back to the pool with its tweens killed. A gem whose scene is gone has no pool to go to.
    /// </summary>
    public void Reclaim()
    {
        if (this == null)
            return;

        explosionTween?.Kill();
        explosionTween = null;
        RemovePathBooster();
        gameObject.SetActive(false);
    }
}
