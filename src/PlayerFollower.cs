/*
 * Each frame copies the player's position onto currentObject along the enabled axes and keeps its
 * own value on the others.
 */
using UnityEngine;

public class PlayerFollower : MonoBehaviour {

	public Transform currentObject;
	public bool axisX = true;
	public bool axisY = true;
	public bool axisZ = true;

	private Transform playerTransform;

	// Use this for initialization
	void Start () {
		playerTransform = Singleton<GameMaster>.Instance.player.transform;
	}
	// Update is called once per frame
	void Update () {

		this.currentObject.position = new Vector3(axisX ? playerTransform.position.x : currentObject.position.x, axisY ? playerTransform.position.y : currentObject.position.y,  axisZ ? playerTransform.position.z : currentObject.position.z);
	}

	/// <summary>
	/// Unity calls Reset when the component is added or reset in the editor; it defaults the target
	/// to this transform.
	/// </summary>
	void Reset() {
		if(currentObject == null) {
			currentObject = transform;
		}
	}
}
