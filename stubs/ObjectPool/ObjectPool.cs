// Stand-in for the ObjectPool script: inactive instances kept per prefab and handed out again.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPool
{
	static Dictionary<GameObject, List<GameObject>> pooled = new Dictionary<GameObject, List<GameObject>>();
	static Dictionary<GameObject, GameObject> spawned = new Dictionary<GameObject, GameObject>();

	static ObjectPool() { Engine.Resetting += () => { pooled.Clear(); spawned.Clear(); }; }

	public static void CreatePool<T>(this T prefab, int initialCount = 0) where T : Component { CreatePool(prefab.gameObject, initialCount); }

	public static void CreatePool(this GameObject prefab, int initialCount = 0)
	{
		if (pooled.ContainsKey(prefab)) return;
		List<GameObject> list = new List<GameObject>();
		pooled[prefab] = list;
		for (int i = 0; i < initialCount; i++)
		{
			GameObject obj = (GameObject)Object.Instantiate(prefab);
			obj.SetActive(false);
			list.Add(obj);
		}
	}

	public static T Spawn<T>(this T prefab, Vector3 position, Quaternion rotation) where T : Component
	{
		return Spawn(prefab.gameObject, position, rotation).GetComponent<T>();
	}

	public static GameObject Spawn(this GameObject prefab, Vector3 position, Quaternion rotation)
	{
		List<GameObject> list;
		if (!pooled.TryGetValue(prefab, out list)) return (GameObject)Object.Instantiate(prefab, position, rotation);
		GameObject obj = null;
		while (obj == null && list.Count > 0)
		{
			obj = list[0];
			list.RemoveAt(0);
		}
		if (obj == null) obj = (GameObject)Object.Instantiate(prefab, position, rotation);
		else
		{
			obj.transform.position = position;
			obj.transform.rotation = rotation;
			obj.SetActive(true);
		}
		spawned[obj] = prefab;
		return obj;
	}

	public static void Recycle<T>(this T obj) where T : Component { Recycle(obj.gameObject); }

	public static void Recycle(this GameObject obj)
	{
		GameObject prefab;
		if (!spawned.TryGetValue(obj, out prefab)) { Object.Destroy(obj); return; }
		spawned.Remove(obj);
		pooled[prefab].Add(obj);
		obj.SetActive(false);
	}

	public static void DestroyPooled<T>(this T prefab) where T : Component { DestroyPooled(prefab.gameObject); }

	public static void DestroyPooled(this GameObject prefab)
	{
		List<GameObject> list;
		if (pooled.TryGetValue(prefab, out list))
		{
			foreach (GameObject obj in list) Object.Destroy(obj);
			list.Clear();
		}
		foreach (KeyValuePair<GameObject, GameObject> pair in new List<KeyValuePair<GameObject, GameObject>>(spawned))
			if (pair.Value == prefab)
			{
				spawned.Remove(pair.Key);
				Object.Destroy(pair.Key);
			}
	}
}
