using System;
using UnityEngine;

/// <summary>
/// A bomb on the ground: defused while the player stands on it.
/// </summary>
public class BaseBomb : MonoBehaviour {
    /// <summary>
    /// True while the player is defusing this bomb; BombManager.isDefusing reads it.
    /// </summary>
    public bool isDefusing;

    public void StartDefusing() { throw new NotImplementedException(); }
    public void StopDefusing() { throw new NotImplementedException(); }
    public void Suspend(float time) { throw new NotImplementedException(); }
    public void Defuse(float duration) { throw new NotImplementedException(); }
    public void StopBeepSound() { throw new NotImplementedException(); }
}
