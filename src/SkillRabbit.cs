using UnityEngine;

/// <summary>
/// Sent by SkillRabbitManager. It runs to a point, or to a collider where it does what a skill
/// bullet does on arrival, then goes.
/// </summary>
public class SkillRabbit : MonoBehaviour
{
	public float speed = 30;
	private Collider target;
	private Vector3 targetPos;

	public void Init(Vector3 direction, float distance)
	{
		target = null;
		targetPos = transform.position + direction.normalized * distance;
	}

	public void Init(Collider collider)
	{
		target = collider;
		targetPos = collider.bounds.center;
	}

	private void Update()
	{
		// A target that goes inactive is dropped, and the run ends at its last position.
		if (target != null)
		{
			if (target.gameObject.activeSelf)
				targetPos = target.bounds.center;
			else
				target = null;
		}
		float distance = Vector3.Distance(targetPos, transform.position);
		transform.forward = (targetPos - transform.position).normalized;
		transform.position = Vector3.Lerp(transform.position, targetPos, speed * Time.deltaTime / distance);
		if (Vector3.Distance(transform.position, targetPos) < 1)
		{
			if (target != null)
			{
				OnArrive();
			}
			Destroy(gameObject);
		}
	}

	private void OnArrive()
	{
		EnemyBase enemy = target.GetComponentInParent<EnemyBase>();
		if (enemy != null)
		{
			if (enemy.CanShoot())
			{
				if (enemy is Enemy)
				{
					(enemy as Enemy).OnDead();
				}
				else
				{
					enemy.OnHurt();
				}
			}
			return;
		}
		ObstacleComponent obstacle = target.GetComponentInParent<ObstacleComponent>();
		if (obstacle != null && !obstacle.CheckHitFly())
		{
			obstacle.OnHitFly(PlayerControl.Instance.trans.forward, PlayerControl.Instance.trans.up);
			if (GameControl.instance.isLevelMode && LevelModelManager.Instance.CompareTarget(LevelType.GetObstacle, obstacle.obstacleID))
			{
				LevelModelManager.Instance.AddLevelTargetProgress(1);
			}
		}
	}
}
