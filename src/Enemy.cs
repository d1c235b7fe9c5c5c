public class Enemy : EnemyBase
{
	/// <summary>
	/// Killed outright, whatever hp is left.
	/// </summary>
	public void OnDead()
	{
		hp = 0;
		StartCoroutine("Disappear");
	}
}
