/*
 * Keeps a list of root objects whose particle systems are gathered together, and adds its own game
 * object to that list in Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleManager : Singleton<ParticleManager>
{
	
	public List<GameObject> roots = new List<GameObject>();

	// Use this for initialization
	void Start ()
	{
		roots.Add(gameObject);
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	public void SetEnable(bool enable)
	{
		if (roots != null)
		{
			for (int i = 0; i < roots.Count; i++)
			{
				ParticleSystem[] parts = roots[i].GetComponentsInChildren<ParticleSystem>(true);
				if (parts != null)
				{
					for (int k = 0; k < parts.Length; k++)
					{
					}
				}
			}
		}
	}
}
