using System;

/// <summary>
/// The equipped gun's values: bullet speed and range.
/// </summary>
[Serializable]
public class EquipProperty
{
	public float attackSpeed;
	public float attackDistance;
}
