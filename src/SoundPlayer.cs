using UnityEngine;

/// <summary>
/// Plays one-shot sounds on an AudioSource kept across scenes, so they overlap and outlive the caller.
/// </summary>
public static class SoundPlayer
{
    static AudioSource source;

    public static void Play(AudioClip clip)
    {
        if (clip == null)
            return;
        if (!source)
        {
            var go = new GameObject("SoundPlayer");
            Object.DontDestroyOnLoad(go);
            source = go.AddComponent<AudioSource>();
        }
        source.PlayOneShot(clip);
    }
}
