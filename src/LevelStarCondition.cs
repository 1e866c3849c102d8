/// <summary>
/// Lists the conditions a level star can depend on, from plain completion to score.
/// </summary>
public enum LevelStarCondition
{
    CompleteLevel,
    LongestCombo,
    NumberOfCombos,
    Score
}
