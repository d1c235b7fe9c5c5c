/*
 * Each fact builds a scene with Scene.Build and equips a bullet type and count through
 * SetBulletPrefab or readies a skill. It then acts with Press, AddTrigger or a manager call, and
 * steps the frame loop with Scene.Run before asserting on bullets, enemy hit points, obstacles and
 * level progress. Asserts placed between Run calls pin down timing: what must not have happened
 * yet after one step and what must have happened after the next.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The tests share the engine's and the game's static singletons.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job, through the scene the host example builds and the stand-in's frame loop.
/// </summary>
public class JobTests
{
	/// <summary>
	/// Type 1 with count 1 gives one bullet per press, which sets up the switch below.
	/// </summary>
	[Fact]
	public void EquippingAGunLoadsItsPrefabAndClearsTheOldBullets()
	{
		Scene s = Scene.Build();
		s.bulletManager.SetBulletPrefab(1, 1);
		s.Press(new Vector3(0, 0, 20));
		Assert.Single(Scene.Bullets());

		// Switching to another type empties Scene.Bullets at once, before any frame runs or any
		// new press.
		s.bulletManager.SetBulletPrefab(2, 3);
		Assert.Empty(Scene.Bullets());
		Assert.True(s.bulletManager.CheckScatteredBulletType());
		// The shoot point is expected at local (0, 1.5, 1.1) for type 2, so the prefab change also
		// moves where bullets start.
		Assert.Equal(new Vector3(0, 1.5f, 1.1f), s.bulletManager.shootPoint.localPosition);
		s.Press(new Vector3(0, 0, 20));
		Assert.Equal(3, Scene.Bullets().Length);
	}

	[Fact]
	public void PressingAnEnemyShootsItAndPoolsTheBullet()
	{
		Scene s = Scene.Build();
		s.bulletManager.SetBulletPrefab(1, 1);
		Enemy enemy = s.AddEnemy<Enemy>(new Vector3(4, 0, 30), 2);

		// Console output is captured around the press alone because the sound cue is checked as
		// text; the old writer goes back before the asserts.
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		s.Press(Scene.Center(enemy));
		Console.SetOut(console);
		Assert.Contains("sound: bullet", output.ToString());
		Assert.Equal(1, s.player.animator.GetInteger("ShootDir"));
		Assert.True(s.tips.clickMark.gameObject.activeSelf);
		Bullet bullet = Assert.Single(Scene.Bullets());
		// With hp 2 the one hit has landed by 0.4, leaving hp 1; the bullet is still active at 1.2
		// in all and inactive by 1.5, so it leaves play well after the hit.
		Scene.Run(0.4f);
		Assert.Equal(1, enemy.hp);
		Scene.Run(0.8f);
		Assert.True(bullet.gameObject.activeSelf);
		Scene.Run(0.3f);
		Assert.False(bullet.gameObject.activeSelf);

		// The second press must reuse the same bullet: Bullets still holds only this one, now
		// active again.
		s.Press(Scene.Center(enemy));
		Assert.Same(bullet, Assert.Single(Scene.Bullets()));
		Assert.True(bullet.gameObject.activeSelf);
	}

	[Fact]
	public void PressingTheGroundEndsThereAndTheSkyAtAttackDistance()
	{
		Scene s = Scene.Build();
		s.bulletManager.SetBulletPrefab(1, 1);
		// A ground point at z 20; by 0.5 the bullet has hit and stopped between z 20 and 22.
		s.Press(new Vector3(0, 0, 20));
		Scene.Run(0.5f);
		Bullet bullet = Scene.Bullets()[0];
		Assert.True(bullet.isEffectHit);
		Assert.InRange(bullet.transform.position.z, 20, 22);

		// A point in the sky with nothing to hit; the bullet that ends above y 10 must stop 59 to
		// 62 from the shoot point.
		s.Press(new Vector3(0, 30, 60));
		Scene.Run(1);
		bullet = Scene.Bullets().Single(b => b.transform.position.y > 10);
		Assert.True(bullet.isEffectHit);
		Assert.InRange(Vector3.Distance(bullet.transform.position, s.bulletManager.shootPoint.position), 59, 62);
	}

	[Fact]
	public void SpreadShotHurtsEveryEnemyItPassesThrough()
	{
		Scene s = Scene.Build();
		s.bulletManager.SetBulletPrefab(2, 5);
		// Two enemies in a line with hp 9; after 0.7 each must have lost some but not all hp, so
		// the spread went through the first one.
		Enemy[] row = { s.AddEnemy<Enemy>(new Vector3(0, 0, 20), 9), s.AddEnemy<Enemy>(new Vector3(0, 0, 40), 9) };
		s.Press(Scene.Center(row[0]));
		Assert.Equal(5, Scene.Bullets().Length);
		Scene.Run(0.7f);
		Assert.All(row, e => Assert.InRange(e.hp, 1, 8));
		Assert.All(Scene.Bullets(), b => Assert.True(b.isEffectHit));
	}

	[Fact]
	public void EachSpreadEndsOnlyItsOwnBulletsWhenThePoolReusesThem()
	{
		Scene s = Scene.Build();
		s.bulletManager.SetBulletPrefab(2, 3);
		s.Press(new Vector3(0, 0, 40));
		s.Press(new Vector3(0, 0, 40));
		Scene.Run(3);
		// Same type as before, so the pool from the six earlier bullets is kept and only the count
		// becomes five.
		s.bulletManager.SetBulletPrefab(2, 5);
		s.Press(new Vector3(0, 0, 40));
		Bullet[] first = Scene.Bullets().Where(b => b.gameObject.activeSelf).ToArray();
		Scene.Run(0.3f);
		s.Press(new Vector3(0, 0, 40));
		Scene.Run(0.35f);
		// At 0.65 after its press the first spread has ended, while exactly five active bullets,
		// the later spread, still fly; ending one spread must not reach bullets the pool handed to
		// the other.
		Assert.All(first, b => Assert.True(b.isEffectHit));
		Assert.Equal(5, Scene.Bullets().Count(b => b.gameObject.activeSelf && !b.isEffectHit));
	}

	[Fact]
	public void LightningChainJumpsToTheNearestEnemyInRangeUntilCountIsSpent()
	{
		Scene s = Scene.Build();
		s.bulletManager.SetBulletPrefab(3, 3);
		Enemy first = s.AddEnemy<Enemy>(new Vector3(0, 0, 20), 2);
		Enemy near = s.AddEnemy<Enemy>(new Vector3(6, 0, 24), 2);
		Enemy next = s.AddEnemy<Enemy>(new Vector3(-6, 0, 40), 2);
		Enemy farther = s.AddEnemy<Enemy>(new Vector3(-20, 0, 44), 2);
		Enemy outOfRange = s.AddEnemy<Enemy>(new Vector3(0, 0, 65), 2);
		s.Press(Scene.Center(first));
		Scene.Run(2);
		// From first, near is about 7.2 away (√(36+16)); from near, next is 20 away and farther
		// about 32.8, so the chain runs first, near, next and stops at the count of three.
		Assert.Equal(new[] { 1, 1, 1, 2, 2 }, new[] { first, near, next, farther, outOfRange }.Select(e => e.hp));
		Assert.Equal(3, Scene.Bullets().Length);
	}

	[Fact]
	public void CurveShotFollowsItsPathToTheTarget()
	{
		Scene s = Scene.Build();
		s.bulletManager.SetBulletPrefab(4, 1);
		Enemy enemy = s.AddEnemy<Enemy>(new Vector3(0, 0, 50), 2);
		s.Press(Scene.Center(enemy));
		Scene.Run(0.3f);
		// The enemy at z 50 is untouched at 0.3 and hit by 0.7, so the curved flight takes longer
		// than 0.3.
		Assert.Equal(2, enemy.hp);
		Scene.Run(0.4f);
		Assert.Equal(1, enemy.hp);
	}

	[Fact]
	public void DelayedBlastHurtsEnemiesWithinItsRadius()
	{
		Scene s = Scene.Build();
		s.bulletManager.SetBulletPrefab(5, 1);
		Enemy target = s.AddEnemy<Enemy>(new Vector3(0, 0, 30), 3);
		Enemy inside = s.AddEnemy<Enemy>(new Vector3(6, 0, 32), 3);
		Enemy outside = s.AddEnemy<Enemy>(new Vector3(0, 0, 45), 3);
		s.Press(Scene.Center(target));
		Scene.Run(0.4f);
		// At 0.4 only the direct hit has landed; by 0.9 the blast has hurt the target again and
		// inside, about 6.3 away (√(36+4)), but not outside, 15 away.
		Assert.Equal(new[] { 2, 3, 3 }, new[] { target, inside, outside }.Select(e => e.hp));
		Scene.Run(0.5f);
		Assert.Equal(new[] { 1, 2, 3 }, new[] { target, inside, outside }.Select(e => e.hp));
	}

	[Fact]
	public void LightSkillShootsFromTheSpawnPool()
	{
		Scene s = Scene.Build();
		s.bulletManager.SetBulletPrefab(1, 1);
		s.skillManager.isLightEffect = true;
		Enemy enemy = s.AddEnemy<Enemy>(new Vector3(0, 0, 30), 3);
		s.Press(Scene.Center(enemy));
		// The effect is looked up by its clone name, since the press makes no Bullet at all.
		GameObject effect = GameObject.Find("BulletEffect(Clone)");
		Assert.NotNull(effect);
		Assert.Empty(Scene.Bullets());
		Scene.Run(1.5f);
		Assert.True(enemy.CheckDead());
		Assert.False(effect.activeSelf);
		s.Press(new Vector3(0, 0, 20));
		// A later press reuses the same effect object rather than making another.
		Assert.Same(effect, GameObject.Find("BulletEffect(Clone)"));
	}

	[Fact]
	public void RabbitSkillTakesTheEnemyThenTheObstacleThenStops()
	{
		// The same checks run for rabbit types 0 and 1, each on a fresh scene.
		foreach (int type in new[] { 0, 1 })
		{
			Scene s = Scene.Build();
			Enemy enemy = s.AddEnemy<Enemy>(new Vector3(3, 0, 20), 3);
			ObstacleComponent obstacle = s.AddObstacle(new Vector3(-3, 0, 15), 2);
			s.rabbitManager.Distance = 40;
			s.rabbitManager.Init(type);
			s.rabbitManager.gameObject.SetActive(true);
			Scene.Run(0.1f);
			// The obstacle is nearer, yet only the enemy is taken in the first 0.1.
			Assert.True(enemy.isSkillShoot);
			Assert.False(obstacle.isSkillShoot);
			Scene.Run(2);
			Assert.True(enemy.CheckDead());
			Assert.True(obstacle.CheckHitFly());
			Assert.Equal(1, s.level.targetProgress);
			Assert.False(s.rabbitManager.gameObject.activeSelf);
		}
	}

	[Fact]
	public void ReviveKillsTheEnemiesNearThePlayer()
	{
		Scene s = Scene.Build();
		Enemy near = s.AddEnemy<Enemy>(new Vector3(0, 0, 20), 3);
		Enemy near2 = s.AddEnemy<Enemy>(new Vector3(5, 0, 40), 3);
		Enemy away = s.AddEnemy<Enemy>(new Vector3(0, 0, 80), 3);
		s.bulletManager.Resurrection();
		Assert.True(near.CheckDead());
		Assert.True(near2.CheckDead());
		Assert.False(away.CheckDead());
	}

	[Fact]
	public void TurnedCleanObstacleItemFliesAlongItsFacingAndRemovesObstacles()
	{
		Scene s = Scene.Build();
		ObstacleComponent target = s.AddObstacle(new Vector3(10, 0, 20), 2);
		ObstacleComponent other = s.AddObstacle(new Vector3(16, 0, 20), 1);
		// The trigger is turned 90 about the up axis, so its forward is +x, toward the target 10
		// away.
		CleanObstacleItem item = Scene.AddTrigger<CleanObstacleItem>(new Vector3(0, 0, 20), 90);
		Scene.Run(0.5f);
		Assert.InRange(item.transform.position.x, 9.9f, 10.1f);
		Assert.InRange(item.transform.position.z, 19.9f, 20.1f);
		Scene.Run(0.3f);
		Assert.False(target.CheckPlayerHurt());
		// The other obstacle, 6 past the target along x, is removed too, but progress counts only
		// 1.
		Assert.False(other.gameObject.activeSelf);
		Assert.Equal(1, s.level.targetProgress);
		Scene.Run(0.3f);
		// Assert.False goes through Object's implicit bool, which is false once the item is
		// destroyed.
		Assert.False(item);
	}

	[Fact]
	public void CleanObstacleTriggerKnocksAnObstacleFlyingOnce()
	{
		Scene s = Scene.Build();
		ObstacleComponent obstacle = s.AddObstacle(new Vector3(0, 0, 20), 2);
		Scene.AddTrigger<CleanObstacleTrigger>(new Vector3(0, 0, 20), 0);
		// Two triggers on one obstacle still give progress 1, so an obstacle flies only once.
		Scene.AddTrigger<CleanObstacleTrigger>(new Vector3(0, 0, 20), 0);
		Scene.Run(0.2f);
		Assert.True(obstacle.CheckHitFly());
		Assert.Equal(1, s.level.targetProgress);
		Assert.True(obstacle.transform.position.y > 1 && obstacle.transform.position.z > 21);
		Scene.Run(0.5f);
		Assert.False(obstacle.gameObject.activeSelf);
	}

	[Fact]
	public void ShipEatTriggerRemovesAnObstacle()
	{
		Scene s = Scene.Build();
		ObstacleComponent obstacle = s.AddObstacle(new Vector3(0, 0, 20), 2);
		Scene.AddTrigger<CleanObstacleShipEatTrigger>(new Vector3(0, 0, 20), 0);
		Scene.Run(0.1f);
		Assert.False(obstacle.CheckPlayerHurt());
		Assert.False(obstacle.gameObject.activeSelf);
		// Unlike the clean trigger, eating an obstacle adds nothing to progress.
		Assert.Equal(0, s.level.targetProgress);
	}

	[Fact]
	public void ShipEatItemTriggerLeavesTheObstacleInPlay()
	{
		Scene s = Scene.Build();
		ObstacleComponent obstacle = s.AddObstacle(new Vector3(0, 0, 20), 2);
		Scene.AddTrigger<CleanObstacleShipEatItemTrigger>(new Vector3(0, 0, 20), 0).skillControl = s.player.GetComponent<SkillControl>();
		Scene.Run(0.1f);
		Assert.True(obstacle.CheckPlayerHurt());
		Assert.True(obstacle.gameObject.activeSelf);
	}
}
