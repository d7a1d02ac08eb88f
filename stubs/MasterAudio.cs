// Stand-in for the MasterAudio sound library (namespace DarkTonic.MasterAudio): sounds played are
// recorded, bus and playlist volumes kept, and the playlist controller keeps the playing song.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SoundGroupAttribute : Attribute { }

    public class MasterAudio : MonoBehaviour
    {
        static readonly Dictionary<string, float> busVolumes = new Dictionary<string, float>();
        static float playlistMasterVolume = 1f;

        public static PlaylistController OnlyPlaylistController { get { return PlaylistController.instance; } }

        public static float PlaylistMasterVolume
        {
            get { return playlistMasterVolume; }
            set { playlistMasterVolume = value; EngineLoop.Record("playlist volume: " + value); }
        }

        public static float GetBusVolume(string busName) { return busVolumes.TryGetValue(busName, out var v) ? v : 1f; }

        public static void SetBusVolumeByName(string busName, float newVolume)
        {
            busVolumes[busName] = newVolume;
            EngineLoop.Record("bus " + busName + ": " + newVolume);
        }

        public static void PlaySound(string sType, float volumePercentage = 1f, float delaySoundTime = 0f)
        {
            EngineLoop.Record("sound: " + sType + (delaySoundTime > 0 ? " after " + delaySoundTime + "s" : ""));
        }

        public static void StopAllOfSound(string sType) { EngineLoop.Record("sound stopped: " + sType); }

        public static void StopAllPlaylists() { OnlyPlaylistController.StopPlaylist(); }

        internal static void Reset()
        {
            busVolumes.Clear();
            playlistMasterVolume = 1f;
            PlaylistController.instance = null;
        }
    }

    /// <summary>Plays the scene's playlist, songs named as their clips.</summary>
    public class PlaylistController : MonoBehaviour
    {
        internal static PlaylistController instance;
        public List<string> songs = new List<string>();
        public string currentSong;

        void Awake() { instance = this; }

        public bool IsSongPlaying(string songName) { return currentSong == songName; }

        public void TriggerPlaylistClip(string clipName)
        {
            if (!songs.Contains(clipName))
            {
                Debug.LogError("no song " + clipName + " in the playlist");
                return;
            }
            currentSong = clipName;
            EngineLoop.Record("music: " + clipName);
        }

        public void PlayNextSong()
        {
            currentSong = songs[(songs.IndexOf(currentSong) + 1) % songs.Count];
            EngineLoop.Record("music: " + currentSong);
        }

        public void StopPlaylist()
        {
            currentSong = null;
            EngineLoop.Record("music stopped");
        }
    }
}
