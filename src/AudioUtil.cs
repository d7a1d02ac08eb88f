/*
 * Extension helpers for Unity audio: a mixer transition to a single snapshot at full weight, and a
 * MasterAudio playlist call that triggers a clip only when a song of that name isn't already
 * playing.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using UnityEngine.Audio;

public static class AudioUtil
{
    public static void TransitionTo(this AudioMixer mixer, AudioMixerSnapshot snapshot, float time)
    {
        float[] weights = { 1 };
        AudioMixerSnapshot[] snapshots = { snapshot };
        mixer.TransitionToSnapshots(snapshots, weights, time);

    }

    public static void PlayIfNotAlreadyPlaying(this PlaylistController playlist, AudioClip clip)
    {
        if (!playlist.IsSongPlaying(clip.name))
        {
            playlist.TriggerPlaylistClip(clip.name);
        }
    }
}
