using System;

/// <summary>
/// The player's options.
/// </summary>
[Serializable]
public struct SL_Options {
    public bool music;
    public bool sound;
    public bool dpad;
    public bool dpadImplicit;
    public bool fps60;
}
