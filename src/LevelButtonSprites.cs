/*
 * Holds the sprites used by level buttons, including a full and an empty sprite for each booster
 * type, reached through a dictionary keyed by booster.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

[Serializable]
public class LevelButtonBoosterSprites
{
    public BoosterType booster;
    public Sprite full;
    public Sprite empty;
}

[CreateAssetMenu]
public class LevelButtonSprites : ScriptableObject
{
    public Sprite levelUnlocked;
    public Sprite levelLocked;
    public Sprite bonusLevel;
    public Sprite bonusLevelCompleted;

    /// <summary>
    /// The default list has one entry per BoosterType value, so a new asset starts with every type
    /// listed for sprites to be filled in.
    /// </summary>
    [SerializeField] private List<LevelButtonBoosterSprites> boostersArr = Enum.GetValues(typeof(BoosterType))
        .Cast<BoosterType>()
        .Select(b => new LevelButtonBoosterSprites() { booster = b })
        .ToList();

    [NonSerialized]
    private Dictionary<BoosterType, LevelButtonBoosterSprites> _boosters;
    /// <summary>
    /// Built lazily on first access and not serialized; ToDictionary throws if two entries share a
    /// booster, and list edits made after the first access are not picked up.
    /// </summary>
    public Dictionary<BoosterType, LevelButtonBoosterSprites> boosters
    {
        get
        {
            if (_boosters == null)
                InitBoosters();
            return _boosters;
        }
    }

    void InitBoosters()
    {
        _boosters = boostersArr.ToDictionary(s => s.booster);
    }
}
