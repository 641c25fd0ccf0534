using System;
using UnityEngine;

/// <summary>
/// Plays a sound effect, by index or by clip name, on an AudioSource of the SoundManager, after
/// an optional delay; nothing plays while the player has turned effects off.
/// </summary>
public class SoundSFX
{
    public static AudioSource Play(SFXIndex index)
    {
        return Play(index.ToString(), false, 0f, null);
    }

    public static AudioSource Play(SFXIndex index, bool loop, float delay, Action onPlayed)
    {
        return Play(index.ToString(), loop, delay, onPlayed);
    }

    public static AudioSource Play(string clipName)
    {
        return Play(clipName, false, 0f, null);
    }

    public static AudioSource Play(string clipName, bool loop, float delay, Action onPlayed)
    {
        SoundManager manager = SoundManager.Instance;
        if (manager.offTheSFX)
        {
            return null;
        }
        return manager.PlaySFX(clipName, loop, delay, onPlayed);
    }
}
