using UnityEngine;

public class CameraZoom : MonoBehaviour {

		public float speed = 0.0f;

		public float zoom = 0.0f;

		private Camera currentCamera;

		// Use this for initialization
		void Start () {
				currentCamera = GetComponent<Camera> ();
		}

		
		// Update is called once per frame
		void Update () {
				// Eases the size toward zoom; with speed 0 the size never changes.
				currentCamera.orthographicSize = Mathf.Lerp(currentCamera.orthographicSize, zoom, speed * Time.deltaTime); 
		}
}
