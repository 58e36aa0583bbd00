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
    /// <summary>Music fading in or out: its change of volume a second (real time); at volume 0 it stops.</summary>
    private readonly Dictionary<AudioSource, float> fades = new Dictionary<AudioSource, float>();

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
        fades.Clear();
    }

    private void Update()
    {
        foreach (AudioSource source in new List<AudioSource>(fades.Keys))
        {
            source.volume = Mathf.Clamp01(source.volume + fades[source] * RealTime.deltaTime);
            if (source.volume > 0f && source.volume < 1f)
                continue;
            if (source.volume <= 0f)
                source.Stop();
            fades.Remove(source);
        }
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
        {
            fades.Remove(sources[soundName]);
            sources[soundName].Stop();
        }
    }

    /// <summary>Starts the music, rising from silence to full volume over fadeTime seconds.</summary>
    public void PlayMusic(string musicName, bool loop, float fadeTime = 0f)
    {
        if (!musics.Contains(musicName))
            musics.Add(musicName);
        if (!MusicOn)
            return;
        AudioSource source = GetSource(musicName);
        source.loop = loop;
        source.volume = fadeTime > 0f ? 0f : 1f;
        source.Play();
        if (fadeTime > 0f)
            fades[source] = 1f / fadeTime;
        else
            fades.Remove(source);
    }

    /// <summary>Stops the music, falling from full volume to silence over fadeTime seconds.</summary>
    public void StopMusic(string musicName, float fadeTime = 0f)
    {
        musics.Remove(musicName);
        if (fadeTime > 0f && sources.ContainsKey(musicName))
            fades[sources[musicName]] = -1f / fadeTime;
        else
            StopSound(musicName);
    }

    public void StopAllMusics()
    {
        foreach (string music in musics.ToArray())
            StopMusic(music);
    }
}
