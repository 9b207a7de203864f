using System.Collections;
using UnityEngine;

/// <summary>
/// Coroutine helpers.
/// </summary>
public static class CoroutineUtil {

    /// <summary>
    /// Waits the given seconds of real time, so it also runs out while the game's time is paused.
    /// </summary>
    public static IEnumerator WaitForRealSeconds(float seconds) {
        float end = Time.realtimeSinceStartup + seconds;
        while (Time.realtimeSinceStartup < end) {
            yield return null;
        }
    }
}
