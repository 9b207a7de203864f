using System;

/// <summary>
/// Builds the level's lines, units, friends and time coins, segment by segment.
/// </summary>
public class GroundGeneration : Singleton<GroundGeneration> {
    /// <summary>
    /// True while the ground is being rebuilt.
    /// </summary>
    public bool isRestart;

    public void GenerateStart() { throw new NotImplementedException(); }
    public void Generate(float delay) { throw new NotImplementedException(); }
    public void ActivateFriends() { throw new NotImplementedException(); }
    public void PauseAllUnits() { throw new NotImplementedException(); }
    public void UnpauseAllUnits() { throw new NotImplementedException(); }
    public void StunAllUnits() { throw new NotImplementedException(); }
    public float CalculateTimeToCheckpoint() { throw new NotImplementedException(); }
    public void DisappearTimeCoins() { throw new NotImplementedException(); }
}
