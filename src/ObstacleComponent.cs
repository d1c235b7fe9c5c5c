using UnityEngine;
using System.Collections;

/// <summary>
/// An obstacle on the road. It hurts the player until it is knocked flying or removed.
/// </summary>
public class ObstacleComponent : MonoBehaviour
{
	public int obstacleID;
	public bool skillProtected;
	[HideInInspector]
	public bool isSkillShoot;

	private const float flyTime = 0.5f;
	private const float flySpeed = 30f;
	private bool isHitFly;
	private bool isRemoved;
	private Vector3 flyDirect;

	public bool CheckPlayerHurt()
	{
		return !isHitFly && !isRemoved;
	}

	public bool CheckHitFly()
	{
		return isHitFly;
	}

	/// <summary>
	/// Flies off along forward and up for flyTime seconds, then hides.
	/// </summary>
	public void OnHitFly(Vector3 forward, Vector3 up)
	{
		isHitFly = true;
		flyDirect = (forward + up).normalized;
		StartCoroutine("HitFly");
	}

	private IEnumerator HitFly()
	{
		float time = 0;
		while (time < flyTime)
		{
			yield return null;
			time += Time.deltaTime;
			transform.Translate(flyDirect * flySpeed * Time.deltaTime, Space.World);
		}
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Takes the obstacle out of play at once.
	/// </summary>
	public void OnDestroy()
	{
		isRemoved = true;
		gameObject.SetActive(false);
	}
}
