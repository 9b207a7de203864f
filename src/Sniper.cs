/*
 * Runs a rotating sniper on top of Unit's sight ray. Update turns the sniper among the yaw angles
 * in directions when its rotate timer runs out and the player is not in sight. It keeps the vision
 * plane off while stunned or turning, hides the muzzle flash and plays random voice lines. Unit's
 * callbacks drive firing: entering sight sets a first-shot delay, and staying counts it down. Fire
 * injures the player with a direction taken from the axis that separates them.
 */
using UnityEngine;
using System.Collections;

public class Sniper : Unit
{
    private const float     DEFAULT_FIRERATE                = 2.0f;
    private const float     DEFAULT_WAIT_TIME_BEFORE_ROTATE = 2.0f;

    /// <summary>
    /// The first-shot delay is interpolated by level between these bounds in Init.
    /// </summary>
    private float           minFirerateFirstShot            = 0.1f;
    private float           maxFirerateFirstShot            = 1.5f;
    
    public  Transform       sniper;
    private Transform       playerTransform;
    public  TweenRotation   tweenRotation;
    public  GameObject      muzzleFlash;
    public  Animator        animator;
    public  AudioSource     audioSource;
    public  AudioSource     audioSourceVoice;
    /// <summary>
    /// Yaw angles in degrees the sniper turns between, indexed by direction.
    /// </summary>
    public  float[]         directions;
    public  bool            leftDirection;
    public  GameObject      stars;
    public  AudioClip[]     ACBeforeFire;
    public  AudioClip[]     ACRandom;

    private float           timeToFire;
    private float           timeToRotate;
    private float           timeToHideMuzzleFlash;
    private int             direction;
    private bool            isPlayerAtRange;
    private int             level;
    public  float           firerate                        = DEFAULT_FIRERATE;
    public  float           firerateFirstShot;
    public  float           waitTimeBeforeRotation          = DEFAULT_WAIT_TIME_BEFORE_ROTATE;
    private bool            metPlayer;
    
    private float           timeToDoVoice                   = 2.0f;
    private bool            shouldSayFire;
    public  bool            paused;
    
	// Use this for initialization
	void Start ()
    {
        playerTransform     = Singleton <GameMaster>.Instance.player.playerPos;
    }

    public  void            Init(int lvl)
    {
        Init();
        stars.SetActive(false);
        metPlayer           = false;
        level               = lvl;
        
        if (level > 30)
        {
            level = 30;
        }

        // The delay falls linearly with level. Level 0 gives 1.5 s, level 15 gives 1.5 - 1.4 / 30
        // * 15 = 0.8 s, and level 30 gives 0.1 s.
        firerateFirstShot   = maxFirerateFirstShot - (maxFirerateFirstShot - minFirerateFirstShot) / 30.0f * level;

        if (Random.Range(0, 2) == 0)
        {
            leftDirection = true;
        } else
        {
            leftDirection = false;
        }

        timeToFire          = firerate;
        // The first turn is offset by up to 2 seconds either way, between 0 and 4 seconds with the
        // default 2-second wait.
        timeToRotate        = waitTimeBeforeRotation + Random.Range(-2.0f, 2.0f);
        isPlayerAtRange     = false;
        muzzleFlash.SetActive(false);
        playerTransform     = Singleton <GameMaster>.Instance.player.playerPos;

        paused              = false;
    }

