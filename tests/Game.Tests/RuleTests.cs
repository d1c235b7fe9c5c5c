/*
 * Each fact pins one rule the jobs rely on. It covers how long a bullet stays out of the pool,
 * when SetBulletPrefab reloads or keeps its pool, and which enemies a press may shoot. It also
 * checks how CurvePath maps time to a point and which targets the rabbit skill passes over.
 */
using UnityEngine;
using Xunit;
using ZPStudio;

/// <summary>
/// The rules the jobs rest on, related cases grouped.
/// </summary>
public class RuleTests
{
	[Fact]
	public void ABulletStaysOutOfThePoolWhileItsLongestHitEffectPlays()
	{
		Scene s = Scene.Build();
		// This changes the prefab itself before equipping, so the bullet made from it carries the
		// longer hit particle.
		Resources.Load<GameObject>("Bullet/Bullet_1").GetComponent<Bullet>().hitParticle.GetComponent<ParticleSystem>().duration = 2;
		s.bulletManager.SetBulletPrefab(1, 1);
		s.Press(new Vector3(0, 0, 20));
		Scene.Run(1.8f);
		Bullet bullet = Scene.Bullets()[0];
		Assert.True(bullet.gameObject.activeSelf);
		Scene.Run(0.5f);
		Assert.False(bullet.gameObject.activeSelf);
	}

	[Fact]
	public void EquippingTypeBelowOneOrTheSameTypeKeepsPrefabAndPoolButStoresCount()
	{
		Scene s = Scene.Build();
		s.bulletManager.SetBulletPrefab(2, 3);
		// Type 0 is below one, so the type 2 prefab stays and only the count becomes 5.
		s.bulletManager.SetBulletPrefab(0, 5);
		s.Press(new Vector3(0, 0, 20));
		Assert.Equal(5, Scene.Bullets().Length);
		s.bulletManager.SetBulletPrefab(2, 3);
		// Re-equipping the same type clears nothing: the five bullets remain.
		Assert.Equal(5, Scene.Bullets().Length);

		// Loaded once: a prefab registered later under the same path is not read.
		s.bulletManager.SetBulletPrefab(1, 1);
		Engine.Register("Bullet/Bullet_2", Resources.Load<GameObject>("Bullet/Bullet_1"));
		s.bulletManager.SetBulletPrefab(2, 3);
		Assert.True(s.bulletManager.CheckScatteredBulletType());
	}

	[Fact]
	public void OnlyEnemiesAheadAndNearTheRoadAreShotAndOnlyTheBossAtAnyRange()
	{
		Scene s = Scene.Build();
		s.bulletManager.SetBulletPrefab(1, 1);
		// These are off to the side at x 25, behind at z -4, and a ground point behind; none of
		// these presses makes a bullet.
		s.Press(Scene.Center(s.AddEnemy<Enemy>(new Vector3(25, 0, 30), 1)));
		s.Press(Scene.Center(s.AddEnemy<Enemy>(new Vector3(0, 0, -4), 1)));
		s.Press(new Vector3(4, 0, -5));
		Assert.Empty(Scene.Bullets());

		Enemy far = s.AddEnemy<Enemy>(new Vector3(0, 0, 100), 1);
		CarrotBoss boss = s.AddEnemy<CarrotBoss>(new Vector3(6, 0, 100), 1);
		s.Press(Scene.Center(far));
		s.Press(Scene.Center(boss));
		Scene.Run(1.5f);
		Assert.Equal(1, far.hp);
		// At z 100 the plain enemy is not hurt, but the boss is.
		Assert.Equal(0, boss.hp);
	}

	[Fact]
	public void CurvePathRunsABezierOverItsLifeTimeThroughItsSpeedCurve()
	{
		Vector3[] points = { Vector3.zero, new Vector3(10, 10, 0), new Vector3(20, 0, 0) };
		CurvePath path = new CurvePath(2, points, new AnimationCurve());
		// Lifetime 2 and time 1 give t 0.5: 0.25·(0,0,0) + 0.5·(10,10,0) + 0.25·(20,0,0) = (10, 5,
		// 0); the keyless curve leaves time linear.
		Assert.Equal(new Vector3(10, 5, 0), path.GetPositionAtTime(1));
		Assert.False(path.IsOver(1.9f));
		Assert.True(path.IsOver(2));
		path.AdjustEndPoint(new Vector3(30, 0, 0));
		// Past the lifetime the path sits on the moved end point.
		Assert.Equal(new Vector3(30, 0, 0), path.GetPositionAtTime(3));

		CurvePath eased = new CurvePath(2, new[] { Vector3.zero, new Vector3(10, 10, 0), new Vector3(20, 0, 0) }, new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0.5f)));
		// The curve maps 1 to 0.5, so time 2 lands on t 0.5 and the same midpoint.
		Assert.Equal(new Vector3(10, 5, 0), eased.GetPositionAtTime(2));
	}

	[Fact]
	public void RabbitSkillSkipsProtectedOrBehindObstaclesAndABossThatDoesNotRest()
	{
		Scene s = Scene.Build();
		CarrotBoss boss = s.AddEnemy<CarrotBoss>(new Vector3(0, 0, 20), 3);
		ObstacleComponent shielded = s.AddObstacle(new Vector3(-3, 0, 15), 2);
		shielded.skillProtected = true;
		ObstacleComponent behind = s.AddObstacle(new Vector3(0, 0, -10), 2);
		s.rabbitManager.Distance = 40;
		s.rabbitManager.Init(0);
		s.rabbitManager.gameObject.SetActive(true);
		Scene.Run(2);
		// The unresting boss, the protected obstacle and the one behind are all skipped, and the
		// manager still turns itself off.
		Assert.False(boss.isSkillShoot || shielded.isSkillShoot || behind.isSkillShoot);
		Assert.False(s.rabbitManager.gameObject.activeSelf);

		boss.isRest = true;
		s.rabbitManager.Init(0);
		s.rabbitManager.gameObject.SetActive(true);
		Scene.Run(0.1f);
		// Once the boss rests, it is taken within 0.1.
		Assert.True(boss.isSkillShoot);
	}
}
