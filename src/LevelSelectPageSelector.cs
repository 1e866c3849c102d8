/*
 * Tracks the selected level page, highlights its indicator image and forwards the choice to
 * LevelSelectPage. The scroll methods step one page and stop at the first and last pages.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectPageSelector : MonoBehaviour
{
    [SerializeField] private LevelSelectPage levelSelectPage;

    [SerializeField] private Sprite buttonSprite;
    [SerializeField] private Sprite buttonSelectedSprite;
    
    [SerializeField] private List<Image> pageButtons;

    private int selectedPage = 0;

    public int PageCount => pageButtons.Count;

    public void ScrollUp()
    {
        if (selectedPage == 0)
            return;
        SelectPage(selectedPage - 1);
    }

    public void ScrollDown()
    {
        if (selectedPage == pageButtons.Count - 1)
            return;
        SelectPage(selectedPage + 1);
    }
    
    /// <summary>
    /// The one-argument overload always animates the page change.
    /// </summary>
    public void SelectPage(int index)
    {
        SelectPage(index, true);
    }

    public void SelectPage(int index, bool animated)
    {
        // The index is stored without a range check, and the highlight and page contents both
        // follow it.
        selectedPage = index;
        ResetUI();
        levelSelectPage.ShowPage(selectedPage, animated);
    }

    private void ResetUI()
    {
        for (int i = 0; i < pageButtons.Count; i++)
        {
            if (i == selectedPage)
                pageButtons[i].sprite = buttonSelectedSprite;
            else
                pageButtons[i].sprite = buttonSprite;
            
            // Resizes each image to its new sprite, since the selected and normal sprites may
            // differ in size.
            pageButtons[i].SetNativeSize();
        }
    }
}
