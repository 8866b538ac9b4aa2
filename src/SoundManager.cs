using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Plays clips on numbered channels (WolfSound's 0 background music, 1 effects), each at its own
/// volume (0..100, as GameOption keeps it). A looping clip replaces the channel's loop; another
/// clip takes a source of the channel that has finished, or a new one.
/// </summary>
public class SoundManager : MonoBehaviour
{
    private Dictionary<int, int> volumes = new Dictionary<int, int>();
    private Dictionary<int, List<AudioSource>> sources = new Dictionary<int, List<AudioSource>>();

    private List<AudioSource> GetSources(int channel)
    {
        List<AudioSource> list;
        if (!sources.TryGetValue(channel, out list))
        {
            list = new List<AudioSource>();
            sources.Add(channel, list);
        }
        return list;
    }

    private float GetVolume(int channel)
    {
        int volume;
        return volumes.TryGetValue(channel, out volume) ? volume / 100f : 1f;
    }

    public void SetVolume(int channel, int volume)
    {
        volumes[channel] = volume;
        foreach (AudioSource source in GetSources(channel))
        {
            source.volume = GetVolume(channel);
        }
    }

    public AudioSource Play(int channel, AudioClip clip, bool loop)
    {
        List<AudioSource> list = GetSources(channel);
        AudioSource source = list.Find(s => loop ? s.loop : !s.loop && !s.isPlaying);
        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
            list.Add(source);
        }
        source.clip = clip;
        source.loop = loop;
        source.volume = GetVolume(channel);
        source.Play();
        return source;
    }

    /// <summary>
    /// Stops the channel's sources playing the clip loaded from that path.
    /// </summary>
    public void Stop(int channel, string path)
    {
        string name = Path.GetFileName(path);
        foreach (AudioSource source in GetSources(channel))
        {
            if (source.clip != null && source.clip.name == name)
            {
                source.Stop();
            }
        }
    }
}
