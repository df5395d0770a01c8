using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the background music: one looping AudioSource per track, on child objects named
/// "track_bgm1" to "track_bgm3".
/// </summary>
public class SoundController : MonoBehaviour
{
    private readonly Dictionary<string, AudioSource> _tracks = new Dictionary<string, AudioSource>();

    void Awake()
    {
        foreach (var name in new[] { "bgm1", "bgm2", "bgm3" })
        {
            var track = new GameObject("track_" + name, typeof(AudioSource));
            track.transform.SetParent(transform);
            _tracks[name] = track.GetComponent<AudioSource>();
            _tracks[name].loop = true;
        }
    }

    void Start()
    {
        Refresh(true);
    }

    public void Stop()
    {
        foreach (var track in _tracks.Values)
        {
            track.Stop();
        }
    }

    /// <summary>
    /// Plays the selected track when isOn, sound is on and that track is switched on; every other
    /// track is stopped.
    /// </summary>
    public void Refresh(bool isOn)
    {
        var settings = GameHelper.gameData.Settings;
        foreach (var track in _tracks)
        {
            if (isOn && settings.Sound && track.Key == settings.SelectedBgm && settings.Bgm[track.Key])
            {
                if (!track.Value.isPlaying)
                {
                    track.Value.Play();
                }
            }
            else
            {
                track.Value.Stop();
            }
        }
    }

    /// <summary>
    /// Called after the track name was switched; the selected track decides what plays.
    /// </summary>
    public void Refresh(string name)
    {
        Refresh(true);
    }
}
