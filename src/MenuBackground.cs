/*
 * Drives the menu backdrop's transitions with DOTween sequences: fading a CanvasGroup and sliding
 * a top bar and three pairs of bottom panels on and off screen. Each Show method returns a
 * sequence that first snaps every element off screen through ResetAll and then slides its chosen
 * pair, plus the top bar for level select and shop, to zero offset together. Hide methods slide
 * the same elements back out without resetting anything. Awake must run before any fade, because
 * the fades use the cached CanvasGroup.
 */
using DG.Tweening;
using UnityEngine;

public class MenuBackground : MonoBehaviour
{
    [SerializeField] private RectTransform topActionsObj;
    [SerializeField] private BottomElements mainMenuBottomElements;
    [SerializeField] private BottomElements levelSelectBottomElements;
    [SerializeField] private BottomElements shopBottomElements;

    private CanvasGroup canvasGroup;
    /// <summary>
    /// One duration is shared by fades and slides; Show methods use zero instead when animated is
    /// false, so their tweens finish at once.
    /// </summary>
    private static float animationDuration = 0.3f;
        
    private void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }
    
    public Sequence FadeIn()
    {
        // Alpha is zeroed inside a callback, so it happens when the sequence plays rather than
        // when it is built.
        return DOTween.Sequence()
            .AppendCallback(() => { canvasGroup.alpha = 0f; })
            .Append(canvasGroup.DOFade(1f, animationDuration));
    }
    
    public Sequence FadeOut()
    {
        return DOTween.Sequence()
            .Append(canvasGroup.DOFade(0f, animationDuration));
    }

    public void ResetAll()
    {
        // The top bar is parked above by its own height, and each panel is pushed out by its own
        // width; a 200-wide left panel sits at x = -200. Hide methods tween to these same
        // positions.
        topActionsObj.anchoredPosition = new Vector2(0f, topActionsObj.sizeDelta.y);
        topActionsObj.gameObject.SetActive(true);

        BottomElements[] allBottomElements = new[]
        {
            mainMenuBottomElements,
            levelSelectBottomElements,
            shopBottomElements,
        };
        // All three pairs are reset, so panels from the previous screen leave view before the new
        // pair slides in.
        foreach (BottomElements bottomElements in allBottomElements)
        {
            bottomElements.left.anchoredPosition = new Vector2(-bottomElements.left.sizeDelta.x, 0f);
            bottomElements.left.gameObject.SetActive(true);
            bottomElements.right.anchoredPosition = new Vector2(bottomElements.right.sizeDelta.x, 0f);
            bottomElements.right.gameObject.SetActive(true);
        }
    }

    private Sequence ShowBottomElements(BottomElements bottomElements, float dur)
    {
        // Both tweens are inserted at time 0, so the panels move in parallel.
        return DOTween.Sequence()
            .Insert(0f, bottomElements.left.DOAnchorPosX(0f, dur))
            .Insert(0f, bottomElements.right.DOAnchorPosX(0f, dur));
    }

    private Sequence HideBottomElements(BottomElements bottomElements, float dur)
    {
        return DOTween.Sequence()
            .Insert(0f, bottomElements.left.DOAnchorPosX(-bottomElements.left.sizeDelta.x, dur))
            .Insert(0f, bottomElements.right.DOAnchorPosX(bottomElements.right.sizeDelta.x, dur));
    }
    
    public Sequence ShowMainMenuElements(bool animated = false)
    {
        // Unlike level select and shop, the main menu defaults to no animation.
        float dur = animated ? animationDuration : 0f;
        Sequence seq = DOTween.Sequence()
            .Insert(0f, ShowBottomElements(mainMenuBottomElements, dur));

        return DOTween.Sequence()
            .AppendCallback(() => { ResetAll(); })
            .Append(seq);
    }
    
    public Sequence HideMainMenuElements()
    {
        // Hide methods take no flag and always animate over the full duration.
        float dur = animationDuration;
        Sequence seq = DOTween.Sequence()
            .Insert(0f, HideBottomElements(mainMenuBottomElements, dur));
        return seq;
    }
    
    public Sequence ShowLevelSelectElements(bool animated = true)
    {
        float dur = animated ? animationDuration : 0f;
        // The main menu never moves the top bar, so it stays at the raised position ResetAll gives
        // it.
        Sequence seq = DOTween.Sequence()
            .Insert(0f, topActionsObj.DOAnchorPosY(0f, dur))
            .Insert(0f, ShowBottomElements(levelSelectBottomElements, dur));

        return DOTween.Sequence()
            .AppendCallback(() => { ResetAll(); })
            .Append(seq);
    }
    
    public Sequence HideLevelSelectElements()
    {
        float dur = animationDuration;
        Sequence seq = DOTween.Sequence()
            .Insert(0f, topActionsObj.DOAnchorPosY(topActionsObj.sizeDelta.y, dur))
            .Insert(0f, HideBottomElements(levelSelectBottomElements, dur));
        return seq;
    }
    
    public Sequence ShowShopElements(bool animated = true)
    {
        float dur = animated ? animationDuration : 0f;
        Sequence seq = DOTween.Sequence()
            .Insert(0f, topActionsObj.DOAnchorPosY(0f, dur))
            .Insert(0f, ShowBottomElements(shopBottomElements, dur));
            
        return DOTween.Sequence()
            .AppendCallback(() => { ResetAll(); })
            .Append(seq);
    }
    
    public Sequence HideShopElements()
    {
        float dur = animationDuration;
        Sequence seq = DOTween.Sequence()
            .Insert(0f, topActionsObj.DOAnchorPosY(topActionsObj.sizeDelta.y, dur))
            .Insert(0f, HideBottomElements(shopBottomElements, dur));

        return seq;
    }
}
