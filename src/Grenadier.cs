/*
 * Drives a stationary grenade thrower. After BaseUnit's stun countdown, Update turns the rotating
 * part toward the player and expires remembered target tiles. When the player is 1.5 to 3.5 units
 * away and not on a recently bombed grid cell, Update sets the animator's Shoot flag and stores
 * that tile. ShootEvent, which GrenadierEvent forwards, then places the bomb, launches a visible
 * grenade and spends a shell. ReloadCompleteEvent refills the shells after the Reload trigger.
 * Pause, Unpause and Stun suspend this loop.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Grenadier : BaseUnit
{
    /// <summary>
    /// A bombed tile, kept for timeToRelease seconds so that Update does not target the same grid
    /// cell again meanwhile.
    /// </summary>
    public class GrenadeItem
    {
        public Vector3 position;
        public float timeToRelease = 4.0f;
        public GrenadeItem(Vector3 position)
        {
            this.position = position;
        }
    }

    /// <summary>
    /// Bounds for the shell count in Init. Level 0 gives minShells, and level 30 gives maxShells
    /// less the slowdown power-up value.
    /// </summary>
    private int minShells = 2;
    private int maxShells = 10;

    private Player player;
    
    private Transform playerTransform;
    private Transform mTransform;
    
    public  int shells = 2;
    public  int currentShells;
    
    public  float currentReloadTime;
    public  GameObject rotatingObject;

    public  GameObject grenadePrefab;
    public  Transform grenadeInitPos;
    public  Light muzzleLight;
    
    public  ParticleSystem flashParticle;
    public  AudioSource audioSource;
    public  AudioSource audioSourceVoice;
    public  Animator animator;
    public  AudioClip[] ACBeforeFire;
    public  AudioClip[] ACRandom;
    
    private ExplosionManager explosionManager;
    private List<GrenadeItem> grenades = new List<GrenadeItem>();
    private int level;
    private float timeToHideMuzzleFlash;
    public  bool paused;
    private bool metPlayer;
    public  GameObject stars;
    
    /// <summary>
    /// Counts down only while the player is within 8.2 units. At zero it is reset to 3, so a random
    /// line gets a 30% chance about every 3 seconds of closeness.
    /// </summary>
    private float timeToDoVoice = 2.0f;
    
    public  bool onlyUpThrow;
    /// <summary>
    /// The target tile chosen in Update whenever Shoot is set true; ShootEvent bombs this stored
    /// tile, not the player's current position.
    /// </summary>
    private Vector3 grenadePosition;

	// Use this for initialization
	void Start () {
        player                  = Singleton <GameMaster>.Instance.player;
        playerTransform         = player.playerPos;
        mTransform              = transform;
        explosionManager        = Singleton <ExplosionManager>.Instance;
	}

    /// <summary>
    /// Clears stun and stars, clamps level to 30 and derives the shell count. With a power-up value
    /// of 0 at level 15, shells = 2 + (int)(8 / 30 * 15) = 2 + 4 = 6. At level 30 it is 10.
    /// </summary>
    public  void                Init(int lvl, bool upOnly = false)
    {
        Init();
        stars.SetActive(false);
        metPlayer               = false;
        level                   = lvl;

        if (level > 30)
        {
            level   = 30;
        }

        shells                  = minShells + (int) ((maxShells - minShells - Singleton <PowerUpManager>.Instance.GetPowerUpValue(PowerUp.GrenadierSlowdown)) / 30.0f  * level);
        // Each point of the slowdown power-up slows the shoot and reload animations by 5%, so a
        // value of 4 gives speed 0.8.
        animator.SetFloat("ShootSpeed", 1.0f - 0.05f *  Singleton<PowerUpManager>.Instance.GetPowerUpValue(PowerUp.GrenadierSlowdown));
        animator.SetFloat("ReloadSpeed", 1.0f - 0.05f *  Singleton<PowerUpManager>.Instance.GetPowerUpValue(PowerUp.GrenadierSlowdown));
        currentShells           = shells;
        onlyUpThrow             = upOnly;
    }

    /// <summary>
    /// base.Update runs first, so a stun that ends this frame already lets the unit act in the same
    /// frame.
    /// </summary>
    protected override void                   Update() {
        base.Update();
        if (GameStateManager.isPaused)
        {
            return;

        }
        
        if (paused || isStunned)
            return;
        
        Rotate();
        
        // The index steps back after RemoveAt so that the item shifted into slot i is still
        // checked.
        for (int i = 0; i < grenades.Count; i++ )
        {
            grenades[i].timeToRelease -= Time.deltaTime;
            if (grenades[i].timeToRelease <= 0.0f)
            {
                grenades.RemoveAt(i);
                i--;
            }
        }

        float dist                  = Vector3.Distance(playerTransform.position, mTransform.position);
        // metPlayer is cleared only in Init, so the quest counter rises at most once per spawn.
        if (dist < 5.0f && !metPlayer)
        {
            metPlayer               = true;
            
            Singleton <QuestManager>.Instance.IncreaseValue(Quest.Type.MetGrenadiers, 1);
        }
                     
        // Targets only within this ring and while shells remain. With no shells left, neither
        // branch touches Shoot while the reload animation plays.
        if (dist <= 3.5f && dist > 1.5f && currentShells > 0)
        {
            bool isAlreadyExist     = false;
            for (int i = 0; i < grenades.Count; i++ )
            {
                // Both x and z are compared as ExplosionManager grid cells. A player standing on a
                // cell bombed in the last four seconds is not targeted again.
                if (explosionManager.GetGridValue(grenades[i].position.x) == explosionManager.GetGridValue(playerTransform.position.x))
                if (explosionManager.GetGridValue(grenades[i].position.z) == explosionManager.GetGridValue(playerTransform.position.z))
                {
                    isAlreadyExist = true;
                    break;
                }
            }

            float roundedPlayerX = Mathf.Round(playerTransform.position.x + 0.5f);
            float shiftedPlayerX = playerTransform.position.x + 0.5f;
            float roundedPlayerZ = Mathf.Round(playerTransform.position.z);
            float playerZ        = playerTransform.position.z;

            
            if (!isAlreadyExist)
            {
                // With onlyUpThrow set, the unit throws only when the player's z is at or beyond
                // its own.
                if (onlyUpThrow)
                {
                    if (playerZ >= mTransform.position.z)
                    {
                        animator.SetBool("Shoot", true);
                        // Snaps the target to a tile. x is rounded from x + 0.5 and shifted back
                        // by 0.5, so x = 2.3 gives round(2.8) - 0.5 = 2.5. z is rounded to a whole
                        // number, and y sits at 0.03.
                        grenadePosition     = new Vector3(Mathf.Round(playerTransform.position.x + 0.5f)  - 0.5f, 0.03f, Mathf.Round(playerTransform.position.z));
                    }
                    else
                    {
                        animator.SetBool("Shoot", false);
                    }
                }
                else
                {
                    animator.SetBool("Shoot", true);
                    grenadePosition     = new Vector3(Mathf.Round(playerTransform.position.x + 0.5f)  - 0.5f, 0.03f, Mathf.Round(playerTransform.position.z));
                }
            }
            else
            {
                animator.SetBool("Shoot", false);
            }
        } else if (currentShells > 0)
        {
            animator.SetBool("Shoot", false);
        }
        
        if (timeToHideMuzzleFlash > 0.0f)
        {
            timeToHideMuzzleFlash -= Time.deltaTime;
            if (timeToHideMuzzleFlash <= 0.0f)
            {
                muzzleLight.enabled = false;
            }
        }
        
        
        if (Vector3.Distance(playerTransform.position, mTransform.position) <= 8.2f && timeToDoVoice > 0.0f)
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
    
    /// <summary>
    /// Returns without effect while paused, stunned or while the player's splash timer is positive.
    /// Bridge and water tiles are skipped without spending a shell. Otherwise the bomb goes to the
    /// stored tile and one shell is spent. The visible grenade flies from grenadeInitPos to that
    /// same point.
    /// </summary>
    public void                 ShootEvent()
    {
        if (!GameStateManager.isPaused && !paused && player.showSplashParticleForTime <= 0.0f && !isStunned)
        {
            Vector3 bombPosition = grenadePosition;
            string objName                      = explosionManager.DetectObjectExceptPlayer(bombPosition);
            if (objName.Equals("MovingBridge") || objName.Equals("Water"))
            {
                return;
            }
            Singleton <ExplosionManager>.Instance.GenerateBombToPosition(bombPosition);
            // Records the bombed tile; Update compares it by grid cell.
            grenades.Add(new GrenadeItem(bombPosition));
            currentShells--;
            
            // At zero the Reload trigger fires. currentShells stays at zero, which also keeps
            // Update from targeting, until ReloadCompleteEvent refills it.
            if (currentShells <= 0)
            {
                animator.SetTrigger("Reload");
                Debug.Log("Reload");
            }
                        
            GameObject grenadeClone             = Singleton < ObjectPoolManager>.Instance.grenadePool.Get();
            grenadeClone.SetActive(true);
            grenadeClone.transform.position     = grenadeInitPos.position;
            grenadeClone.GetComponent<Grenade>().Init(grenadeInitPos.position, bombPosition);
            // The muzzle light stays on for 0.1 seconds; Update turns it off when this timer runs
            // out.
            timeToHideMuzzleFlash = 0.1f;
            muzzleLight.enabled = true;
            flashParticle.Play();
            audioSource.Play();
            
            if (UnityEngine.Random.value <= 0.2f)
            {
                audioSourceVoice.PlayOneShot(ACBeforeFire[UnityEngine.Random.Range(0, ACBeforeFire.Length)]);
            }
        }
    }
    

    public void                 ReloadCompleteEvent()
    {
        currentShells           = shells;
    }

    public      void                Rotate()
    {
        Quaternion rotation     = Quaternion.LookRotation(Singleton <GameMaster>.Instance.player.transform.position - rotatingObject.transform.position);
        // A Slerp factor of deltaTime × 5 turns only part of the way each frame, so the aim eases
        // toward the player.
        rotatingObject.transform.rotation  = Quaternion.Slerp(rotatingObject.transform.rotation, rotation, Time.deltaTime * 5.0f);
    }

    /// <summary>
    /// Clears Shoot so that no new throw starts; Update returns early while paused is set.
    /// </summary>
    public      void            Pause()
    {
        paused                      = true;
        animator.SetBool("Shoot", false);
    }

    /// <summary>
    /// Clears paused after time seconds through a coroutine. Each call starts its own coroutine.
    /// </summary>
    public      void            Unpause(float time = 0.0f)
    {
        StartCoroutine(IE_Unpause(time));
    }

    IEnumerator                 IE_Unpause(float time = 0.0f)
    {
        yield return new WaitForSeconds(time);
        paused                  = false;
    }

    /// <summary>
    /// Starts the star blink by name so that OnEndOfStun can stop it by the same name.
    /// </summary>
    public      override            void Stun(float duration)
    {
        base.Stun(duration);
        stars.SetActive(true);
        animator.SetBool("Shoot", false);
        StartCoroutine("IE_StarBlinking");
    }

    protected   override            void OnEndOfStun()
    {
        StopCoroutine("IE_StarBlinking");
        stars.SetActive(false);
    }
    
    /// <summary>
    /// Once under 2.8 seconds of stun remain, the stars blink: off, then on 0.1 seconds later, then
    /// off 0.2 seconds after that, and so on. For example, they go off at 2.79, on at about 2.69
    /// and off at about 2.49. The thresholds are reset to 0 after each switch so that only the
    /// other branch can fire next.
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
                    showIn          = stunTime - 0.1f;
                    hideIn          = 0.0f;
                }
                if (stunTime < showIn)
                {
                    stars.SetActive(true);
                    hideIn          = stunTime - 0.2f;
                    showIn          = 0.0f;
                }
            }
            yield return endFrame;
        }
    }
}
