using UnityEngine;

public class Ground : MonoBehaviour
{
	/// <summary>
	/// A target farther than this to either side of the player is shot with the side animation.
	/// </summary>
	public float roadWidth;
}
