using System;
using System.Collections.Generic;

/// <summary>
/// Owns the level's bombs: placing them per level, their UI order, defusing state and EMP.
/// </summary>
public class BombManager : Singleton<BombManager> {
    public List<BaseBomb> bombList = new List<BaseBomb>();

    /// <summary>
    /// True while any bomb of the level is being defused.
    /// </summary>
    public bool isDefusing {
        get { return bombList.Exists(b => b.isDefusing); }
    }

    public bool isAllBombsDefused {
        get { throw new NotImplementedException(); }
    }

    public void RecalculateBombs(int level) { throw new NotImplementedException(); }
    public void SortBombsUi() { throw new NotImplementedException(); }
    public void StopBeebSoundAllBombs() { throw new NotImplementedException(); }
    public void StopDefusingAllBombs() { throw new NotImplementedException(); }
    public void DisableAllBombs() { throw new NotImplementedException(); }
}
