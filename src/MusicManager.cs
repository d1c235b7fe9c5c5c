using UnityEngine;

public class MusicManager : MonoBehaviour
{
	public static MusicManager instance;
	public AudioSource audioSource;
	public AudioClip bulletClip;

	private void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// PlayOneShot overlaps sounds already playing on this source instead of cutting them off.
	/// </summary>
	public void PlayBullet()
	{
		audioSource.PlayOneShot(bulletClip);
	}
}
