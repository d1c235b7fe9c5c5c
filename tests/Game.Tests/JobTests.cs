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
	private static Vector3 Center(Component c)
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
}
