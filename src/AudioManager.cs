using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds by name and holds the mixer's two exposed volumes, "musicVolume" and
/// "sfxVolume". Music sounds only while its volume is on (ads turn it off) and the saved
/// gameState.audioOn is on; sounds play only while the sfx volume and gameState.sfxOn are on.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    [SerializeField] private AudioSource musicSource;
    [SerializeField] private AudioSource sfxSource;

    private Dictionary<string, bool> mixerVolumeOn = new Dictionary<string, bool>()
    {
        { "musicVolume", true },
        { "sfxVolume", true }
    };

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        musicSource.Play();
        ApplyMusicVolume();
    }

    /// <summary>
    /// The saved audio flag is followed each frame, so the menu's toggle takes effect at once.
    /// </summary>
    void Update()
    {
        ApplyMusicVolume();
    }

    public void PlaySound(string clipName)
    {
        if (!mixerVolumeOn["sfxVolume"] || !SavedFlag(false))
        {
            return;
        }
        sfxSource.PlayOneShot(Resources.Load<AudioClip>(clipName));
    }

    /// <summary>
    /// on = true restores the mixer volume, false mutes it.
    /// </summary>
    public void SetMuteMixerVolume(string mixerParam, bool on)
    {
        mixerVolumeOn[mixerParam] = on;
        Debug.Log("Mixer " + mixerParam + (on ? " on" : " muted"));
        ApplyMusicVolume();
    }

    private void ApplyMusicVolume()
    {
        musicSource.mute = !(mixerVolumeOn["musicVolume"] && SavedFlag(true));
    }

    /// <summary>
    /// The saved audio (music) or sfx flag; on while no game state is loaded yet.
    /// </summary>
    private bool SavedFlag(bool music)
    {
        GameController gameController = GameController.Instance;
        if (gameController == null || gameController.gameState == null)
        {
            return true;
        }
        return music ? gameController.gameState.audioOn : gameController.gameState.sfxOn;
    }
}
