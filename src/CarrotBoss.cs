public class CarrotBoss : EnemyBase
{
	public bool isRest;

	/// <summary>
	/// True while the boss rests; only then can the rabbit skill pick it.
	/// </summary>
	public bool CheckRest()
	{
		return isRest;
	}
}
