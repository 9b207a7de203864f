using UnityEngine;

/// <summary>
/// Keeps its object alive across single scene loads (the Loader's app-lifetime objects).
/// </summary>
public class DontDestroyOnLoad : MonoBehaviour {

    void Awake() {
        UnityEngine.Object.DontDestroyOnLoad(gameObject);
    }
}
