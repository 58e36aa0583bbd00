using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds and music by name (clips under Resources/Sounds), one AudioSource each, when the
/// player has sound or music switched on.
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
    private readonly Dictionary<string, AudioSource> sources = new Dictionary<string, AudioSource>();
    private readonly List<string> musics = new List<string>();

    protected SoundManager() { }

    private bool SoundOn
    {
        get { return GameDataManager.Instance.Player == null || GameDataManager.Instance.Player.SoundOn; }
    }

    private bool MusicOn
    {
        get { return GameDataManager.Instance.Player == null || GameDataManager.Instance.Player.MusicOn; }
    }

    /// <summary>
    /// Drops the sources of the previous scene; a scene's clips are loaded when first played.
    /// </summary>
    public void LoadSounds(string sceneName)
    {
        StopAllMusics();
        foreach (AudioSource source in sources.Values)
            Destroy(source);
        sources.Clear();
    }

    private AudioSource GetSource(string soundName)
    {
        AudioSource source;
        if (!sources.TryGetValue(soundName, out source))
        {
            source = gameObject.AddComponent<AudioSource>();
            source.clip = Resources.Load("Sounds/" + soundName, typeof(AudioClip)) as AudioClip;
            sources[soundName] = source;
        }
        return source;
    }

    public void PlaySound(string soundName, bool loop = false)
    {
        if (!SoundOn)
            return;
        AudioSource source = GetSource(soundName);
        source.loop = loop;
        source.Play();
    }

    public void StopSound(string soundName)
    {
        if (sources.ContainsKey(soundName))
            sources[soundName].Stop();
    }

    public void PlayMusic(string musicName, bool loop, float fadeTime = 0f)
    {
        if (!musics.Contains(musicName))
            musics.Add(musicName);
        if (!MusicOn)
            return;
        AudioSource source = GetSource(musicName);
        source.loop = loop;
        source.Play();
    }

    public void StopMusic(string musicName, float fadeTime = 0f)
    {
        musics.Remove(musicName);
        StopSound(musicName);
    }

    public void StopAllMusics()
    {
        foreach (string music in musics.ToArray())
            StopMusic(music);
    }
}
