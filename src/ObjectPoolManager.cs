/*
 * Owns every object pool the game uses and exposes them through the Singleton base. Awake creates
 * each Pool, binds it to a prefab, a starting size and a parent transform, and fills it at once.
 * This way the objects already exist before other components ask for them. Car pools sit in an
 * array whose index matches carPrefabs, and ObjectGeneration relies on that to pair its objects
 * with pools. ReleaseAll deactivates the objects of the pools it lists, for resetting a level.
 */
using UnityEngine;

public class ObjectPoolManager : Singleton<ObjectPoolManager>
{
	public GameObject coinPrefab;
	[HideInInspector]
	public Pool coinPool;
	public GameObject timePrefab;
	[HideInInspector]
	public Pool timePool;
	public GameObject magnetPrefab;
	[HideInInspector]
	public Pool magnetPool;
	public GameObject fbBoxPrefab;
	[HideInInspector]
	public Pool fbBoxPool;
	public GameObject bombPrefab;
	public Transform bombContainer;
	[HideInInspector]
	public Pool bombPool;
	public GameObject bombMiniGamePrefab;
	public Transform bombMiniGameContainer;
	[HideInInspector]
	public Pool bombMiniPool;
	public GameObject bombMiniGameBonusPrefab;
	public Transform bombMiniGameBonusContainer;
	[HideInInspector]
	public Pool bombMiniGameBonusPool;
	public GameObject explosionSquarePrefab;
	[HideInInspector]
	public Pool explosionSquarePool;
	public GameObject smallBombExplosionPrefab;
	[HideInInspector]
	public Pool smallBombExplosionPool;
	public GameObject sniperPrefab;
	[HideInInspector]
	public Pool sniperPool;
	public GameObject grenadierPrefab;
	[HideInInspector]
	public Pool grenadierPool;
	public GameObject[] carPrefabs;
	[HideInInspector]
	public Pool[] carPools;

	public GameObject grenadePrefab;
	[HideInInspector]
	public Pool grenadePool;


	/// <summary>
	/// Runs in Awake so pools are filled before other components' Start. The sizes are only
	/// starting counts, since Pool.Get creates a new object when all are in use.
	/// </summary>
	void Awake()
	{
		coinPool = new Pool();
		coinPool.Init(coinPrefab, 10, transform);
		coinPool.Populate();

		timePool = new Pool();
		timePool.Init(timePrefab, 10, transform);
		timePool.Populate();

		fbBoxPool = new Pool();
		fbBoxPool.Init(fbBoxPrefab, 3, transform);
		fbBoxPool.Populate();

		magnetPool = new Pool();
		magnetPool.Init(magnetPrefab, 3, transform);
		magnetPool.Populate();

		bombPool = new Pool();
		bombPool.Init(bombPrefab, 4, bombContainer);
		bombPool.Populate();

		bombMiniGameBonusPool = new Pool();
		bombMiniGameBonusPool.Init(bombMiniGameBonusPrefab, 1, bombMiniGameBonusContainer);
		bombMiniGameBonusPool.Populate();

		explosionSquarePool = new Pool();
		explosionSquarePool.Init(explosionSquarePrefab, 20, transform);
		explosionSquarePool.Populate();

		smallBombExplosionPool = new Pool();
		smallBombExplosionPool.Init(smallBombExplosionPrefab, 20, transform);
		smallBombExplosionPool.Populate();

		sniperPool = new Pool();
		sniperPool.Init(sniperPrefab, 2, transform);
		sniperPool.Populate();

		grenadierPool = new Pool();
		grenadierPool.Init(grenadierPrefab, 2, transform);
		grenadierPool.Populate();

		grenadePool = new Pool();
		grenadePool.Init(grenadePrefab, 2, transform);
		grenadePool.Populate();




		// Ten instances per car prefab, all parented to this manager.
		carPools = new Pool[carPrefabs.Length];

		for (int i = 0; i < carPrefabs.Length; i++)
		{
			carPools[i] = new Pool();
			carPools[i].Init(carPrefabs[i], 10, transform);
			carPools[i].Populate();
		}
	}

	// Update is called once per frame
	void Update()
	{
		// Only this pool has its delayed releases counted down each frame; a delayed Release on
		// another pool never counts down here.
		smallBombExplosionPool.UpdatePool();
	}

	public void ReleaseAll()
	{
		coinPool.ReleaseAll();
		timePool.ReleaseAll();
		bombPool.ReleaseAll();
		magnetPool.ReleaseAll();
		fbBoxPool.ReleaseAll();
		grenadePool.ReleaseAll();
		grenadierPool.ReleaseAll();
		bombMiniGameBonusPool.ReleaseAll();
		explosionSquarePool.ReleaseAll();
		smallBombExplosionPool.ReleaseAll();
		sniperPool.ReleaseAll();

		// Skips the car pools if Awake has not built them yet.
		if (carPools != null)
		{
			for (int i = 0; i < carPrefabs.Length; i++)
			{
				carPools[i].ReleaseAll();
			}
		}

	}
}
