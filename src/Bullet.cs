/*
 * Moves a pooled projectile each frame, either homing on a collider's center or flying along a
 * fixed direction, then swaps its fly effect for its hit effect. The owner activates it, calls
 * SetForwardTarget or SetForwardDirection, then calls Logic once per frame. Logic returns true
 * only after the hit effect has started and curHitTime has reached maxHitTime. OnEnable resets the
 * per-flight state so a reused object starts fresh. Curve-tracing shots hand the path to
 * curveBullet, and 单点追踪爆炸 shots hurt enemies in a radius after blastDelay.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class Bullet : MonoBehaviour
{
	/// <summary>
	/// Units per second. For non-skill bullets, OnEnable overwrites this with the player's
	/// attackSpeed.
	/// </summary>
	public float speed = 1500;
	public GunShootType shootType;
	public enum BulletType
	{
		目标点,
		方向
	}

	BulletType bulletType;
	public Vector3 shootOffset;
	public float trailDelay;
	/// <summary>
	/// Travel cap. In target mode, -1 turns the cap off.
	/// </summary>
	[HideInInspector]
	public float maxDistance;
	public GameObject flyParticle;
	public GameObject hitParticle;
	public bool isSkill;
	public CurveTracingBullet curveBullet;
	public float blastDelay;
	public float radius;

	private float curDistance;
	private Vector3 direct;
	/// <summary>
	/// Starts at 1, so the hit phase lasts at least one second even when every particle duration is
	/// shorter.
	/// </summary>
	private float maxHitTime = 1;
	/// <summary>
	/// Set once per flight by PlayHitEffect. From then on Logic stops moving the bullet and only
	/// counts hit time.
	/// </summary>
	[HideInInspector]
	public bool isEffectHit;

	private void Awake()
	{
		InitHitTime();
	}

	private void OnEnable()
	{
		curDistance = 0;
		curHitTime = 0;

		flyParticle.SetActive(true);
		hitParticle.SetActive(false);
		PlayEffect(flyParticle);
		isEffectHit = false;
		isFlyEnd = false;
		if (!isSkill)
		{
			speed = PlayerControl.Instance.equipProperty.attackSpeed;
		}

		// ResetTrail is started by name, so it could also be stopped by name.
		StartCoroutine("ResetTrail");
	}

	private IEnumerator ResetTrail()
	{
		//获取运动路线上的拖尾，记录最终数值，出场动画先清空，重置再进行运动
		TrailRenderer[] trailArray = flyParticle.GetComponentsInChildren<TrailRenderer>();
		if (trailArray != null)
		{
			float[] trailTimeArray = new float[trailArray.Length];
			for (int i = 0; i < trailArray.Length; i++)
			{
				trailTimeArray[i] = trailArray[i].time;
				trailArray[i].time = 0;
			}
			// Waits one frame, then trailDelay seconds, before the saved trail times are put back.
			yield return 1;
			yield return new WaitForSeconds(trailDelay);
			for (int i = 0; i < trailArray.Length; i++)
			{
				trailArray[i].time = trailTimeArray[i];
			}
		}
	}

	/// <summary>
	/// Clears target so direction mode never reads a stale collider. For a curve shot the path ends
	/// at position + direct * maxDistance, e.g. (0,0,0) + (0,0,1) * 100 = (0,0,100).
	/// </summary>
	public void SetForwardDirection(Vector3 direct, float distance)
	{
		this.direct = direct;
		maxDistance = distance;
		target = null;
		bulletType = BulletType.方向;

		if (shootType == GunShootType.曲线追踪)
		{
			curveBullet.Initialize(transform.position, transform.position + direct * maxDistance, speed);
		}
	}

	private Collider target;
	private Vector3 targetPos;
	private bool isEnemyVisible;
	[HideInInspector]
	public bool isFlyEnd;
	/// <summary>
	/// Records the target's current center. isEnemyVisible lets UpdateBulletTarget keep tracking
	/// the target as it moves.
	/// </summary>
	public void SetForwardTarget(Collider target, float distance)
	{
		this.target = target;
		maxDistance = distance;
		targetPos = target.bounds.center;
		isEnemyVisible = true;
		bulletType = BulletType.目标点;

		if (shootType == GunShootType.曲线追踪)
		{
			curveBullet.Initialize(transform.position, targetPos, speed);
		}
	}

	//粒子播放完的时间，找特效组件最大
	private void InitHitTime()
	{
		// Passing true includes inactive children, because hitParticle stays inactive until a hit.
		// The hit phase then lasts as long as the longest particle duration.
		ParticleSystem[] particleList = hitParticle.GetComponentsInChildren<ParticleSystem>(true);
		if (particleList != null)
		{
			for (int i = 0; i < particleList.Length; i++)
			{
				maxHitTime = Mathf.Max(maxHitTime, particleList[i].duration);
			}
		}
	}

	private float curHitTime;
	/// <summary>
	/// Returns false while flying. It returns true once the hit effect's time has passed, and the
	/// manager then recycles the bullet.
	/// </summary>
	public bool Logic()
	{
		if (!isEffectHit)
		{
			if (bulletType == BulletType.目标点)
			{
				UpdateBulletTarget();
			}
			else if (bulletType == BulletType.方向)
			{
				UpdateBulletDirection();
			}
			return false;
		}
		else
		{
			return CheckEffectIsPlayOver(hitParticle);
		}
	}

	private void UpdateBulletTarget()
	{
		EnemyBase enemy;
		// Tracking stops once the target object is deactivated, and a dead enemy freezes
		// targetPos. Either way the bullet flies on to the last known point.
		if (isEnemyVisible)
		{
			if (target.gameObject.activeSelf)
			{
				enemy = target.gameObject.GetComponent<EnemyBase>();
				if (enemy != null)
				{
					if (!enemy.CheckDead())
					{
						targetPos = target.bounds.center;
					}
				}
				else
				{
					targetPos = target.bounds.center;
				}
			}
			else isEnemyVisible = false;
		}

		Vector3 pos = Vector3.zero;
		if (shootType == GunShootType.曲线追踪)
		{
			pos = curveBullet.UpdateBulletTarget(targetPos, Time.deltaTime);
		}
		else
		{
			float distance = Vector3.Distance(targetPos, transform.position);
			// Lerp with t = speed * dt / distance moves the bullet speed * dt closer each frame.
			// For example, 1500 * 0.02 = 30 units. If only 20 units remain, t exceeds 1, Lerp
			// clamps it, and the bullet lands on the target.
			pos = Vector3.Lerp(transform.position, targetPos, speed * Time.deltaTime / distance);
		}
		curDistance += Vector3.Distance(transform.position, pos);
		transform.position = pos;
		transform.forward = (targetPos - pos).normalized;

		// Coming within 1 unit counts as arrival.
		if (Vector3.Distance(transform.position, targetPos) < 1)
		{
			if (isEnemyVisible)
			{
				enemy = target.GetComponentInParent<EnemyBase>();
				if (enemy != null)
				{
					if (enemy.CanShoot())
					{
						// Skill bullets kill an Enemy outright; every other hit just calls OnHurt.
						if (isSkill && enemy is Enemy)
						{
							(enemy as Enemy).OnDead();
						}
						else
						{
							enemy.OnHurt();
						}
						// Marks a landed hit. BulletShootRepeat reads this to spawn the next
						// bullet in a chain.
						isFlyEnd = true;
					}
				}
				else if (isSkill)
				{
					// A skill bullet whose target is not an enemy knocks an obstacle away, and can
					// count toward a level target.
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
			PlayHitEffect();
		}
		else if (maxDistance != -1)
		{
			if (curDistance >= maxDistance)
			{
				PlayHitEffect();
			}
		}
	}

	private void UpdateBulletDirection()
	{
		if (shootType == GunShootType.曲线追踪)
		{
			transform.position = curveBullet.UpdateBulletDirection(Time.deltaTime);
			if (curveBullet.CheckPathOver())
			{
				PlayHitEffect();
			}
		}
		else
		{
			// Straight flight moves speed * dt along direct and adds the same amount to
			// curDistance.
			Vector3 pos = direct * Time.deltaTime * speed;
			transform.position += pos;
			transform.forward = direct;

			curDistance += Time.deltaTime * speed;
			if (curDistance >= maxDistance)
			{
				// With the 散弹 type, the whole spread ends together through the manager.
				if (BulletManager.instance.CheckScatteredBulletType())
				{
					BulletManager.instance.DestroyScatteredBullet(this);
				}
				else
				{
					PlayHitEffect();
				}
			}
		}
	}

	IEnumerator DelayBomb()
	{
		yield return new WaitForSeconds(blastDelay);
		Explosion(radius);
	}

	private void Explosion(object data)
	{
		// The radius arrives boxed and is unboxed to float. Only colliders on the Enemy layer are
		// tested.
		float radius = (float)data;
		Collider[] collider = Physics.OverlapSphere(transform.position, radius, 1 << LayerMask.NameToLayer("Enemy"));
		if (collider.Length > 0)
		{
			for (int i = 0; i < collider.Length; i++)
			{
				EnemyBase enemy = collider[i].GetComponentInParent<EnemyBase>();
				if (enemy.CanShoot())
				{
					enemy.OnHurt();
				}
			}
		}
	}

	private void OnTriggerEnter(Collider collider)
	{
		// Only 散弹 bullets deal damage on trigger contact, and they stop once their hit effect has
		// started.
		if (BulletManager.instance.CheckScatteredBulletType())
		{
			if (collider.CompareTag("Enemy") && !isEffectHit)
			{
				EnemyBase enemy = collider.GetComponentInParent<EnemyBase>();
				if (enemy.CanShoot())
				{
					enemy.OnHurt();
				}
			}
		}
	}

	public void PlayHitEffect()
	{
		// The guard makes repeated calls harmless. DestroyScatteredBullet calls this on every
		// member of a group.
		if (!isEffectHit)
		{
			isEffectHit = true;
			flyParticle.SetActive(false);
			hitParticle.SetActive(true);
			if (shootType == GunShootType.单点追踪爆炸)
			{
				StartCoroutine("DelayBomb");
			}
		}
	}

	private void PlayEffect(GameObject gameObject)
	{
		// Running particles are stopped and cleared before replay, so a reused bullet does not
		// carry over particles from its last flight.
		ParticleSystem[] particleList = gameObject.GetComponentsInChildren<ParticleSystem>();
		for (int i = 0; i < particleList.Length; i++)
		{
			if (particleList[i] != null)
			{
				if (particleList[i].isPlaying)
				{
					particleList[i].Stop();
					particleList[i].Clear();
				}
				particleList[i].Play();
			}
		}
	}

	private bool CheckEffectIsPlayOver(GameObject gameObject)
	{
		// curHitTime counts the time since the hit and is reset in OnEnable.
		curHitTime += Time.deltaTime;
		return curHitTime >= maxHitTime;
	}
}
