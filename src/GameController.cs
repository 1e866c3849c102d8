/*
 * Holds the scene-wide instance, fixes the frame rate at 60, fits the background and game scale to
 * the screen's aspect against a 9:16 baseline, fills the ball pool, and forwards level loads to
 * the level controller.
 */
using DG.Tweening;
using UnityEngine;

public class GameController : MonoBehaviour
{
    public static GameController Instance { get; private set; }

    public Transform gameScaler;

    [SerializeField]
    private Transform gameBackground;

    [SerializeField]
    private LevelController levelController;

    private void Awake()
    {
        Instance = this;
        // Unity ignores targetFrameRate while vSync is on, so vSync is switched off first.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;
        DOTween.Init();
    }

    private void Start()
    {
        float widthOverHeight = (float)Screen.width / Screen.height;
        // At 1080x2400 the ratio is 0.45 / 0.5625 = 0.8, so the background is left alone and the
        // game scales to 0.76. At 1536x2048 it is 1.33, so the background widens by 1.33 and the
        // game stays at 0.95.
        float aspectRatioMultiplier = (widthOverHeight / (9f / 16f));
        if (aspectRatioMultiplier > 1f)
        {
            gameBackground.localScale = new Vector3(
                aspectRatioMultiplier,
                1,
                1
            );
        }

        float gameScale = Mathf.Min(
            ((float)Screen.width / Screen.height) / (9f / 16f) * 0.95f,
            0.95f
        );
        gameScaler.localScale = new Vector3(
            gameScale,
            gameScale,
            1
        );

        BallPool.Instance.Initialize(100);
    }

    public void LoadLevel(int levelId, bool shouldShowLevelInfo)
    {
        var level = Managers.LevelDataManager.GetLevel(levelId);

        levelController.LoadLevel(level, shouldShowLevelInfo);
    }

    private float avgTime, frames;

    private void Debug_LogFPS()
    {
        // Running mean: the old mean weighted by the frame count, plus this frame, divided by the
        // new count.
        avgTime = (avgTime * frames + Time.deltaTime) / (++frames);
        Debug.Log(1f / avgTime);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.D))
        {
            Managers.PlayerManager.coins.Value += 10;
        }
    }
}
