using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on, related cases grouped.
/// </summary>
public class RuleTests
{
	[Fact]
	public void ABulletStaysOutOfThePoolWhileItsLongestHitEffectPlays()
	{
		Scene s = Scene.Build();
		Resources.Load<GameObject>("Bullet/Bullet_1").GetComponent<Bullet>().hitParticle.GetComponent<ParticleSystem>().duration = 2;
		s.bulletManager.SetBulletPrefab(1, 1);
		s.Press(new Vector3(0, 0, 20));
		Scene.Run(1.8f);
		Bullet bullet = Scene.Bullets()[0];
		Assert.True(bullet.gameObject.activeSelf);
		Scene.Run(0.5f);
		Assert.False(bullet.gameObject.activeSelf);
	}
}
