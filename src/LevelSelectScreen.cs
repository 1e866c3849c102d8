/*
 * On start, opens the page holding the highest unlocked level with no stars yet, falling back to
 * the last page when none is found.
 */
using UnityEngine;
using DG.Tweening;

public class LevelSelectScreen : MonoBehaviour
{
    [SerializeField] private LevelSelectPageSelector pageSelector;

    private void Start()
    {
        int levelToSelect = -1;
        // Searching from the last level
        for (int i = 20 * pageSelector.PageCount - 1; i >= 0; i--)
        {
            LevelStatus s = Managers.PlayerManager.levelStatuses[i];
            if (s.GetIsUnlocked() && s.GetStarCount() == 0)
            {
                levelToSelect = i;
                break;
            }
        }
        if (levelToSelect == -1)
            levelToSelect = 20 * pageSelector.PageCount - 1;
        
        // Pages hold 20 levels, matching the 5 by 4 grid, so for example level 27 opens page 1.
        int pageToSelect = levelToSelect / 20;
        pageSelector.SelectPage(pageToSelect, animated: false);
    }
}
