using System;

/// <summary>
/// Saved state of one character: bought is 1 once owned.
/// </summary>
[Serializable]
public struct SL_Characters {
    public SecuredInt bought;
    public int checkpointCounter;
    public bool bigSaleShowed;
    public bool isNotified;
}
