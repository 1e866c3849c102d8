/// <summary>
/// Every obstacle on a path that is not a log is one edge of a tooth pair.
/// </summary>
public enum PathObstacleType
{
    Log,
    Teeth
}
