/*
 * Holds ball colour assets reachable through the static i, which every Awake overwrites, so the
 * last instance to wake wins. It keeps the ordered normal colours and one special colour, and maps
 * boosters to ball colours and back through one inspector list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BallColors : MonoBehaviour
{
    public static BallColors i { get; private set; }

    /// <summary>
    /// In order; a level enables the first LevelData.enabledBallColorsCount of them.
    /// </summary>
    public List<BallColor> normalBallColors;
    public BallColor specialBoosterBallColor;

    [SerializeField] private List<BoosterBallColorsEntry> boosterBallColors;

    [System.Serializable]
    public class BoosterBallColorsEntry
    {
        public BoosterType booster;
        public BallColor ballColor;
    }

    private void Awake()
    {
        i = this;
    }

    public BoosterType GetBoosterByBallColor(BallColor ballColor)
    {
        // Both lookups scan the list and take the first match, so a duplicate resolves to the
        // earliest entry, and no match makes First throw InvalidOperationException.
        return boosterBallColors.First(e => e.ballColor == ballColor).booster;
    }

    public BallColor GetBallColorByBooster(BoosterType booster)
    {
        return boosterBallColors.First(e => e.booster == booster).ballColor;
    }
}
