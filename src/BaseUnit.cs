/*
 * Keeps a stun countdown shared by units. Stun sets the remaining seconds, and Update subtracts
 * frame time unless the game is paused. OnEndOfStun runs once, on the frame the count reaches zero
 * or below.
 */
using UnityEngine;

public class BaseUnit : MonoBehaviour
{
    protected float stunTime;
    public    bool isStunned
    {
        get { return stunTime > 0.0f; }
    }

    public virtual void Init()
    {
        stunTime = 0.0f;
    }

    public virtual void Stun(float duration)
    {
        stunTime = duration;
    }

    protected virtual void Update()
    {
        if (GameStateManager.isPaused)
            return;
        
        if (stunTime > 0.0f)
        {
            stunTime -= Time.deltaTime;
            if (stunTime <= 0.0f)
            {
                OnEndOfStun();
            }
        }
    }

    protected virtual void OnEndOfStun()
    {

    }
}
