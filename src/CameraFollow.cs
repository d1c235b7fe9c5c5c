using UnityEngine;

public class CameraFollow : MonoBehaviour
{
	public static CameraFollow Instance;
	public Camera cam;

	/// <summary>
	/// Instance stays null until Awake runs; each later instance replaces it.
	/// </summary>
	private void Awake()
	{
		Instance = this;
	}
}
