using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Keeps the music and the sound effects: the music track by name with its cross-fade time and
/// volume, and an AudioSource for each effect that plays.
/// </summary>
public class SoundManager : MonoSingleton<SoundManager>
{
    public bool offTheSFX;

    public static string CurrentMusic { get; private set; }
    public static float MusicVolume { get; private set; } = 1f;
    static float crossDuration;

    AudioSource music;

    /// <summary>Starts the named music track, cross-fading over the set duration; the same track is not restarted.</summary>
    public static void PlayConnection(string musicName, bool restart = false)
    {
        if (!restart && CurrentMusic == musicName)
        {
            return;
        }
        CurrentMusic = musicName;
        SoundManager manager = Instance;
        if (manager.music == null)
        {
            manager.music = manager.gameObject.AddComponent<AudioSource>();
        }
        manager.music.clip = new AudioClip { name = musicName };
        manager.music.Play();
        Debug.Log("[Sound] music " + musicName + (crossDuration > 0 ? " (cross-fade " + crossDuration + " s)" : ""));
    }

    public static void SetCrossDuration(float duration)
    {
        crossDuration = duration;
    }

    public static void SetVolumeMusic(float volume)
    {
        MusicVolume = volume;
    }

    /// <summary>Stops every sound effect that is playing.</summary>
    public static void StopSFX()
    {
        foreach (AudioSource source in Instance.GetComponentsInChildren<AudioSource>())
        {
            if (source != Instance.music)
            {
                source.Stop();
            }
        }
    }

    internal AudioSource PlaySFX(string clipName, bool loop, float delay, Action onPlayed)
    {
        GameObject sfx = new GameObject("SFX " + clipName);
        sfx.transform.SetParent(transform, false);
        AudioSource source = sfx.AddComponent<AudioSource>();
        source.clip = new AudioClip { name = clipName };
        StartCoroutine(ProcessPlaySFX(source, loop, delay, onPlayed));
        return source;
    }

    IEnumerator ProcessPlaySFX(AudioSource source, bool loop, float delay, Action onPlayed)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        source.Play();
        if (onPlayed != null)
        {
            onPlayed();
        }
        if (!loop)
        {
            // A clip is taken to last a second; a looping one plays until it is stopped.
            yield return new WaitForSeconds(1f);
            if (source)
            {
                Destroy(source.gameObject);
            }
        }
    }
}
