using System;
using UnityEngine;

/// <summary>
/// Moves the player from tile to tile on swipes or the D-pad.
/// </summary>
public class Bounce : MonoBehaviour {
    public enum Direction {
        NONE,
        UP,
        DOWN,
        LEFT,
        RIGHT
    }

    public static Bounce instance;

    /// <summary>
    /// Current move; NONE stops it.
    /// </summary>
    public Direction direction;

    void Awake() {
        instance = this;
    }

    public void RestartHeadquarters() { throw new NotImplementedException(); }
    public void MoveUp(bool p1) { throw new NotImplementedException(); }
}
