/// <summary>
/// Serialized star rule: a condition and its threshold value.
/// </summary>
[System.Serializable]
public class LevelStarData
{
	public LevelStarCondition condition;
	public int value;
}
