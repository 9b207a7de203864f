/*
 * Sets the grid's constraint count to one in landscape and two in portrait.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiGrid : DeviceOrientation {

	public GridLayoutGroup grid;

	protected override void OnLandscape()
	{
		grid.constraintCount = 1;
	}

	protected override void OnPortrait()
	{
		grid.constraintCount = 2;
	}
}
