using UnityEngine;

public class GroundManager : MonoBehaviour
{
	public static GroundManager instance;
	public Ground curGround;

	/// <summary>
	/// instance stays null until Awake runs; each later instance replaces it.
	/// </summary>
	private void Awake()
	{
		instance = this;
	}
}
