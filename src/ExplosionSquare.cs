/*
 * Runs a floor square that explodes after a countdown. Activate arms the timer, starts the scale
 * tween and the delayed bomb tween, and shows the graphics. Update counts the timer down. At zero
 * it places a pooled explosion at this position and injures the player if the trigger holds them.
 * It then sets the explosion's decal and light children as requested and returns both objects to
 * their pools. OnTriggerEnter and OnTriggerExit track the player by tag.
 */
using UnityEngine;

public class ExplosionSquare : MonoBehaviour {

    public float            timeToImpact = 3.0f;
    public GameObject       graphics;
    public TweenScale       tween;
    public TweenPosition    bombTween;

    private bool            isPlayerInZone;
    private bool            isActivated;
    private bool            showDecals;
    private bool            showLight;
    
    private GameObject      burntGroundObject;
    private GameObject      lightObject;
    
    void Update()
    {
        if (timeToImpact > 0.0f && isActivated)
        {
            timeToImpact -= Time.deltaTime;
            if (timeToImpact <= 0.0f)
            {
                GameObject go   = Singleton <ObjectPoolManager>.Instance.smallBombExplosionPool.Get();
                go.transform.position = transform.position;
                go.SetActive(true);
                graphics.SetActive(false);
                
                if (isPlayerInZone)
                {
                    Singleton <GameMaster>.Instance.player.SetInjure(Bounce.Direction.DOWN, InjureType.explosion, false);
                }

                // The decal and light are looked up on this explosion's own pooled object.
                burntGroundObject = go.transform.FindChild("BurntGround").gameObject;
                burntGroundObject.SetActive(showDecals);

                lightObject = go.transform.FindChild("Light").gameObject;
                lightObject.SetActive(showLight);
                    
                Singleton <ObjectPoolManager>.Instance.smallBombExplosionPool.Release(go, timeToImpact + 0.5f + 9);
                Singleton <ObjectPoolManager>.Instance.explosionSquarePool.Release(gameObject);

            }
        }
    }

    public void Activate(float duration, bool showDecals, bool showLight)
    {
        tween.duration          = duration;
        timeToImpact            = duration;
        
        tween.PlayForward();
        
        isActivated             = true;
        
        // The bomb tween is delayed so that it ends when the countdown does. For example, a
        // 3-second duration with a 1-second bomb tween starts that tween after 2 seconds.
        bombTween.delay         = duration - bombTween.duration;
        bombTween.PlayForward();
        
        this.showDecals         = showDecals;
        this.showLight          = showLight;
        
        graphics.SetActive(true);
        // Presence is reset on each activation, so only trigger events after Activate decide
        // whether the player is hurt.
        isPlayerInZone          = false;
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.tag.Equals("Player"))
        {
            isPlayerInZone  = true;
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.tag.Equals("Player"))
        {
            isPlayerInZone  = false;
        }
    }
}
