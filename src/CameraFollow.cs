/*
 * Eases an orthographic camera toward a target each frame and sets its size from the screen shape.
 * Start caches the Camera and UiManager and calls DetectScreenAspectRatio before any Update reads
 * gameAspectRatioFloat. Update picks a layout, then a target in priority order: the
 * FollowToPosition point, the player itself if followToCenter, else the player with edge clamping.
 * GetPresetCameraSize repeats the size rules without touching the camera.
 */
using UnityEngine;

public class CameraFollow : Singleton<CameraFollow> {

	/// <summary>
	/// Lerp t is Time.deltaTime times this, so at 3 with a 0.02 s frame the camera covers 6% of the
	/// remaining gap; Vector3.Lerp clamps t above 1, which makes it snap.
	/// </summary>
	public float cameraSpeed = 3;
	/// <summary>
	/// Must be assigned, since Update reads its position every frame.
	/// </summary>
	public GameObject player;
	private Vector3 player_position;
	private Vector3 shouldPos;

	private Camera camera;
	private Transform m_transform;

	public bool followToCenter = false;
	public bool followToPosition = false;
    public bool autosetCameraSize = true;

	private UiManager uiManager; 

	void Start () {
		camera = GetComponent<Camera> ();

		m_transform = transform;

		uiManager = UiManager.Instance;
		uiManager.DetectScreenAspectRatio ();

		Debug.Log ("camera"+camera.orthographicSize);
	}

	private Vector3 followedPosition;

	/// <summary>
	/// Nothing in this class clears followToPosition or re-enables autosetCameraSize, so the camera
	/// keeps heading for this point until other code changes the public flags.
	/// </summary>
	public void FollowToPosition(Vector3 position){
		followedPosition = position;

		followToCenter = false;
		autosetCameraSize = false;
		followToPosition = true;

	}

	/// <summary>
	/// Update lerps from the current position, so the camera then eases out from the origin; y
	/// returns to 1 on the next frame.
	/// </summary>
	public void ResetCamera(){
		transform.position = Vector3.zero;
		shouldPos = Vector3.zero;
	}

