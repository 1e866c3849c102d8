/*
 * Builds a fixed grid of level buttons once, scaled uniformly to fit the page, and on ShowPage
 * hands each button its level id for the requested page. Buttons are laid out in a snake order so
 * numbering runs left to right and then right to left on alternate rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class LevelSelectPage : MonoBehaviour
{
    [SerializeField] private LevelButton levelButtonPrefab;
    [SerializeField] private CanvasGroup bgCG;

    private List<LevelButton> levelButtons;

    private int rowCount = 5;
    private int columnCount = 4;

    private RectTransform rectTransform;

    private bool initialized;

    void Awake()
    {
        rectTransform = transform as RectTransform;
    }

    private void Start()
    {
        InitLayoutIfNeeded();
    }

    void InitLayoutIfNeeded()
    {
        if (initialized)
            return;
        
        Vector2 totalSize = rectTransform.rect.size;
        Vector2 size = (levelButtonPrefab.transform as RectTransform).rect.size;
        // The smaller of the two fits wins, keeping buttons square to the prefab: a 400x600 page
        // with 100x100 buttons gives 1 across and 1.2 down, so the scale is 1.
        float scaleFactorX = totalSize.x / columnCount / size.x;
        float scaleFactorY = totalSize.y / rowCount / size.y;
        float scaleFactor = Mathf.Min(scaleFactorX, scaleFactorY);
        Vector2 sizeScaled = size * scaleFactor;

        levelButtons = new List<LevelButton>();
        for (int i = 0; i < rowCount * columnCount; i++)
        {
            int x = i % columnCount;
            // Every second row is mirrored: with 4 columns, indices 4 to 7 start at x 0 to 3 and
            // map to 3, 2, 1, 0.
            if (i % (columnCount * 2) >= columnCount)
                x = (2 * columnCount - x - 1) % columnCount;
            // The first column sits at 0 and the last flush with the right edge, with rows
            // stepping down as negative y; this needs more than one row and column to avoid
            // dividing by zero.
            float xPos = Mathf.Lerp(0, totalSize.x - sizeScaled.x, (float)x / (columnCount - 1));
            float yPos = Mathf.Lerp(0, -(totalSize.y - sizeScaled.y), (float)(i / columnCount) / (rowCount - 1));
            LevelButton b = Instantiate(levelButtonPrefab, rectTransform);
            b.rectTransform.localScale = new Vector3(scaleFactor, scaleFactor, 1);
            b.rectTransform.anchoredPosition = new Vector2(xPos, yPos);
            levelButtons.Add(b);
        }

        initialized = true;
    }

    public void ShowPage(int index, bool animated = true)
    {
        // ShowPage can run before this object's Start, so the layout is built on demand.
        InitLayoutIfNeeded();
        
        for (int i = 0; i < levelButtons.Count; i++)
            levelButtons[i].Init(i + index * levelButtons.Count, animated: animated);

        if (animated)
        {
            Sequence seq = DOTween.Sequence();
            seq.Append(bgCG.DOFade(0, 0.23f).SetEase(Ease.OutCubic));
            seq.Append(bgCG.DOFade(1, 0.23f).SetEase(Ease.InCubic));
        }
    }
}
