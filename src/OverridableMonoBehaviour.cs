using UnityEngine;

/// <summary>
/// Base for behaviours that do their per-frame work in UpdateMe, which runs every frame the
/// behaviour is active and enabled.
/// </summary>
public abstract class OverridableMonoBehaviour : MonoBehaviour {

    public abstract void UpdateMe();

    void Update() {
        UpdateMe();
    }
}
