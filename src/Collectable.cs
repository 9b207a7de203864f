/*
 * Base for collectables: Collect marks the item inactive and collected, then hands off to the
 * subclass's OnCollect; subclasses supply Activate and Deactivate.
 */
using UnityEngine;

public abstract class Collectable : MonoBehaviour
{
	public int value = 1;

	public Sprite profilePicture;

	[HideInInspector]
	public bool isActive{get;protected set;}
	public bool isCollected{get;protected set;}

	void Start ()
	{
		isActive = true;
		isCollected = false;
	}
	
	public void Collect()
	{
		isActive = false;
		isCollected = true;

		OnCollect ();
	}

	protected abstract void OnCollect();

	public abstract void Activate ();

	public abstract void Deactivate ();
}
