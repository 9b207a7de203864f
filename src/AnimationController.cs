using UnityEngine;

/// <summary>
/// Drives the equipped character model's Animator (pyrotechnist) from the player's state.
/// </summary>
public class AnimationController : MonoBehaviour {
    /// <summary>
    /// Animator of the current character model; Player sets it each time it spawns the model.
    /// </summary>
    public Animator pyrotechnist;

    /// <summary>
    /// Defusing pose, the Animator bool "Defusing".
    /// </summary>
    public bool Defusing {
        set { pyrotechnist.SetBool("Defusing", value); }
    }

    public void JumpToWater() {
        pyrotechnist.SetTrigger("JumpToWater");
    }

    /// <summary>
    /// Knock-back towards direction, trigger "Hit" plus the direction, e.g. "HitLEFT".
    /// </summary>
    public void Hit(Bounce.Direction direction) {
        pyrotechnist.SetTrigger("Hit" + direction);
    }

    /// <summary>
    /// Fall on the last armour point, trigger "Fall" plus the direction, e.g. "FallDOWN".
    /// </summary>
    public void Fall(Bounce.Direction direction) {
        pyrotechnist.SetTrigger("Fall" + direction);
    }

    /// <summary>
    /// Back to the idle pose.
    /// </summary>
    public void Reset() {
        pyrotechnist.SetTrigger("Reset");
    }
}
