/*
 * Returns level data by list index, numbering regular and bonus levels in two separate sequences
 * before each lookup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelDataManager : MonoBehaviour
{
    [SerializeField] private List<LevelData> levels;

    [NonSerialized] private bool precomputed = false;

    private void PrecomputeLevelsData()
    {
        // The two counters give bonus levels their own numbering. For example, the list [regular,
        // bonus, regular] gets numbers 1, 1 and 2 at indices 0, 1 and 2.
        int levelNum = 1;
        int bonusLevelNum = 1;

        for (int i = 0; i < levels.Count; i++)
        {
            if (levels[i].isBonusLevel)
            {
                levels[i].PrecomputeData(i, bonusLevelNum, false);
                bonusLevelNum += 1;
            }
            else
            {
                levels[i].PrecomputeData(i, levelNum, false);
                levelNum += 1;
            }
        }
    }

    public LevelData GetLevel(int index)
    {
        if (!precomputed)
        {
            PrecomputeLevelsData();
        }

        // An index past the end of the list returns null.
        if (index >= levels.Count)
        {
            return null;
        }

        return levels[index];
    }

    void Update()
    {
        
    }
}
