using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list-backed pool; the index i refers to the same object in pool, usedObjects and
/// releaseObjectForTime.
/// </summary>
public class Pool {


	public GameObject prefab; // The prefab that this pool will create and manage
	public int poolSize; // How big this pool will grow to
	public Transform parent;

	/// <summary>
	/// Is the object currently in use, so not usable, or free to use?
	/// </summary>
	private List<bool> usedObjects = new List<bool>();
	private List<GameObject> pool = new List<GameObject>();
	private List<float> releaseObjectForTime = new List<float>();

	public void Init(GameObject prefab, int poolSize, Transform parent)
	{
		this.prefab = prefab;
		this.poolSize = poolSize;
		this.parent = parent;
	}

	/// <summary>
	/// Counts down delayed releases; an object is freed and turned off in the frame its timer
	/// reaches zero.
	/// </summary>
	public void UpdatePool()
	{
		for (int i = 0; i < usedObjects.Count; i++)
		{
			if (releaseObjectForTime[i] > 0)
			{
				releaseObjectForTime[i] -= Time.deltaTime;
				if (releaseObjectForTime[i] <= 0)
				{
					usedObjects[i] = false;
					pool[i].SetActive(false);
				}
			}
		}
	}
	/// <summary>
	/// Initialize a new object for this pool, adding it to its list and turning it off.
	/// </summary>
	/// <param name="used">Should the created object be marked as used?</param>
	/// <returns></returns>
	private GameObject Create(bool used = false)
	{
		// New objects are created through SceneFunctions under the pool's parent.
		GameObject go = Singleton<SceneFunctions>.Instance.InstantiatePrefab(prefab, parent);
		go.SetActive(false);   // Because it will be ready at the pool

		// Add new references to the lists
		pool.Add(go);
		usedObjects.Add(used);
		releaseObjectForTime.Add(0f);
		return go;
	}

	/// <summary>
	/// Create objects based ot the poolSize, and set all of them to be unused.
	/// Call this on Awake of Start.
	/// </summary>
	public void Populate()
	{
		for (int i = 0; i < poolSize; i++)
		{
			Create(false);
		}
	}

	/// <summary>
	/// Disable all pooled objects, useful for resetting the level or level change.
	/// </summary>
	public void ReleaseAll()
	{
		for (int i = 0; i < usedObjects.Count; i++)
		{
			usedObjects[i] = false;
			releaseObjectForTime[i] = 0f;
			pool[i].SetActive(false);
		}
	}

	/// <summary>
	/// Get an inactive object from the pool.  If none can be found, a new one is created.
	/// </summary>
	/// <returns>An inactive gameobject of type prefab</returns>
	public GameObject Get() // Returns a gameobject
	{
		for (int i = 0; i < pool.Count; i++)
		{
			if (!usedObjects[i])
			{
				usedObjects[i] = true;
				return pool[i];
			}
		}

		// When every object is in use, the pool grows past poolSize; this new object is marked as
		// used and is not turned on here.
		return Create(true);
	}

	/// <summary>
	/// Release a specific game object
	/// </summary>
	/// <param name="go">The object you want to release</param>
	public void Release(GameObject go)
	{
		// Objects that do not belong to this pool are still turned off but are left out of the
		// pool.
		go.SetActive(false);
		for (int i = 0; i < usedObjects.Count; i++)
		{
			if (pool[i].Equals(go))
			{
				usedObjects[i] = false;
				// A delayed release still pending is dropped, so it can't free the object later.
				releaseObjectForTime[i] = 0f;
				break;
			}
		}
	}

	/// <summary>
	/// Release a specific game object after a delay
	/// </summary>
	/// <param name="go">The object you want to release</param>
	public void Release(GameObject go, float delay)
	{
		// Only sets the timer; the object stays used until UpdatePool runs out the time.
		for (int i = 0; i < usedObjects.Count; i++)
		{
			if (pool[i].Equals(go))
			{
				releaseObjectForTime[i] = delay;
				break;
			}
		}
	}
}
