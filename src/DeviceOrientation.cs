using UnityEngine;

/// <summary>
/// Base for UI that lays itself out by orientation: calls OnLandscape or OnPortrait at start and
/// whenever the screen turns (landscape = wider than high).
/// </summary>
public abstract class DeviceOrientation : MonoBehaviour {

    protected bool isLandscape;

    protected abstract void OnLandscape();

    protected abstract void OnPortrait();

    void Start() {
        Apply();
    }

    void Update() {
        if (Screen.width > Screen.height != isLandscape) {
            Apply();
        }
    }

    private void Apply() {
        isLandscape = Screen.width > Screen.height;
        if (isLandscape) {
            OnLandscape();
        } else {
            OnPortrait();
        }
    }
}
