using System;

/// <summary>
/// Saved level of one power-up: index is its current level in the list for its type.
/// </summary>
[Serializable]
public struct SL_PowerUps {
    public PowerUp powerup;
    public int index;
}
