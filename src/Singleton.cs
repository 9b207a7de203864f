using UnityEngine;

/// <summary>
/// Base of the game's managers: Instance returns the live object of type T, looked up on first
/// use (and again after it was destroyed), or null when there is none. It never creates one.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {

    public static T instance;

    public static T Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }

    /// <summary>
    /// True when no live instance is known; does not look one up.
    /// </summary>
    public static bool IsNull {
        get { return instance == null; }
    }
}
