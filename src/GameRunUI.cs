using UnityEngine;

public class GameRunUI : MonoBehaviour
{
	public static GameRunUI instance;
	public TipsUI m_tipsUI;

	/// <summary>
	/// instance stays null until Awake runs; each later instance replaces it.
	/// </summary>
	private void Awake()
	{
		instance = this;
	}
}
