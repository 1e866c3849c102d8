/// <summary>
/// LevelDriver picks one of the first three at random, so their order matters.
/// </summary>
public enum PathBoosterType
{
    Slow,
    Pause,
    Reverse
}
