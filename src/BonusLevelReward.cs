/// <summary>
/// Booster type and amount granted for a bonus level's first clear.
/// </summary>
[System.Serializable]
public class BonusLevelReward
{
	public BoosterType booster;
	public int quantity = 5;
}
