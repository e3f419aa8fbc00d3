// Stand-in for the PoolManager plug-in, not its maker's code. A SpawnPool in the scene registers under its
// object's name and goes with its scene; it reuses a despawned instance of a prefab before it makes a new one.
using System.Collections.Generic;
using UnityEngine;

public static class PoolManager
{
	public static Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool> ();
}

public class SpawnPool : MonoBehaviour
{
	List<Transform> despawned = new List<Transform> ();
	Dictionary<Transform, Transform> prefabs = new Dictionary<Transform, Transform> ();

	void Awake ()
	{
		PoolManager.Pools [gameObject.name] = this;
	}

	public Transform Spawn (Transform prefab, Vector3 pos, Quaternion rot)
	{
		Transform instance = despawned.Find (t => prefabs [t] == prefab);
		if (instance == null) {
			instance = ((GameObject)Instantiate (prefab.gameObject, pos, rot)).transform;
			prefabs [instance] = prefab;
		}
		despawned.Remove (instance);
		instance.gameObject.active = true;
		instance.parent = null;
		instance.position = pos;
		return instance;
	}

	public void Despawn (Transform instance)
	{
		instance.gameObject.active = false;
		despawned.Add (instance);
	}
}
