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
	public static Vector3 Center(Component c)
	{
		return c.GetComponent<Collider>().bounds.center;
	}

	[Fact]
	public void PressingAnEnemyShootsItAndPoolsTheBullet()
	{
		Scene s = Scene.Build();
		s.bulletManager.SetBulletPrefab(1, 1);
		Enemy enemy = s.AddEnemy<Enemy>(new Vector3(4, 0, 30), 2);

		s.Press(Center(enemy));
		Assert.Equal(1, s.player.animator.GetInteger("ShootDir"));
		Assert.True(s.tips.clickMark.gameObject.activeSelf);
		Bullet bullet = Assert.Single(Scene.Bullets());
		Scene.Run(0.4f);
		Assert.Equal(1, enemy.hp);
		Scene.Run(0.8f);
		Assert.True(bullet.gameObject.activeSelf);
		Scene.Run(0.3f);
		Assert.False(bullet.gameObject.activeSelf);

		s.Press(Center(enemy));
		Assert.Same(bullet, Assert.Single(Scene.Bullets()));
		Assert.True(bullet.gameObject.activeSelf);
	}

	[Fact]
	public void TurnedCleanObstacleItemFliesAlongItsFacingAndRemovesObstacles()
	{
		Scene s = Scene.Build();
		ObstacleComponent target = s.AddObstacle(new Vector3(10, 0, 20), 2);
		ObstacleComponent other = s.AddObstacle(new Vector3(16, 0, 20), 1);
		CleanObstacleItem item = Scene.AddTrigger<CleanObstacleItem>(new Vector3(0, 0, 20), 90);
		Scene.Run(0.5f);
		Assert.InRange(item.transform.position.x, 9.9f, 10.1f);
		Assert.InRange(item.transform.position.z, 19.9f, 20.1f);
		Scene.Run(0.3f);
		Assert.False(target.CheckPlayerHurt());
		Assert.False(other.gameObject.activeSelf);
		Assert.Equal(1, s.level.targetProgress);
		Scene.Run(0.3f);
		Assert.False(item);
	}
}
