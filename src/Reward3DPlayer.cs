/*
 * Shows up to three reward objects (coin, money, then time) under this object's transform.
 * Instances are created from prefabs once and reused. Each one shown gets its local position and
 * scale reset, and a 0.7 second pause follows before the next. Hide cancels the sequence and
 * switches off every existing instance.
 */
using System.Collections;
using UnityEngine;

public class Reward3DPlayer : MonoBehaviour
{
	public GameObject coinPrefab;

	public GameObject moneyPrefab;

	public GameObject timePrefab;

	private GameObject coinGO;

	private GameObject moneyGO;

	private GameObject timeGO;

	public void Show(bool coin, bool money, bool time)
	{
		StartCoroutine(IE_Show(coin, money, time));
	}

	public void Hide()
	{
		// A show still running stops here, so it turns on no more objects.
		StopAllCoroutines();
		if (coinGO != null)
		{
			coinGO.SetActive(value: false);
		}
		if (moneyGO != null)
		{
			moneyGO.SetActive(value: false);
		}
		if (timeGO != null)
		{
			timeGO.SetActive(value: false);
		}
	}

	private IEnumerator IE_Show(bool coin, bool money, bool time)
	{
		// show is set in every case, so each step depends only on its own flag. An instance is
		// still created when its flag is false.
		bool show = false;
		for (int i = 0; i < 3; i++)
		{
			GameObject go = null;
			switch (i)
			{
			case 0:
				if (coinGO == null)
				{
					coinGO = Object.Instantiate(coinPrefab, base.transform);
				}
				go = coinGO;
				show = coin;
				break;
			case 1:
				if (moneyGO == null)
				{
					moneyGO = Object.Instantiate(moneyPrefab, base.transform);
				}
				go = moneyGO;
				show = money;
				break;
			case 2:
				if (timeGO == null)
				{
					timeGO = Object.Instantiate(timePrefab, base.transform);
				}
				go = timeGO;
				show = time;
				break;
			}
			if (show)
			{
				go.transform.localPosition = Vector3.zero;
				go.transform.localScale = Vector3.one;
				go.SetActive(value: true);
				yield return new WaitForSeconds(0.7f);
			}
		}
	}
}
