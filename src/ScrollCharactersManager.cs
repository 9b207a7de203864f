/*
 * Refills a centered scroll view whenever the orientation changes: landscape gets every item,
 * portrait only the first half, so five items yields two.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScrollCharactersManager : DeviceOrientation
{
	public UiScrollRectCenter scroll;
	public List<GameObject> items = new List<GameObject>();

	protected override void OnLandscape () {
		scroll.Clear ();
		for (int i = 0; i < items.Count; i++) {
			scroll.items.Add (items [i]);
		}

		// Items 0 and 1 are read without a check, so the list needs at least two entries.
		scroll.distanceObject1 = items [0];
		scroll.distanceObject2 = items [1];
		scroll.Activate ();
	}

	protected override void OnPortrait () {
		scroll.Clear ();
		for (int i = 0; i < items.Count; i++) {
			if (i < items.Count / 2) {
				scroll.items.Add (items [i]);
			}
		}

		scroll.distanceObject1 = items [0];
		scroll.distanceObject2 = items [1];
		scroll.Activate ();
	}
}
