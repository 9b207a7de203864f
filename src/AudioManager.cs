using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the game's sounds and the character's voice lines through its AudioSources, following the
/// sound and music options. sounds and characterSounds hold one entry per enum value, in order.
/// </summary>
public class AudioManager : Singleton<AudioManager> {

    [Serializable]
    public class Sound {
        public AudioClip audioClip;
        public float volume = 1f;
    }

    public enum SoundType {
        AirplanePassing, Buy, CarHit, CheckpointSuccess, Claim, Click, Emp, Fireworks, FlashGrenade,
        FuceClick, FuseGrab, GameOver, Gate_Close, JumpWater, RankUp, Slide, Wrong, ZoomIn
    }

    public enum CharacterSoundType {
        BetterSuit, BombEnthusiast, DearGod, Finally, GoAhead, Grenade, Help, Hit, Hit2, Hit3, Ilovebombs,
        LevelUp, Medic, MoveAlongPeople, Noo, Noo2, ProceedWithcaution, ReadyForAction, ReadyForAction2,
        Smell, WeDidIt, WhatYouGot
    }

    public AudioSource soundAudioSource;
    public AudioSource soundAudioSourceDefusing;
    public AudioSource characterAudioSource;
    public AudioSource musicAudioSource;

    public Sound[] sounds;
    public Sound[] characterSounds;

    void Start() {
        SetSounds();
        SetMusic();
    }

    /// <summary>
    /// Plays after delay seconds of real time; a volume of 0 keeps the entry's own volume.
    /// </summary>
    public void PlayOneShotSound(SoundType type, float delay = 0, float volume = 0) {
        if (GameSettings.Instance.data.options.sound) {
            Sound sound = sounds[(int)type];
            StartCoroutine(IE_Play(soundAudioSource, sound.audioClip, volume > 0 ? volume : sound.volume, delay));
        }
    }

    /// <summary>
    /// Plays a voice line after delay seconds of real time; skipIfPlaying drops it while another
    /// line is still playing.
    /// </summary>
    public void PlayCharacterSound(CharacterSoundType type, float delay = 0, bool skipIfPlaying = false) {
        if (GameSettings.Instance.data.options.sound && !(skipIfPlaying && characterAudioSource.isPlaying)) {
            Sound sound = characterSounds[(int)type];
            StartCoroutine(IE_Play(characterAudioSource, sound.audioClip, sound.volume, delay));
        }
    }

    private IEnumerator IE_Play(AudioSource source, AudioClip clip, float volume, float delay) {
        if (delay > 0) {
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(delay));
        }
        source.PlayOneShot(clip, volume);
    }

    /// <summary>
    /// Silences every sound source (not the music), whatever the option says.
    /// </summary>
    public void MuteSounds() {
        SetSoundsMute(true);
    }

    public void SetSounds() {
        SetSoundsMute(!GameSettings.Instance.data.options.sound);
    }

    public void SetMusic() {
        musicAudioSource.mute = !GameSettings.Instance.data.options.music;
    }

    private void SetSoundsMute(bool mute) {
        soundAudioSource.mute = mute;
        soundAudioSourceDefusing.mute = mute;
        characterAudioSource.mute = mute;
    }
}
