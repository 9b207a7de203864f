using UnityEngine;
using System;

/// <summary>
/// Receives animation events on the grenadier's model object and forwards them to the Grenadier.
/// </summary>
public class GrenadierEvent : MonoBehaviour {

    public Grenadier g;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void ShootEvent()
    {
        int shells                  = g.currentShells;
        g.ShootEvent();
        // No line when no grenade was thrown (paused, stunned, or a water or bridge tile).
        if (g.currentShells == shells)
        {
            return;
        }
        // Each throw has a 1 in 10 chance for each of three character lines, so 30% in all.
        int voice                   = UnityEngine.Random.Range(0, 10);
        if (voice == 0)
        {
            Singleton <AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Grenade, 0.5f, true);
        } else if (voice == 1)
        {
            Singleton <AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Smell, 0.5f, true);
            
        } else if (voice == 2)
        {
            Singleton <AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.BetterSuit, 0.5f, true);
            
        }
            
    }

    public void ReloadCompleteEvent()
    {
        g.ReloadCompleteEvent();
    }
}
