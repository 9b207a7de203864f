/*
 * Spawns and moves objects along one lane. It picks prefabs at random and takes each from the
 * matching car pool when one exists, otherwise it instantiates the prefab under this transform.
 * Start derives a travel duration from the parent Line's level, creates one tracking list per car
 * pool and calls Generate. Generate calls CreateObject repeatedly with growing start delays, so
 * the objects are staggered along the path. Each object's TweenPosition gets the shared duration,
 * delay and style and plays forward, or in reverse when switchDirection is set. isVisible and
 * ReleaseAllCars act only on the tracked pooled objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectGeneration : MonoBehaviour
{
	private Line parentLine;
	private int difficulty;

	public List<GameObject> prefab;
	public bool switchDirection;

	public int maxCount = 10;

	public float randomMinDuration; //die Dauer die ein Auto braucht um von A nach B zu kommen
	public float randomMaxDuration;
	/// <summary>
	/// Travel duration chosen once in Start and shared by every object this generator creates.
	/// </summary>
	private float duration;

	public float randomMinPlayOnStartDelay; //die Wartezeit die ein Auto hat bis das Tween anfängt zu spielen
	public float randomMaxPlayOnStartDelay;

	/// <summary>
	/// Kept as a field, so the stagger grows across calls and a second Generate continues from
	/// where the first stopped.
	/// </summary>
	private float playOnStartDelay = 0;

	public float randomMinDelay; //die Wartezeit bis ein Auto am Anfang von B nochmal füt A geprinted wird
	public float randomMaxDelay;
	private float delay;

	public Vector3 from;
	public Vector3 to;

	/// <summary>
	/// Entry i holds the objects taken from carPools[i], so ReleaseAllCars can return each one to
	/// the pool it came from.
	/// </summary>
	[HideInInspector]
	public List<GameObject>[] generatedObjects;

	public TweenPosition actualTweenPos;

	public bool isVisible
	{
		get
		{
			return mIsVisible;
		}
		set
		{
			// The new value is stored only once the tracking lists exist; a set before Start is
			// ignored and isVisible stays true.
			if (mIsVisible != value)
			{
				if (generatedObjects != null)
				{
					mIsVisible = value;

					for (int i = 0; i < generatedObjects.Length; i++)
					{
						if (generatedObjects[i] != null)
						{
							for (int j = 0; j < generatedObjects[i].Count; j++)
							{
								generatedObjects[i][j].SetActive(mIsVisible);
							}
						}
					}
				}
			}
		}
	}

	private bool mIsVisible = true;
    public bool canReleaseObjects { get; set; }

    // Use this for initialization
    void Start()
	{
		parentLine = transform.parent.GetComponent<Line>();
		// Level 0 gives difficulty 1; anything above 30 is clamped so the duration band below
		// stays between the min and max durations.
		difficulty = parentLine.level + 1;

		if (difficulty > 30)
		{
			difficulty = 30;
		}

        canReleaseObjects = true;

		// The duration range is split into 30 bands and each difficulty takes the next faster one.
		// With max 10 and min 4 the step is 0.2, so difficulty 1 picks from 9.8 to 10 and
		// difficulty 30 from 4 to 4.2.
		float minBandDuration = randomMaxDuration - ((randomMaxDuration - randomMinDuration) / 30) * difficulty;
		float maxBandDuration = randomMaxDuration - ((randomMaxDuration - randomMinDuration) / 30) * (difficulty - 1);
		duration = Random.Range(minBandDuration, maxBandDuration);

		delay = Random.Range(randomMinDelay, randomMaxDelay);

		// One list per car prefab, matching ObjectPoolManager's car pools, which are built one per
		// carPrefabs entry.
		generatedObjects = new List<GameObject>[ObjectPoolManager.Instance.carPrefabs.Length];
		for (int i = 0; i < generatedObjects.Length; i++)
		{
			generatedObjects[i] = new List<GameObject>();
		}

		Generate();
		return;
	}

	[ContextMenu("Generate")]
	public void Generate()
	{

		// Besides the maxCount cap, the loop stops once the next start delay plus 2 exceeds the
		// duration. With duration 9 and delay steps of 3, objects start at 0, 3 and 6, and the
		// loop ends when the delay reaches 9.
		for (int i = 0; i < maxCount; i++)
		{
			CreateObject(playOnStartDelay);
			playOnStartDelay += Random.Range(randomMinPlayOnStartDelay, randomMaxPlayOnStartDelay);

			if (playOnStartDelay + 2 > duration)
			{
				break;
			}
		}
	}
    
	void CreateObject(float playOnStartDelay)
	{
		// The integer overload of Random.Range excludes the upper bound, so every prefab index can
		// be chosen.
		int carId = Random.Range(0, prefab.Count);
		if (prefab[carId] == null)
		{
			return;
		}


		GameObject go = null;
		TweenPosition tween = null;
		bool usePool = false;
		for (int i = 0; i < ObjectPoolManager.Instance.carPools.Length; i++)
		{
			// The pool is matched by prefab reference. Pooled instances carry the tween on their
			// first child, while instantiated ones have it on the root.
			if (prefab[carId] != null && prefab[carId].Equals(ObjectPoolManager.Instance.carPools[i].prefab))
			{
				go = ObjectPoolManager.Instance.carPools[i].Get();
				go.SetActive(true);
				go.transform.position = this.transform.position;
				tween = go.transform.GetChild(0).GetComponent<TweenPosition>();
				actualTweenPos = tween;
				usePool = true;
				generatedObjects[i].Add(go);

				break;
			}
		}


		if (prefab[carId] != null && !usePool)
		{
			go = Instantiate(prefab[carId]);
			go.transform.SetParent(transform);
			go.transform.position = this.transform.position;

			tween = go.GetComponent<TweenPosition>();

			// Instantiated objects not tagged Car take the parent line's material on every child
			// mesh.
			if (!go.tag.Equals("Car"))
			{
				foreach (Transform child in go.transform)
				{
					child.gameObject.GetComponent<MeshRenderer>().sharedMaterial = parentLine.materialObjects;
				}
			}
		}


		// from and to override the prefab's tween path only when at least one of them is non-zero.
		if (!from.Equals(Vector3.zero) || !to.Equals(Vector3.zero))
		{
			tween.from = from;
			tween.to = to;
		}

		// Both directions set the x scale of the scale tween to 0.8. A reversed lane also turns
		// the first child 180 degrees about y.
		if (switchDirection)
		{
			if (go.tag.Equals("Car"))
			{
				TweenScale ts = null;

				if (usePool)
				{
					ts = go.transform.GetChild(0).GetComponent<TweenScale>();
				}
				else
				{
					ts = go.GetComponent<TweenScale>();
				}

				ts.from = new Vector3(0.8f, ts.from.y, ts.from.z);
				ts.to = new Vector3(0.8f, ts.to.y, ts.to.z);

				go.transform.GetChild(0).transform.eulerAngles = new Vector3(-90f, 180, 0f);
			}
		}
		else
		{
			if (go.tag.Equals("Car"))
			{
				TweenScale ts = null;

				if (usePool)
				{
					ts = go.transform.GetChild(0).GetComponent<TweenScale>();
				}
				else
				{
					ts = go.GetComponent<TweenScale>();
				}

				ts.from = new Vector3(0.8f, ts.from.y, ts.from.z);
				ts.to = new Vector3(0.8f, ts.to.y, ts.to.z);
				go.transform.GetChild(0).transform.eulerAngles = new Vector3(-90, 0f, 0f);
			}
		}



		tween.playOnStart = false;

		tween.style = style;

		// Car and MovingBridgeBase durations are multiplied by their slowdown power-up values;
		// other tags use the plain duration.
		if (go.tag.Equals("Car"))
		{
			tween.duration = duration * Singleton<PowerUpManager>.Instance.GetPowerUpValue(PowerUp.CarsSlowdown);
		}
		else if (go.tag.Equals("MovingBridgeBase"))
		{
			tween.duration = duration * Singleton<PowerUpManager>.Instance.GetPowerUpValue(PowerUp.BarrelSlowdown);
		}
		else
		{
			tween.duration = duration;
		}

		tween.playOnStartDelay = playOnStartDelay;
		tween.delay = delay;
		// Reversed lanes reset to the end and play backward, so objects travel from the to
		// position toward the from position.
		if (switchDirection)
		{
			tween.ResetToEnd();
			tween.PlayReverseFromStart();
		}
		else
		{
			tween.ResetToStart();
			tween.PlayForwardFromStart();
		}

		if (go.tag.Equals("Car") || go.tag.Equals("MovingBridgeBase"))
		{
			tween.SetTime(3);
		}
	}

	public Tween.Style style = Tween.Style.Loop;

	/// <summary>
	/// Does nothing while GroundGeneration reports a restart. Otherwise each tracked object is
	/// released to the pool with the same index as its list.
	/// </summary>
	public void ReleaseAllCars()
	{
		if (Singleton<GroundGeneration>.Instance.isRestart)
		{
			return;
		}

		if (generatedObjects != null)
		{
			for (int i = 0; i < generatedObjects.Length; i++)
			{
				if (generatedObjects[i] != null)
				{
					for (int j = 0; j < generatedObjects[i].Count; j++)
					{
						if (!Singleton<ObjectPoolManager>.IsNull && Singleton<ObjectPoolManager>.Instance.carPools != null && Singleton<ObjectPoolManager>.Instance.carPools[i] != null)
						{
							Singleton<ObjectPoolManager>.Instance.carPools[i].Release(generatedObjects[i][j]);
						}
						
					}
				}
			}
		}
	}

}
