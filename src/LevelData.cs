/*
 * Serialized level asset holding the player position, ball paths, obstacles, seashells, colour
 * settings, star conditions and bonus reward. PrecomputeData stores the runtime index and number
 * and prepares every path once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[CreateAssetMenu]
public class LevelData : ScriptableObject
{
	public PlayerData player;
	
	public List<LevelPathData> levelPaths;
	public List<SolidObstacleData> solidObstacles = new List<SolidObstacleData>();
	public List<LaserObstacleData> laserObstacles = new List<LaserObstacleData>();
    public List<CloudsObstacleData> cloudsObstacles = new List<CloudsObstacleData>();
	public List<SeashellData> seashells = new List<SeashellData>();
	
	public List<string> disabledBallColorNames = new List<string>();
	public int _enabledBallColorsCount = -1; // -1 is initial value to configure value in the editor
	/// <summary>
	/// Returns the explicit count when one has been set. Otherwise it is 6 minus the disabled
	/// names, so two disabled colours give 4.
	/// </summary>
	public int enabledBallColorsCount
	{
		get
		{
			if (_enabledBallColorsCount != -1)
				return _enabledBallColorsCount;
			
			return 6 - disabledBallColorNames.Count;
		}
	}

	public List<int> requiredScores = new List<int>(){ 1000, 1200, 1400 };

	public bool isBonusLevel;
	public List<LevelStarData> stars = new List<LevelStarData>() {
		new LevelStarData(), new LevelStarData(), new LevelStarData()
	};

	public BonusLevelReward bonusLevelReward = new BonusLevelReward();

	[NonSerialized] public int index;
	[NonSerialized] public int levelNumber;

	[NonSerialized] private bool precomputed = false;

	public string levelNumberText => isBonusLevel 
		? $"{Managers.LocalizationManager.GetBONUSLEVEL()} {levelNumber}" 
		: $"{Managers.LocalizationManager.GetLEVEL()} {levelNumber}";

	/// <summary>
	/// Runs only once unless force is true. The -1 defaults are stored as given.
	/// </summary>
	public void PrecomputeData(int index = -1, int levelNumber = -1, bool force = false)
	{
		if (precomputed && !force)
			return;

		this.index = index;
		this.levelNumber = levelNumber;

		for (int i = 0; i < levelPaths.Count; i++)
			levelPaths[i].PrecomputeData(i);

		precomputed = true;
	}
}
