/*
 * Serializable entry pairing a power-up type with its numeric settings.
 */
#region

using System;
using UnityEngine; 

#endregion

[Serializable]
public class PowerUpSettings  {

    public PowerUp type;

    public float value;

    public float range;

    public int readableFormat;

  
}
