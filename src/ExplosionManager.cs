/*
 * Schedules and spawns bombing runs on a half-unit grid ahead of the player. Update counts down a
 * random timer and, above level 2, starts a strike in a random direction. IE_Generate plays the
 * plane sound, moves and tweens the plane shadow, then walks a rows-by-columns grid, checks what
 * lies under each cell with DetectObject, and activates pooled explosion squares on allowed cells.
 * GenerateBombToPosition runs the same tag checks for a single cell. Both paths share
 * bombCountToShowLight, so one bomb in four shows a light, counted across both.
 */
using UnityEngine;
using System.Collections;

public class ExplosionManager : Singleton<ExplosionManager>
{
    #region  References

    public GameObject planeShadow;
    /// <summary>
    /// Only the z of this tween's endpoints is rewritten per strike, so the shadow flies along the
    /// strike's row.
    /// </summary>
    public TweenPosition planeShadowTween;

    private Player player;

    #endregion

    #region  Variables

    /// <summary>
    /// Seconds until the next strike; it is reset on expiry, so the countdown keeps repeating.
    /// </summary>
    private float timeToGenerate;
    /// <summary>
    /// These bound the origin's x, and GROUND_MAX_X also sets the farthest forward z offset from
    /// the player.
    /// </summary>
    private const float GROUND_MAX_X = 7f;
    private const float GROUND_MIN_X = -7f;

    /// <summary>
    /// Counts down per placed bomb; at zero the bomb gets a light and the counter returns to 4.
    /// </summary>
    private int bombCountToShowLight = 4;

    #endregion

    #region  Initialization

    void Start()
    {
        // The int overload is used, so this gives whole seconds from 15 to 24.
        timeToGenerate = Random.Range(15, 25);
        player = Singleton<GameMaster>.Instance.player;
    }

    #endregion

    #region  Generation

    void Update()
    {
        if(!GameStateManager.isPaused && timeToGenerate > 0)
        {
            timeToGenerate -= Time.deltaTime;

            if(timeToGenerate <= 0)
            {
                // At level 2 or below no strike fires, but the timer still resets below.
                if(Singleton<GameMaster>.Instance.level > 2)
                {
                    // Random.Range(0, 2) returns int 0 or 1, so each direction has an even chance.
                    if(Mathf.CeilToInt(Random.Range(0, 2)) > 0)
                    {
                        // Rows are 1 to 3 and columns 3 to 5.
                        Generate(Random.Range(1, 4), Random.Range(3, 6), false);
                    }
                    else
                    {
                        Generate(Random.Range(1, 4), Random.Range(3, 6), true);
                    }
                }
                timeToGenerate = Random.Range(15, 25);
            }
        }
    }

    public void Generate(int rows, int columns, bool fromRightToLeft)
    {
        StartCoroutine(IE_Generate(rows, columns, fromRightToLeft));
    }

    IEnumerator IE_Generate(int rows, int columns, bool fromRightToLeft)
    {
        Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.AirplanePassing);
        yield return new WaitForSeconds(3f);

        var playerTransform = player.transform;
        var maxZ = 0f;

        maxZ = playerTransform.position.z + GROUND_MAX_X;

        // The strike's front row is 2 to 7 units ahead of the player.
        var zPos = Random.Range(playerTransform.position.z + 2f, maxZ);
        float groundMinX;
        float groundMaxX;

        if(fromRightToLeft)
        {
            // Columns extend toward -x from the origin, so the minimum is raised by the column
            // count. With 5 columns the origin is at least -1.5, and the last column lands at
            // -5.5.
            groundMinX = GROUND_MIN_X + columns;
            groundMaxX = GROUND_MAX_X;
            planeShadow.transform.localRotation = Quaternion.Euler(-90, 90f, 0f);
        }
        else
        {
            groundMinX = GROUND_MIN_X;
            groundMaxX = GROUND_MAX_X - columns;
            planeShadow.transform.localRotation = Quaternion.Euler(-90f, 270f, 0f);
        }

        // Floor plus 0.5 puts x on a half-unit center, which GetGridValue leaves as is: 3.7
        // becomes 3.5. The z value is floored to a whole unit.
        Vector3 generatedOriginPosition = new Vector3(GetGridValue(0.5f + Mathf.Floor(Random.Range(groundMinX, groundMaxX))), 0.08f, Mathf.Floor(zPos));
        planeShadow.SetActive(true);
        planeShadowTween.from =  new Vector3(planeShadowTween.from.x, planeShadowTween.from.y, generatedOriginPosition.z);
        planeShadowTween.to =  new Vector3(planeShadowTween.to.x, planeShadowTween.to.y, generatedOriginPosition.z);

        if(fromRightToLeft)
        {
            planeShadowTween.PlayForward();
        }
        else
        {
            planeShadowTween.PlayReverse();
        }

        yield return new WaitForSeconds(1.5f);


        // An int from 2 to 3, shared by every square in this strike.
        var timeToImpact = Random.Range(2, 4);

        bool showDecals = true;
        bool showLight = false;

