using UnityEngine;

/// <summary>
/// The program's start. It sets the game running, hands each press of the screen to BulletManager
/// and updates the bullets every running frame.
/// </summary>
public class GameControl : MonoBehaviour
{
	public static GameControl instance;
	public bool isLevelMode;

	private void Awake()
	{
		instance = this;
		Master.GameState = GameState.Running;
	}

	private void Update()
	{
		if (Master.GameState == GameState.Running)
		{
			if (Input.GetMouseButtonDown(0))
			{
				BulletManager.instance.EnemySelected(Input.mousePosition);
			}
			BulletManager.instance.UpdateBullet();
		}
	}
}
