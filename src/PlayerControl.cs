using UnityEngine;

public class PlayerControl : MonoBehaviour
{
	public static PlayerControl Instance;
	[HideInInspector]
	public Transform trans;
	public EquipProperty equipProperty;
	public Animator animator;

	private void Awake()
	{
		Instance = this;
		trans = transform;
	}

	/// <summary>
	/// Sent by GameEventDispatcher. The shoot direction is -1 (left), 0 or 1 (right).
	/// </summary>
	private void OnAnimatorEvent(AnimatorEvent evt)
	{
		if (evt.type == AnimatorEventType.Shoot)
		{
			animator.SetInteger("ShootDir", evt.value);
			animator.SetTrigger("Shoot");
		}
	}
}
