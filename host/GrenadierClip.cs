using UnityEngine;

/// <summary>
/// The grenadier model's animation clips, as the Animator played them: while "Shoot" is on, the throw clip loops and
/// sends ShootEvent at the end of each throw; the "Reload" trigger (an Animator event, PlayReload) plays the reload
/// clip, which stops the throws and ends with ReloadCompleteEvent. Clip speeds are ShootSpeed and ReloadSpeed.
/// </summary>
public class GrenadierClip : MonoBehaviour {
    public float throwTime = 1f, reloadTime = 2f;
    float throwing, reloading = -1f;

    void PlayReload() => reloading = 0f;

    void Update() {
        var a = GetComponent<Animator>();
        if (reloading >= 0f) {
            if ((reloading += Time.deltaTime * a.GetFloat("ReloadSpeed")) < reloadTime) return;
            reloading = -1f;
            gameObject.SendMessage("ReloadCompleteEvent");
        } else if (!a.GetBool("Shoot")) {
            throwing = 0f;
        } else if ((throwing += Time.deltaTime * a.GetFloat("ShootSpeed")) >= throwTime) {
            throwing = 0f;
            gameObject.SendMessage("ShootEvent");
        }
    }
}