	void Update(){
		player_position = player.transform.position;

		if(Application.isEditor){
			// In the editor the window shape decides: wider than tall uses the landscape rules,
			// sized 6.2 divided by gameAspectRatioFloat.
			if (Screen.width > Screen.height)
            {
				if(autosetCameraSize){
                	camera.orthographicSize = 6.2f / uiManager.gameAspectRatioFloat;
				}

				if(followToPosition){
					shouldPos = Vector3.Lerp (m_transform.position, new Vector3 (followedPosition.x, followedPosition.y, followedPosition.z), Time.deltaTime * cameraSpeed);
				}else if(followToCenter){
					shouldPos = Vector3.Lerp (m_transform.position, new Vector3 (player_position.x, player_position.y, player_position.z), Time.deltaTime * cameraSpeed);
				}else if(player_position.x < -3.5f){
					shouldPos = Vector3.Lerp (m_transform.position, new Vector3 (-3, player_position.y, player_position.z+1), Time.deltaTime * cameraSpeed);
				}else if(player_position.x > 2.5f){
					shouldPos = Vector3.Lerp (m_transform.position, new Vector3 (4, player_position.y, player_position.z+1), Time.deltaTime * cameraSpeed);
				}else{
					shouldPos = Vector3.Lerp (m_transform.position, new Vector3 (player_position.x+1, player_position.y, player_position.z+1), Time.deltaTime * cameraSpeed);
				}
            }
            else
            {
				if(autosetCameraSize){
                	camera.orthographicSize = 6.2f;
				}
                
				if(followToPosition){
					shouldPos = Vector3.Lerp (m_transform.position, new Vector3 (followedPosition.x, followedPosition.y, followedPosition.z), Time.deltaTime * cameraSpeed);
				}else if(followToCenter){
					shouldPos = Vector3.Lerp (m_transform.position, new Vector3 (player_position.x, player_position.y, player_position.z), Time.deltaTime * cameraSpeed);
				}else if(player_position.x < -5.5f){
					shouldPos = Vector3.Lerp (m_transform.position, new Vector3 (-5, player_position.y, player_position.z+2), Time.deltaTime * cameraSpeed);
				}else if(player_position.x > 5.5f){
					shouldPos = Vector3.Lerp (m_transform.position, new Vector3 (7, player_position.y, player_position.z+2), Time.deltaTime * cameraSpeed);
				}else{
					shouldPos = Vector3.Lerp (m_transform.position, new Vector3 (player_position.x+1, player_position.y, player_position.z+2), Time.deltaTime * cameraSpeed);
				}
                
            }
		}else{

			// On a device only Portrait and PortraitUpsideDown take the portrait rules; every
			// other orientation value falls to landscape.
			if(Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown){
				if(autosetCameraSize){
					camera.orthographicSize = 6.2f;
				}

				if(followToPosition){
					shouldPos = Vector3.Lerp (m_transform.position, new Vector3 (followedPosition.x, followedPosition.y, followedPosition.z), Time.deltaTime * cameraSpeed);
				}else if(followToCenter){
					shouldPos = Vector3.Lerp (m_transform.position, new Vector3 (player_position.x, player_position.y, player_position.z), Time.deltaTime * cameraSpeed);
				}else if(player_position.x < -5.5f){
					shouldPos = Vector3.Lerp (m_transform.position, new Vector3 (-5, player_position.y, player_position.z+2), Time.deltaTime * cameraSpeed);
				}else if(player_position.x > 5.5f){
					shouldPos = Vector3.Lerp (m_transform.position, new Vector3 (7, player_position.y, player_position.z+2), Time.deltaTime * cameraSpeed);
				}else{
					shouldPos = Vector3.Lerp (m_transform.position, new Vector3 (player_position.x+1, player_position.y, player_position.z+2), Time.deltaTime * cameraSpeed);
				}

			}else{
				if(autosetCameraSize){
					camera.orthographicSize = 6.2f / uiManager.gameAspectRatioFloat;
				}

				if(followToPosition){
					shouldPos = Vector3.Lerp (m_transform.position, new Vector3 (followedPosition.x, followedPosition.y, followedPosition.z), Time.deltaTime * cameraSpeed);
				}else if(followToCenter){
					shouldPos = Vector3.Lerp (m_transform.position, new Vector3 (player_position.x, player_position.y, player_position.z), Time.deltaTime * cameraSpeed);
				}else if(player_position.x < -3.5f){
					shouldPos = Vector3.Lerp (m_transform.position, new Vector3 (-3, player_position.y, player_position.z+1), Time.deltaTime * cameraSpeed);
				}else if(player_position.x > 2.5f){
					shouldPos = Vector3.Lerp (m_transform.position, new Vector3 (4, player_position.y, player_position.z+1), Time.deltaTime * cameraSpeed);
				}else{
					shouldPos = Vector3.Lerp (m_transform.position, new Vector3 (player_position.x+1, player_position.y, player_position.z+1), Time.deltaTime * cameraSpeed);
				}
			}
		}

		// The eased y is discarded and the camera height fixed at 1.
		transform.position = new Vector3 (shouldPos.x, 1, shouldPos.z);

	}

   /// <summary>
   /// Gives the size autosizing would set for the current layout, even while autosetCameraSize is
   /// off.
   /// </summary>
   public float GetPresetCameraSize(){
        if(Application.isEditor){
            if (Screen.width > Screen.height){
                return 6.2f / uiManager.gameAspectRatioFloat;
            }else{
                return 6.2f;
            }

        }else{
            if(Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown){
                return 6.2f;
            }else{
                return 6.2f / uiManager.gameAspectRatioFloat;
            }
        }
   }
}