    protected   override    void            Update()
    {
        base.Update();

        // While stunned the vision plane is off. The setter reruns UnitUpdate, which then skips
        // the ray, so a stunned sniper cannot fire.
        if (isStunned)
        {
            isVisionPlaneActive = false;
        }

        if (!isStunned)
        {
            if (!paused)
            {
                // The plane is off while the rotation tween runs, so the sniper neither sees nor
                // fires mid-turn.
                changingFireDirection   = tweenRotation.isRunning;
                isVisionPlaneActive     = !changingFireDirection;

                // isPlayerAtRange holds this frame's ray result from base.Update. A sighted player
                // therefore holds the sniper still, as does a turn in progress.
                if (timeToRotate > 0.0f && !tweenRotation.isRunning &&  ! isPlayerAtRange)
                {
                    timeToRotate    -= Time.deltaTime;
                    if (timeToRotate <= 0.0f)
                    {
                        // From game level 5 each turn picks a random way. Below that, the sniper
                        // keeps the way chosen in Init. leftDirection steps the index up, and
                        // otherwise the index steps down.
                        if (Singleton <GameMaster>.Instance.level >= 5)
                        {
                            if (UnityEngine.Random.Range(0, 2) == 0)
                            {
                                leftDirection = true;
                                direction++;
                            }
                            else
                            {
                                leftDirection = false;
                                direction--;
                            }
                        }
                        else
                        {
                            if (leftDirection)
                            {
                                direction++;
                            }
                            else
                            {
                                direction--;
                            }
                        }

                        // The index wraps in both ways. With 4 angles, index 4 becomes 0 and -1
                        // becomes 3.
                        if (tweenRotation != null && leftDirection && direction >= directions.Length)
                        {
                            direction   = 0;
                        }

                        if (tweenRotation != null && !leftDirection && direction < 0)
                        {
                            direction   = directions.Length - 1;
                        }
                        timeToRotate        = waitTimeBeforeRotation;
                        // Only the yaw is replaced; x and z of the current local rotation are
                        // kept.
                        tweenRotation.from  = sniper.localRotation.eulerAngles;
                        tweenRotation.to    = new Vector3(tweenRotation.from.x, directions[direction], tweenRotation.from.z);
                        tweenRotation.PlayForward();
                    }
                }

                if (timeToHideMuzzleFlash > 0.0f)
                {
                    timeToHideMuzzleFlash -= Time.deltaTime;
                    if (timeToHideMuzzleFlash <= 0.0f)
                    {
                        muzzleFlash.SetActive(false);
                    }
                }
                // Cleared after use. UnitUpdate inside base.Update sets it again on each frame the
                // ray hits the player.
                isPlayerAtRange = false;
            
                float dist  = Vector3.Distance(playerTransform.position, sniper.position);
                // metPlayer is cleared only in Init, so the quest counter rises at most once per
                // spawn.
                if (dist < 5.0f && !metPlayer)
                {
                    metPlayer   = true;
                    
                    Singleton <QuestManager>.Instance.IncreaseValue(Quest.Type.MetSnipers, 1);
                }
            }

            if (!paused)
            {
                if (!GameStateManager.isPaused)
                {
                    // The voice timer runs only within 8.2 units. On reaching zero it resets to 3
                    // seconds with a 30% chance of a random line.
                    if (Vector3.Distance(playerTransform.position, sniper.position) <= 8.2f && timeToDoVoice > 0.0f)
                    {
                        timeToDoVoice -= Time.deltaTime;
                        if (timeToDoVoice <= 0.0f)
                        {
                            timeToDoVoice = 3.0f;
                            if (UnityEngine.Random.value <= 0.3f)
                            {
                                audioSourceVoice.PlayOneShot(ACRandom[UnityEngine.Random.Range(0, ACRandom.Length)]);
                            }
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Each new sighting restarts the countdown with the shorter first-shot delay and rolls a 20%
    /// chance of a warning line.
    /// </summary>
    protected   override    void            OnPlayerEnterToFireVision()
    {
        timeToFire              = firerateFirstShot;
        shouldSayFire           = UnityEngine.Random.value <= 0.2f ? true : false;
    }

    protected   override    void            OnPlayerStayAtFireVision()
    {
        isPlayerAtRange         = true;
        if (timeToFire > 0.0f && Singleton <GameMaster>.Instance.health > 0 && !isStunned)
        {
            // Dividing by the SniperSlowdown value stretches the delay: a value of 2 turns 0.8 s
            // into 1.6 s. Counting pauses while stunned or while GameMaster's health is not above
            // zero.
            timeToFire          -= Time.deltaTime / Singleton <PowerUpManager>.Instance.GetPowerUpValue(PowerUp.SniperSlowdown);
            // The warning line plays once, when 0.2 s of countdown remain.
            if (timeToFire <= 0.2 && shouldSayFire)
            {
                shouldSayFire       = false;
                audioSourceVoice.PlayOneShot(ACBeforeFire[0]);
            }
            if (timeToFire <= 0.0f)
            {
                Fire();
            }
        }
    }
    
    protected   override    void            OnPlayerExitToFireVision()
    {
        
    }

    /// <summary>
    /// Resets the countdown to the regular rate, so follow-up shots come every firerate seconds
    /// while the player stays in sight. If the z values differ by under 0.1, the injury direction
    /// is chosen by x, RIGHT when the sniper's x is greater and otherwise LEFT. Otherwise it is
    /// chosen by z. Exactly equal values on the chosen axis give no injury.
    /// </summary>
    void                    Fire()
    {
        timeToFire              = firerate;
        Vector3 myPos = base.gameObject.transform.position;
        Vector3 pPos = Singleton <GameMaster>.Instance.player.gameObject.transform.position;
        
        if (Mathf.Abs(myPos.z - pPos.z) < 0.1f)
        {
            if (myPos.x > pPos.x)
            {
                Singleton <GameMaster>.Instance.player.SetInjure(Bounce.Direction.RIGHT, InjureType.sniper, false);
            } else if (myPos.x < pPos.x)
            {
                Singleton <GameMaster>.Instance.player.SetInjure(Bounce.Direction.LEFT, InjureType.sniper, false);
            }
        } else
        {
            if (myPos.z > pPos.z)
            {
                Singleton <GameMaster>.Instance.player.SetInjure(Bounce.Direction.UP, InjureType.sniper, false);
            } else if (myPos.z < pPos.z)
            {
                Singleton <GameMaster>.Instance.player.SetInjure(Bounce.Direction.DOWN, InjureType.sniper, false);
            }
        }
        
        Debug.Log("Sniper - Fire");
        audioSource.Play();
        muzzleFlash.SetActive(true);
        // A random roll around the local z axis varies the flash; it is hidden 0.1 s later in
        // Update.
        muzzleFlash.transform.localRotation = Quaternion.Euler(0, 90.0f, Random.Range(0, 355));
        timeToHideMuzzleFlash   = 0.1f;
        animator.SetTrigger("Shot");
    }

    /// <summary>
    /// paused stops turning, flash hiding and voice lines in Update, but Unit's sight ray and the
    /// firing callbacks still run.
    /// </summary>
    public  void            Pause()
    {
        paused                                      = true;
        animator.SetBool("Shoot", false);
    }

    /// <summary>
    /// Clears paused after time seconds through a coroutine.
    /// </summary>
    public  void            Unpause(float time = 0.0f)
    {
        StartCoroutine(IE_Unpause(time));
    }

    IEnumerator                 IE_Unpause(float time = 0.0f)
    {
        yield return new WaitForSeconds(time);
        paused                  = false;
    }

    /// <summary>
    /// Shows the stars and starts their blink by name, so that OnEndOfStun can stop it by the same
    /// name.
    /// </summary>
    public      override            void Stun(float duration)
    {
        base.Stun(duration);
        stars.SetActive(true);
        StartCoroutine("IE_StarBlinking");
    }

    protected   override            void OnEndOfStun()
    {
        StopCoroutine("IE_StarBlinking");
        stars.SetActive(false);
    }

    /// <summary>
    /// Below 2.8 seconds of stun the stars switch off, come back 0.1 s later and stay on 0.2 s,
    /// repeating until the stun ends.
    /// </summary>
    IEnumerator IE_StarBlinking()
    {
        WaitForEndOfFrame endFrame  = new WaitForEndOfFrame();
        float hideIn                = 2.8f;
        float showIn                = 2.7f;

        while (true)
        {
            if (stunTime < 3.0f)
            {
                if (stunTime < hideIn)
                {
                    stars.SetActive(false);
                    showIn = stunTime - 0.1f;
                    hideIn          = 0.0f;
                }
                if (stunTime < showIn)
                {
                    stars.SetActive(true);
                    hideIn = stunTime - 0.2f;
                    showIn      = 0.0f;
                }
            }
            yield return endFrame;
        }
    }
}
