using UnityEngine;
using System.Collections;

/// <summary>
/// An enemy is listed with BulletManager while it is active. A dead enemy stays active until the
/// next frame, so loops over the enemy list are not cut short by a kill.
/// </summary>
public class EnemyBase : MonoBehaviour
{
	public int hp = 1;
	[HideInInspector]
	public bool isFirstShoot;
	[HideInInspector]
	public bool isSkillShoot;

	private void OnEnable()
	{
		BulletManager.instance.AddEnemy(gameObject);
	}

	private void OnDisable()
	{
		BulletManager.instance.RemoveEnemy(gameObject);
	}

	public bool CheckDead()
	{
		return hp <= 0;
	}

	public bool CanShoot()
	{
		return gameObject.activeSelf && !CheckDead();
	}

	public void OnHurt()
	{
		hp--;
		if (CheckDead())
		{
			StartCoroutine("Disappear");
		}
	}

	private IEnumerator Disappear()
	{
		yield return null;
		gameObject.SetActive(false);
	}
}
