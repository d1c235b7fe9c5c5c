using UnityEngine;

public class TipsUI : MonoBehaviour
{
	public Transform clickMark;

	/// <summary>
	/// Moves the click mark to the pressed screen point and shows it.
	/// </summary>
	public void ShowClick(Vector3 position)
	{
		clickMark.position = position;
		clickMark.gameObject.SetActive(true);
	}
}
