using System;

/// <summary>
/// Saved state of one quest; unlockTime in Unix seconds.
/// </summary>
[Serializable]
public struct SL_Quest {
    public bool isCompleted;
    public bool isDone;
    public bool isActive;
    public long unlockTime;
}