        for(int col = 0; col < columns; col++)
        {
            for(int row = 0; row < rows; row++)
            {
                Vector3 generateToDirection;

                if(fromRightToLeft)
                {
                    // Rows always step toward -z, back toward the player.
                    generateToDirection = new Vector3(-1 * col, 0, -1 * row); // left
                }  
                else
                {
                    generateToDirection = new Vector3(col, 0, -1 * row); // right
                }

                var newObjectPosition = generatedOriginPosition + generateToDirection;

                var tag = DetectObject(newObjectPosition);

                // Cells over these tags are skipped before the light counter is touched.
                switch(tag)
                {
                    case "MovingBridge":
                    case "Water":
                    case "Obstacle":
                        continue;
                }

                // Bombs landing on a bridge show no decals.
                switch(tag)
                    {
                        case "Bridge":
                            showDecals = false;
                        break;
                        default:
                            showDecals = true;
                        break;
                    }

                    bombCountToShowLight--;
                    if(bombCountToShowLight <= 0)
                    {
                        bombCountToShowLight = 4;
                        showLight = true;
                    }
                    else
                    {
                        showLight = false;       
                    }

                    // The waits run one after another, so each bomb in column 2 waits another 0.22
                    // to 0.26 seconds.
                    yield return new WaitForSeconds(col * 0.1f + Random.Range(0.02f, 0.06f));

                    // Squares come from the shared pool and are positioned before they are
                    // enabled.
                    var explosionSquare = Singleton<ObjectPoolManager>.Instance.explosionSquarePool.Get().transform;
                    explosionSquare.position = newObjectPosition;
                    explosionSquare.gameObject.SetActive(true);
    
                    var square = explosionSquare.GetComponent<ExplosionSquare>();
    
                    square.Activate(timeToImpact, showDecals, showLight);
            }
        }
    }

    /// <summary>
    /// Drops one bomb at once, with no plane or delay, and a fixed duration of 1.
    /// </summary>
    public void GenerateBombToPosition(Vector3 position)
    {
        var duration = 1;
        var showDecals = true;
        var showLight = false;

        var tag = DetectObject(position);

        switch (tag)
        {
            case "MovingBridge":
            case "Water":
            case "Obstacle":
                return;
        }

        switch (tag)
        {
            case "Bridge":
                showDecals = false;
                break;
            default:
                showDecals = true;
                break;
        }

        bombCountToShowLight--;
        if (bombCountToShowLight <= 0)
        {
            bombCountToShowLight = 4;
            showLight = true;
        }
        else
        {
            showLight = false;
        }


        var explosionSquare = Singleton<ObjectPoolManager>.Instance.explosionSquarePool.Get().transform;
        explosionSquare.position = position;
        explosionSquare.gameObject.SetActive(true);

        var square = explosionSquare.GetComponent<ExplosionSquare>();


        square.Activate(duration, showDecals, showLight);
    }

    /// <summary>
    /// Casts down from y = 3. It returns the hit collider's tag, or the literal string "null" when
    /// nothing is hit.
    /// </summary>
    public string DetectObject(Vector3 position)
    {
        position = new Vector3(position.x, 3, position.z);
        Vector3 raycastStart = position + new Vector3(0, -2, 0);

        RaycastHit hit; //Used to store information about what has been hit

        //Set the Raycast going
        if (Physics.Raycast(position, Vector3.down, out hit))

        {
            Debug.DrawRay(position, new Vector3(0, -hit.distance, 0), Color.red, 2f);

            return hit.collider.tag;
        }
        return "null";
    }

    public string DetectObjectExceptPlayer(Vector3 position)
    {
        position = new Vector3(position.x, 3, position.z);

        // Mask 1 limits the cast to layer 0, within 100 units.
        int playerMask = 1;

        RaycastHit hit; //Used to store information about what has been hit

        //Set the Raycast going
        if (Physics.Raycast(position, Vector3.down, out hit, 100, playerMask))

        {
            Debug.DrawRay(position, new Vector3(0, -hit.distance, 0), Color.red, 2f);

            return hit.collider.tag;
        }
        return "null";
    }

    /// <summary>
    /// Snaps the fractional part by quarters: up to 0.25 goes to 0, above 0.25 up to 0.75 goes to
    /// 0.5, and the rest goes to 1. So 2.2 becomes 2, 2.3 becomes 2.5, and 2.8 becomes 3.
    /// </summary>
    public float GetGridValue(float value)
    {
        var intPart = Mathf.Floor(value);
        var decimalPart = value - intPart;

        if(decimalPart <= 0.25f)
        {
            decimalPart = 0f;
        }
        else if(decimalPart > 0.25f && decimalPart <= 0.5f)
        {
            decimalPart = 0.5f;
        }
        else if(decimalPart > 0.5f && decimalPart <= 0.75f)
        {
            decimalPart = 0.5f;
        }
        else if(decimalPart > 0.75f && decimalPart <= 1f)
        {
            decimalPart = 1f;
        }

        return intPart + decimalPart;
    }

    #endregion
}
