using UnityEngine;

/// <summary>
/// The player's skill controller, as CleanObstacleShipEatItemTrigger names it.
/// </summary>
public class SkillControl : MonoBehaviour
{
}
