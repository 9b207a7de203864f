/*
 * Plays a random clip from its list, at that clip's volume, each time it is enabled.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour
{
	public AudioSource audioSource;
	public AudioManager.Sound[] sounds;

	public bool playOnEnable = true;

	void OnEnable()
	{
		if (playOnEnable)
		{
			PlayRandom();
		}
	}


	public void PlayRandom()
	{
		// sounds must not be empty.
		int soundNr = Random.Range(0, sounds.Length);

		audioSource.volume = sounds[soundNr].volume;
		audioSource.clip = sounds[soundNr].audioClip;

		audioSource.Play();
	}
}
