/*
 * Drives transitions between the main menu, level select and shop screens, plus the level info
 * overlay and the back or Escape key. Each navigation blocks raycasts, hides the current screen
 * with a DOTween sequence, then on its completion builds and plays the show sequence for the next
 * screen and unblocks input. The field currentScreen is the shared state: it names the visible
 * menu screen, and null means the menu is hidden and gameplay is showing, which decides how
 * pausing and the back button behave.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class NavigationManager : MonoBehaviour
{
    [SerializeField] private MenuBackground menuBackground;
    [SerializeField] private GameObject menuRaycastBlock;
    [SerializeField] private MenuScreen mainMenuScreen;
    [SerializeField] private MenuScreen levelSelectScreen;
    [SerializeField] private MenuScreen shopScreen;
    [SerializeField] private InstructionsOverlay instructionsOverlay;
    [SerializeField] private LevelInfoOverlay levelInfoOverlay;

    /// <summary>
    /// Null before the first navigation and after HideMenu; it is set when the show sequence is
    /// built, not when its fade finishes.
    /// </summary>
    MenuScreen currentScreen;

    void Start()
    {
        // Only the background starts active, so the first show sees wasBackgroundActive true and
        // skips the background fade-in and the level reset.
        menuBackground.gameObject.SetActive(true);
        menuRaycastBlock.SetActive(false);
        mainMenuScreen.gameObject.SetActive(false);
        levelSelectScreen.gameObject.SetActive(false);
        shopScreen.gameObject.SetActive(false);
        levelInfoOverlay.gameObject.SetActive(false);
        NavigateToMainMenu();
        Managers.MusicManager.PlayMenuMusic();
    }

    public void NavigateToMainMenu() => NavigateToScreen(mainMenuScreen);

    public void NavigateToLevelSelect() => NavigateToScreen(levelSelectScreen);

    public void NavigateToShop() => NavigateToScreen(shopScreen);

    void NavigateToScreen(MenuScreen nextScreen)
    {
        // Input stays blocked through the whole hide-then-show chain and is released only in the
        // show sequence's completion callback.
        menuRaycastBlock.SetActive(true);
        HideCurrentMenuScreen()
            .OnComplete(() => ShowMenuScreen(nextScreen).OnComplete(() => menuRaycastBlock.SetActive(false)));
    }

    Sequence ShowMenuScreen(MenuScreen nextScreen)
    {
        var sequence = DOTween.Sequence();
        currentScreen = nextScreen;

        // In the shown code only HideMenu deactivates the background, so an inactive background
        // means a return from gameplay; it is then faded back in.
        var wasBackgroundActive = menuBackground.gameObject.activeSelf;
        if (!wasBackgroundActive)
            sequence
                .AppendCallback(() => menuBackground.gameObject.SetActive(true))
                .Append(menuBackground.FadeIn());

        // The screen fade and background element animation are inserted at time 0, so they run
        // alongside any background fade-in.
        if (nextScreen == mainMenuScreen)
        {
            sequence
                .Insert(0, menuBackground.ShowMainMenuElements(wasBackgroundActive))
                .Insert(0, DOTween.Sequence()
                    .AppendCallback(() => mainMenuScreen.gameObject.SetActive(true))
                    .Append(mainMenuScreen.FadeIn()));
        }
        else if (nextScreen == levelSelectScreen)
        {
            sequence
                .Insert(0, menuBackground.ShowLevelSelectElements(wasBackgroundActive))
                .Insert(0, DOTween.Sequence()
                    .AppendCallback(() => levelSelectScreen.gameObject.SetActive(true))
                    .Append(levelSelectScreen.FadeIn()));
        }
        else if (nextScreen == shopScreen)
        {
            sequence
                .Insert(0, menuBackground.ShowShopElements(wasBackgroundActive))
                .Insert(0, DOTween.Sequence()
                    .AppendCallback(() => shopScreen.gameObject.SetActive(true))
                    .Append(shopScreen.FadeIn()));
        }

        // Appended last, so the level resets only after every part of the return-from-gameplay
        // animation has played.
        if (!wasBackgroundActive)
            sequence.AppendCallback(() => LevelController.Instance.ResetLevel());

        return sequence;
    }

    public void HideMenu()
    {
        // currentScreen is cleared only after the fade, so during the hide the back button and
        // pause handling still treat the menu as current.
        HideCurrentMenuScreen(true)
            .OnComplete(() => currentScreen = null);
    }

    Sequence HideCurrentMenuScreen(bool hideBackground = false)
    {
        var sequence = DOTween.Sequence();
        // With no current screen the sequence is empty, so the next screen is shown without a hide
        // animation.
        if (currentScreen == null) return sequence;

        if (currentScreen == mainMenuScreen)
            sequence
                .Append(mainMenuScreen.FadeOut()) // 0.3
                .AppendCallback(() => mainMenuScreen.gameObject.SetActive(false));
        else if (currentScreen == levelSelectScreen)
            sequence
                .Append(levelSelectScreen.FadeOut()) // 0.3
                .AppendCallback(() => levelSelectScreen.gameObject.SetActive(false));
        else if (currentScreen == shopScreen)
            sequence
                .Append(shopScreen.FadeOut()) // 0.3
                .AppendCallback(() => shopScreen.gameObject.SetActive(false));

        // hideBackground fades out and deactivates the whole background; otherwise only the
        // current screen's own background elements are animated away.
        if (hideBackground)
            sequence.Insert(0, menuBackground.FadeOut()
                .AppendCallback(() => menuBackground.gameObject.SetActive(false)));
        else if (currentScreen == mainMenuScreen)
            sequence.Insert(0, menuBackground.HideMainMenuElements());
        else if (currentScreen == levelSelectScreen)
            sequence.Insert(0, menuBackground.HideLevelSelectElements());
        else if (currentScreen == shopScreen)
            sequence.Insert(0, menuBackground.HideShopElements());

        return sequence;
    }

    public void ShowLevelInfoOverlay(LevelData level, Action OnPlay, bool shouldShowCloseButton = true)
    {
        levelInfoOverlay.gameObject.SetActive(true);
        levelInfoOverlay.AnimateShow(level, OnPlay, shouldShowCloseButton);
    }

    public Sequence HideLevelInfoOverlay()
    {
        return levelInfoOverlay.AnimateHide()
            .AppendCallback(() => levelInfoOverlay.gameObject.SetActive(false));
    }

    /// <summary>
    /// Only reacts when the app is paused during gameplay, that is with no menu screen current.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause && currentScreen == null) LevelController.Instance.Pause(false);
    }

    public void HandleBackButton()
    {
        // The raycast block marks a screen transition, which the back button waits out like a tap.
        if (menuRaycastBlock.activeSelf) return;

        // Main menu closes the instructions overlay or quits; level select closes the level info
        // overlay or returns to the main menu; shop returns to level select.
        if (currentScreen == mainMenuScreen)
        {
            if (instructionsOverlay.IsShown) instructionsOverlay.AnimateHide();
            else QuitApplication();
            return;
        }

        if (currentScreen == levelSelectScreen)
        {
            if (levelInfoOverlay.gameObject.activeSelf) HideLevelInfoOverlay();
            else NavigateToMainMenu();
            return;
        }

        if (currentScreen == shopScreen)
        {
            NavigateToLevelSelect();
            return;
        }

        // null is "game" screen
        if (currentScreen == null)
        {
            LevelController.Instance.HandleBackButton();
        }
    }

    void Update()
    {
        // On Android, Unity reports the hardware back button as Escape, so both reach
        // HandleBackButton.
        if (Input.GetKeyDown(KeyCode.Escape)) HandleBackButton();
    }

    void QuitApplication()
    {
        Application.Quit();
    }
}
