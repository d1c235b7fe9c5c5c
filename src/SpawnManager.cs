using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of spawned copies. Idle copies are kept by name, so a copy of a prefab, wherever it was
/// made, is reused for that prefab.
/// </summary>
public class SpawnManager : MonoBehaviour
{
	public static SpawnManager Instance;
	private Dictionary<string, List<GameObject>> idleList = new Dictionary<string, List<GameObject>>();

	private void Awake()
	{
		Instance = this;
	}

	public GameObject GetSpawnObjectByPrefab(GameObject prefab, bool active)
	{
		GameObject obj;
		List<GameObject> idle;
		if (idleList.TryGetValue(prefab.name + "(Clone)", out idle) && idle.Count > 0)
		{
			obj = idle[0];
			idle.RemoveAt(0);
		}
		else
		{
			obj = Instantiate(prefab);
		}
		obj.SetActive(active);
		return obj;
	}

	public void PutbackSpawnObject(GameObject obj)
	{
		obj.SetActive(false);
		if (!idleList.ContainsKey(obj.name))
		{
			idleList.Add(obj.name, new List<GameObject>());
		}
		idleList[obj.name].Add(obj);
	}
}
