using UnityEngine;

/// <summary>
/// Holds the level's target and counts the progress towards it.
/// </summary>
public class LevelModelManager : MonoBehaviour
{
	public static LevelModelManager Instance;
	public LevelType targetType;
	public int targetID;
	public float targetProgress;

	private void Awake()
	{
		Instance = this;
	}

	public bool CompareTarget(LevelType type, int id)
	{
		return type == targetType && id == targetID;
	}

	public void AddLevelTargetProgress(float amount)
	{
		targetProgress += amount;
	}
}

public enum LevelType
{
	GetObstacle
}
