using UnityEngine;

/// <summary>
/// Warms up effects while the start-up logo covers the screen. This engine draws nothing, so
/// there is nothing to warm up and it only says so.
/// </summary>
public class FxPreloader : Singleton<FxPreloader> {

    public void Load() {
        Debug.Log("FxPreloader: nothing to warm up");
    }
}
