/*
 * Runs one level as a Unity singleton. LoadLevel builds the board and a LevelDriver, wires the
 * player to that driver and starts fresh progress data. Update advances the driver only while no
 * pause, level-info or tutorial overlay is up. Ball and level drivers report creation, explosions,
 * combos, failure and clearing through the event methods. These keep score, per-colour ball counts
 * and combo statistics, refresh the overlay and end the level with coins at one per 100 points.
 * Menu actions reload, advance or leave through DOTween fade sequences.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

public class LevelController : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so the component that awoke last is the one reached.
	/// </summary>
	public static LevelController Instance {get; private set;}
	
	[SerializeField] private GameBoard gameBoard;
	[SerializeField] private GameOverlay gameOverlay;
	[SerializeField] private GameFader  gameFader;
	[SerializeField] private ParticleSystem remainingPointsParticleSystem;

    [SerializeField] private Player player;

	private CameraShaker cameraShaker;

	private LevelData levelData;

	private LevelProgressData levelProgressData;

	private LevelDriver levelDriver;

	/// <summary>
	/// These three flags together make up IsPaused; none of them is stored separately as a paused
	/// state.
	/// </summary>
	private bool isPauseOverlayShown;
	private bool isLevelInfoOverlayShown;
	private bool isTutorialShown;
	// Is paused is also true when level info overlay is shown

	public HashSet<BallColor> EnabledBallColors;

	/// <summary>
	/// Holds the normal colours that have at least one counted ball, rebuilt as a new set on every
	/// count change and announced through OnAvailableBallColorsChanged.
	/// </summary>
	public HashSet<BallColor> AvailableBallColors;

	public event Action OnAvailableBallColorsChanged;

	void Awake()
	{
		Instance = this;
		cameraShaker = Camera.main.GetComponent<CameraShaker>();
	}
	
	/// <summary>
	/// Clears player, board and driver but keeps levelData and the progress data. A call with no
	/// arguments binds to this overload rather than to ResetLevel(bool), which reloads the level
	/// instead.
	/// </summary>
	public void ResetLevel()
	{
		player.ResetPlayer();
		gameBoard.ResetBoard();

		if (levelDriver != null)
		{
			levelDriver.ReleaseResources();
			levelDriver = null;
		}
	}
	
	/// <summary>
	/// The progress data is replaced before RecalculateAvailableColors, which reads its colour
	/// counts.
	/// </summary>
	public void LoadLevel(LevelData levelData, bool shouldShowLevelInfo)
	{
		this.levelData = levelData;
		
		levelProgressData = new LevelProgressData();
		
		RecalculateEnabledBallColors();
		RecalculateAvailableColors();
		
		var result = gameBoard.LoadLevel(levelData);

		// The previous driver's resources are released before it is replaced.
		if (levelDriver != null)
		{
			levelDriver.ReleaseResources();
		}
		levelDriver = new LevelDriver(levelData, result);
    	// The player's fire and laser-booster callbacks go to the new driver, so they must be
    	// rewired on every load.
    	player.Init(levelData.player.position, levelDriver.HandleBallFired, levelDriver.HandleLaserBooster);

    	gameOverlay.Init(levelData);

    	isPauseOverlayShown = false;
    	isLevelInfoOverlayShown = false;
    	isTutorialShown = false;

    	// Input stays blocked for half of the driver's initial delay. The level-info overlay then
    	// opens and keeps the game paused until ResumeFromLevelInfo runs.
    	if (shouldShowLevelInfo)
    	{
    		gameOverlay.ActivateRaycastBlock();
    		DOTween.Sequence()
				.AppendInterval(LevelDriver.initialDelay * 0.5f)
				.AppendCallback(() =>
				{
					isLevelInfoOverlayShown = true;
					gameOverlay.DeactivateRaycastBlock();
					Managers.NavigationManager.ShowLevelInfoOverlay(levelData, () => ResumeFromLevelInfo(), false);
				});
    	}
    	else
    	{
    		// Only the level at index 0 shows the tutorial, after 1 s. isTutorialShown becomes
    		// true once the show tween finishes, and the close callback hides the tutorial, clears
    		// the flag and unblocks input.
    		if (levelData.index == 0)
	    	{
				gameOverlay.ActivateRaycastBlock();
				DOTween.Sequence()
					.AppendInterval(1f)
					.Append(gameOverlay.ShowTutorial(() => {
						gameOverlay.HideTutorial();
						isTutorialShown = false;
						gameOverlay.DeactivateRaycastBlock();
					}))
					.AppendCallback(() => isTutorialShown = true);
					
	    	}
    	}
	}

	/// <summary>
	/// Reloads the same LevelData, so score, combos and counters restart from zero.
	/// </summary>
	public void ResetLevel(bool shouldShowLevelInfo = false)
	{
		LoadLevel(levelData, shouldShowLevelInfo);
	}

	/// <summary>
	/// The reload happens while the screen is faded out, between the fade-out and fade-in tweens.
	/// </summary>
	private Sequence ReloadLevelWithFade(bool shouldShowLevelInfo = false)
	{
		return DOTween.Sequence()
			.Append(gameFader.FadeOut())
			.AppendCallback(() => {
				ResetLevel(shouldShowLevelInfo);
			})
			.Append(gameFader.FadeIn());
	}

	private Sequence LoadNextLevelWithFade()
	{
		return DOTween.Sequence()
			.Append(gameFader.FadeOut())
			.AppendCallback(() => {
				GameController.Instance.LoadLevel(levelData.index + 1, true);
			})
			.Append(gameFader.FadeIn());
	}

	public void ReloadLevelFromPause()
	{
		// The reload sequence starts 0.4 s into the menu's hide sequence, so the fade overlaps the
		// menu closing.
		gameOverlay.HidePauseMenu().Insert(0.4f, ReloadLevelWithFade());
	}

	public void GoToMenuFromPause()
	{
		gameOverlay.HidePauseMenu().InsertCallback(0.3f, () => {
			Managers.MusicManager.PlayMenuMusic();
			Managers.NavigationManager.NavigateToLevelSelect();
		});
	}

	public void GoToMenuFromSuccess()
	{
		gameOverlay.HideSuccessMenu().InsertCallback(0.3f, () => {
			Managers.MusicManager.PlayMenuMusic();
			Managers.NavigationManager.NavigateToLevelSelect();
		});
	}

	public void ReloadLevelFromSuccess()
	{
		gameOverlay.HideSuccessMenu().Insert(0.4f, ReloadLevelWithFade(true));
	}

	public void LoadNextLevelFromSuccess()
	{
		// Unlike the reload actions, the next-level fade starts only after the hide sequence has
		// fully ended.
		gameOverlay.HideSuccessMenu().AppendCallback(() => {
			LoadNextLevelWithFade();
		});
	}

	public void GoToMenuFromFailed()
	{
		gameOverlay.HideFailedMenu().InsertCallback(0.3f, () => {
			Managers.MusicManager.PlayMenuMusic();
			Managers.NavigationManager.NavigateToLevelSelect();
		});
	}

	public void GoToShopFromFailed()
	{
		gameOverlay.HideFailedMenu().InsertCallback(0.3f, () => {
			Managers.MusicManager.PlayMenuMusic();
			Managers.NavigationManager.NavigateToShop();
		});
	}

	public void ReloadLevelFromFailed()
	{
		gameOverlay.HideFailedMenu().Insert(0.4f, ReloadLevelWithFade());
	}

    public bool IsPaused => isPauseOverlayShown || isLevelInfoOverlayShown || isTutorialShown;

	public void Pause()
	{
		Pause(true);
	}
	
	/// <summary>
	/// Ignored when already paused, while input is blocked, or once the level has been cleared or
	/// failed.
	/// </summary>
	public void Pause(bool animated)
	{
		if (IsPaused)
			return;

		if (gameOverlay.IsRaycastBlockActive)
			return;
		
		if (levelProgressData.levelCleared || levelProgressData.levelFailed)
			return;
		
		isPauseOverlayShown = true;
		
		gameOverlay.ShowPauseMenu(levelData, animated);
	}
	
	public void ResumeFromPause()
	{
		// The flag is cleared only after the hide animation, so the game stays paused while the
		// menu closes.
		gameOverlay.HidePauseMenu().AppendCallback(() => {
			isPauseOverlayShown = false;
		});
	}
	
	public void ResumeFromLevelInfo()
	{
		Managers.NavigationManager.HideLevelInfoOverlay().AppendCallback(() => {
			isLevelInfoOverlayShown = false;
		});
	}

    /// <summary>
    /// While the tutorial is up, neither overlay flag is set, so this reaches Pause, which returns
    /// because IsPaused is true.
    /// </summary>
    public void HandleBackButton()
    {
		if (gameOverlay.IsRaycastBlockActive)
			return;

        if (isPauseOverlayShown)
        {
            ResumeFromPause();
        }
        else if (isLevelInfoOverlayShown)
        {
            ResumeFromLevelInfo();
        }
        else
        {
            Pause();
        }
    }

	/// <summary>
	/// Returns false without switching when the player cannot take a booster ball right now.
	/// </summary>
	public bool UseBooster(BoosterType booster)
	{
		if (!player.CanSwitchToBoosterBall)
			return false;
		
		player.SwitchToBoosterBall(BallColors.i.GetBallColorByBooster(booster));
		return true;
	}

	public void UsePathBooster(PathBoosterType pathBooster)
	{
		gameOverlay.ShowPathBoosterEffect(pathBooster);
		levelDriver?.UsePathBooster(pathBooster);
		Managers.SoundManager.PlayPathBoosterClip(pathBooster);
	}
	
	void Update()
	{
		if (!IsPaused)
			levelDriver?.Update();
	}

	/// <summary>
	/// Adds a zero counter the first time a path is asked about. With numberOfBalls 50, this
	/// returns true for counts 0 to 49 and false from 50 on.
	/// </summary>
	public bool ShouldCreateNewBalls(int levelPathIndex)
	{
		if (!levelProgressData.createBallsCounts.ContainsKey(levelPathIndex))
		{
			levelProgressData.createBallsCounts.Add(levelPathIndex, 0);
		}
		
		return levelProgressData.createBallsCounts[levelPathIndex]
			< levelData.levelPaths[levelPathIndex].numberOfBalls;
	}

	/// <summary>
	/// Only Normal-type colours are counted, since usedColors is seeded with the normal colours
	/// alone. The per-path counter is what ShouldCreateNewBalls compares against numberOfBalls.
	/// </summary>
	public void BallCreatedEvent(BallDriver ball, int levelPathIndex)
	{
		// For firing

		if (ball.GetColor().type == BallType.Normal)
		{
			levelProgressData.usedColors[ball.GetColor()]++;
		}

		RecalculateAvailableColors();

		// For shooting

		if (!levelProgressData.createBallsCounts.ContainsKey(levelPathIndex))
		{
			levelProgressData.createBallsCounts.Add(levelPathIndex, 0);
		}

		levelProgressData.createBallsCounts[levelPathIndex]++;
	}

	/// <summary>
	/// A fired ball joining the line adds to its colour count but not to any path's creation
	/// counter.
	/// </summary>
	public void FiredBallAddedEvent(BallDriver ball)
	{
		if (ball.GetColor().type == BallType.Normal)
		{
			levelProgressData.usedColors[ball.GetColor()]++;
		}

		RecalculateAvailableColors();
	}

	/// <summary>
	/// Adds floor(10 × multiplier) points, so 1.5 gives 15 and 2.0 gives 20. The colour count drops
	/// before the score updates, so a colour leaves AvailableBallColors as its last ball starts
	/// exploding.
	/// </summary>
	public void BallWillExplodeEvent(BallDriver ball, float multiplier)
	{
		if (ball.GetColor().type == BallType.Normal)
		{
			levelProgressData.usedColors[ball.GetColor()]--;
		}

		RecalculateAvailableColors();

		int addedScore = Mathf.FloorToInt(10f * multiplier);
		
		levelProgressData.score += addedScore;
		gameOverlay.UpdateScore(levelProgressData.score);
		gameOverlay.UpdateStars(GetStarCount());
		gameOverlay.ShowScoreEffect(addedScore, ball.GetWorldPosition());
	}

	public void ComboEvent(int comboLength)
	{
		// Shake strength is comboLength - 1, so a combo of 1 passes 0.
		cameraShaker.Shake(comboLength - 1);
		gameOverlay.ShowComboEffect(comboLength);

		if (comboLength > levelProgressData.longestCombo)
		{
			levelProgressData.longestCombo = comboLength;
			gameOverlay.UpdateStars(GetStarCount());
		}
	}

	public void ComboEndedEvent(int comboLength)
	{
		levelProgressData.numberOfCombos++;
		gameOverlay.UpdateStars(GetStarCount());
	}

	public bool LevelFailed => levelProgressData.levelFailed;
	public bool LevelCleared => levelProgressData.levelCleared;
	
	/// <summary>
	/// Runs once per attempt because of the flag. After 0.5 s it awards coins by integer division,
	/// so 1250 points gives 12 coins.
	/// </summary>
	public void LevelFailedEvent()
	{
		if (levelProgressData.levelFailed)
			return;

		levelProgressData.levelFailed = true;

		gameOverlay.ActivateRaycastBlock();

		Managers.SoundManager.PlayFailClip();

		DOTween.Sequence()
			.AppendInterval(0.5f)
			.AppendCallback(() =>
			{
				int score = levelProgressData.score;
				int coins = score / 100;
				Managers.PlayerManager.coins.Value += coins;
				gameOverlay.ShowFailedMenu(score, coins);
			});
	}

	/// <summary>
	/// Bonus levels have a single star that means cleared. Other levels read the first three
	/// entries of levelData.stars, and any condition not handled here leaves its star false.
	/// </summary>
	private List<bool> GetStars()
	{
		if (levelData.isBonusLevel)
		{
			return new List<bool>() {
				levelProgressData.levelCleared
			};
		}

		List<bool> stars = new List<bool>() {
			false, false, false
		};

		for (int i = 0; i < 3; i++)
		{
			LevelStarData levelStarData = levelData.stars[i];

			if (levelStarData.condition == LevelStarCondition.CompleteLevel)
			{
				stars[i] = levelProgressData.levelCleared;
			}
			else if (levelStarData.condition == LevelStarCondition.LongestCombo)
			{
				stars[i] = levelProgressData.longestCombo >= levelStarData.value;
			}
			else if (levelStarData.condition == LevelStarCondition.NumberOfCombos)
			{
				stars[i] = levelProgressData.numberOfCombos >= levelStarData.value;
			}
			else if (levelStarData.condition == LevelStarCondition.Score)
			{
				stars[i] = levelProgressData.score >= levelStarData.value;
			}
		}

		return stars;
	}

	private int GetStarCount()
	{
		int starCount = 0;
		foreach (bool wasCondition in GetStars())
		{
			if (wasCondition)
			{
				starCount++;
			}
		}

		return starCount;
	}

	/// <summary>
	/// Each remaining point adds 20 points, at 0.15 s plus 0.05 s per point. Every segment restarts
	/// at 0.15 s, so segments play in parallel. Each segment has its own accumulator, which pops a
	/// score effect at each 100 points: a segment of 12 points pops after its 5th and 10th points,
	/// and the last 40 points get no popup. The menu follows 0.4 s after the last callback.
	/// </summary>
	public void LevelClearedEvent(List<List<Vector2>> remainingPoints)
	{
		if (levelProgressData.levelCleared)
			return;

		levelProgressData.levelCleared = true;

		gameOverlay.UpdateStars(GetStarCount());

		gameOverlay.ActivateRaycastBlock();
		
		Sequence sequence = DOTween.Sequence();

		var stopEndingStarClip = Managers.SoundManager.PlayEndingStarsClip();

		foreach (List<Vector2> segment in remainingPoints)
		{
			float tweenT = 0.15f;
			int scoreAcc = 0;
			foreach (Vector2 point in segment)
			{
				sequence.InsertCallback(tweenT, () =>
				{
					const int addedScore = 20;

					Vector3 screenPoint = GameController.Instance.gameScaler.TransformPoint(point);
					var emitParams = new ParticleSystem.EmitParams
					{
						position = screenPoint,
						applyShapeToPosition = true
					};

					remainingPointsParticleSystem.Emit(emitParams, 7);

					levelProgressData.score += addedScore;
					scoreAcc += addedScore;
					
					if (scoreAcc >= 100)
					{
						gameOverlay.ShowScoreEffect(scoreAcc, screenPoint, immediate: true);
						scoreAcc = 0;
					}
					
					gameOverlay.UpdateScore(levelProgressData.score);
					gameOverlay.UpdateStars(GetStarCount());
				});
				
				tweenT += 0.05f;
			}
		}

		sequence.AppendInterval(0.4f)
		.AppendCallback(() =>
		{
			// Show menu

			var stars = GetStars();
			var levelStatus = Managers.PlayerManager.levelStatuses[levelData.index];
			// Computed before stars are saved, so the bonus reward is granted only while star 0 is
			// still unset, that is, on the first clear.
			bool showBonusReward = levelData.isBonusLevel && !levelStatus.GetStar(0);
			for (int i = 0; i < stars.Count; i++)
			{
				if (stars[i])
				{
					levelStatus.SetStar(i, !levelData.isBonusLevel);
				}
			}

			LevelData nextLevel = Managers.LevelDataManager.GetLevel(levelData.index + 1);

			if (nextLevel != null)
			{
				Managers.PlayerManager.levelStatuses[nextLevel.index].SetUnlocked();
				// When the next level is a bonus level, the level after it is unlocked too.
				if (nextLevel.isBonusLevel)
				{
					Managers.PlayerManager.levelStatuses[nextLevel.index + 1].SetUnlocked();
				}
			}

			int score = levelProgressData.score;
			int coins = score / 100;

			Managers.PlayerManager.coins.Value += coins;

			if (showBonusReward)
			{
				var bonusLevelReward = levelData.bonusLevelReward;
				Managers.PlayerManager.boosterCounts[bonusLevelReward.booster].Value += bonusLevelReward.quantity;
			}

			stopEndingStarClip();
			Managers.SoundManager.PlaySuccessClip();
			
			bool hasNextLevelButton = levelData.index < 79;

			if (levelData.isBonusLevel)
			{
				gameOverlay.ShowSuccessMenu(
					null,
					showBonusReward ? levelData.bonusLevelReward : null,
					score,
					coins,
					hasNextLevelButton
				);
			}
			else
			{
				int starCount = GetStarCount();
				
				gameOverlay.ShowSuccessMenu(
					starCount,
					null,
					score,
					coins,
					hasNextLevelButton
				);
			}
		});
	}

	/// <summary>
	/// Enables the first enabledBallColorsCount entries of normalBallColors, in that list's order.
	/// </summary>
	private void RecalculateEnabledBallColors()
	{
		EnabledBallColors = new HashSet<BallColor>();
		
		for (int i = 0; i < levelData.enabledBallColorsCount; i++)
		{
			EnabledBallColors.Add(BallColors.i.normalBallColors[i]);
		}
	}

	void RecalculateAvailableColors()
	{
		AvailableBallColors = new HashSet<BallColor>();
		foreach (KeyValuePair<BallColor, int> pair in levelProgressData.usedColors)
		{
			if (pair.Value > 0)
			{
				AvailableBallColors.Add(pair.Key);
			}
		}

		OnAvailableBallColorsChanged?.Invoke();
	}

	/// <summary>
	/// Per-attempt state, replaced on every LoadLevel. usedColors starts with each normal colour at
	/// 0.
	/// </summary>
	class LevelProgressData
	{
		public int score;
		public int longestCombo;
		public int numberOfCombos;

		public bool levelFailed;
		public bool levelCleared;

		public Dictionary<BallColor, int> usedColors = BallColors.i.normalBallColors.ToDictionary(color => color, color => 0);

		public Dictionary<int, int> createBallsCounts = new Dictionary<int, int>();
	}
}
