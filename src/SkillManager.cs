using UnityEngine;

/// <summary>
/// The skills' state and prefabs: the light effect swaps every shot for bulletEffect.
/// </summary>
public class SkillManager : MonoBehaviour
{
	public static SkillManager Instance;
	public bool isLightEffect;
	public GameObject bulletEffect;
	public GameObject rabbitEffect;

	private void Awake()
	{
		Instance = this;
	}
}
