using UnityEngine;

/// <summary>
/// One generated row of ground, belonging to a level (segment) of the run.
/// </summary>
public class Line : MonoBehaviour {
    public int level;
    /// <summary>
    /// Material given to the objects spawned on this line.
    /// </summary>
    public Material materialObjects;
    /// <summary>
    /// Plain ground: bombs and pickups may be put on its tiles.
    /// </summary>
    public bool tiles;
}
