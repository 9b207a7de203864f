/*
 * Adds a line-of-sight check to BaseUnit for units that shoot along a ray. Each Update casts a ray
 * along fireDirection's local up axis. A hit within 12 units on an object tagged Player raises the
 * enter callback on the first frame and the stay callback on each frame. Losing that hit raises
 * the exit callback. The LineRenderer's end point follows the ray length. isVisionPlaneActive
 * switches both the plane object and the whole check.
 */
using UnityEngine;
using System;

public abstract class Unit : BaseUnit {

    private const               float HIT_DISTANCE = 12.0f;

    // -- Inspector data
    public                      Transform fireDirection;
    public                      Transform fireVisionPlane;
    public                      LineRenderer lineRenderer;
    public                      bool debugShowFireCast;
    // -- Data
    protected                   bool                changingFireDirection;
    private                     bool                isPlayerAtFireVision;
    private                     GameObject          fireVisionPlaneObject;
    // -- Methods
    protected   abstract        void                OnPlayerStayAtFireVision();
    protected   abstract        void                OnPlayerEnterToFireVision();
    protected   abstract        void                OnPlayerExitToFireVision();



	// Use this for initialization
	void Start () {
        isVisionPlaneActive     = true;
	}
	
	// Update is called once per frame
    protected   override    void Update () {
        base.Update();

        UnitUpdate();
	}


    protected   virtual     void UnitUpdate()
    {
        if (GameStateManager.isPaused)
        {
            return;
        }
        Vector3 rayDirection = fireDirection.TransformDirection(Vector3.up);
        if (isVisionPlaneActive)
        {
            RaycastHit hit;
            bool hasCollision = false;
        
            // Hits farther than HIT_DISTANCE count as no hit, so the beam is then drawn at the
            // full 12 units.
            if (Physics.Raycast(fireDirection.position, rayDirection, out hit) && hit.distance <= HIT_DISTANCE)
            {
                hasCollision    = true;
                if (hit.collider.tag.Equals("Player"))
                {
                    lineRenderer.SetPosition(1, new Vector3(0, 0, hit.distance));

                    // Enter fires only on the transition into sight; stay follows on the same
                    // frame.
                    if (!isPlayerAtFireVision)
                    {
                        OnPlayerEnterToFireVision();
                    }
                    isPlayerAtFireVision = true;
                    OnPlayerStayAtFireVision();
                }
                else
                {
                    // Against other objects the beam ends 0.174 units short of the hit point.
                    lineRenderer.SetPosition(1, new Vector3(0, 0, hit.distance - 0.174f));

                    if (isPlayerAtFireVision)
                    {
                        OnPlayerExitToFireVision();
                    }
                    isPlayerAtFireVision = false;
                }
            }

            if (!hasCollision)
            {
                lineRenderer.SetPosition(1, new Vector3(0, 0, HIT_DISTANCE));
                if (isPlayerAtFireVision)
                {
                    OnPlayerExitToFireVision();
                }
                isPlayerAtFireVision = false;
            }
            
                if (debugShowFireCast)
            {
                Debug.DrawRay(fireDirection.position, fireDirection.TransformDirection(new Vector3(0, hit.distance, 0)), Color.red);
            }
        }
    }

    private bool mIsVisionPlaneActive = true;
    public bool isVisionPlaneActive
    {
        get
        {
            return mIsVisionPlaneActive;
        }
        set
        {
            // The plane object is cached on the first assignment.
            if (fireVisionPlaneObject == null)
            {
                fireVisionPlaneObject   = fireVisionPlane.gameObject;
            }
            // Only a real change toggles the plane and reruns UnitUpdate at once. When the check
            // is turned off, the ray is skipped and isPlayerAtFireVision keeps its last value, so
            // no exit callback is raised.
            if (value != mIsVisionPlaneActive)
            {
                mIsVisionPlaneActive    = value;
                fireVisionPlaneObject.SetActive(value);
                UnitUpdate();
            }
        }
    }
}
