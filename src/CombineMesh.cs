using UnityEngine;

/// <summary>
/// Start has no body, so this component does nothing.
/// </summary>
public class CombineMesh : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
}
