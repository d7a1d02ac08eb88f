/*
 * Keeps the player's volume and visual-request settings in PlayerPrefs and applies them to
 * MasterAudio buses, the playlist volume and a narration AudioSource. InitAudioLevels loads and
 * applies the saved values once. Each arrow button then steps a level by one, and the matching Set
 * method clamps it to 0–10, saves it and updates its label. The quit button opens a confirmation
 * that, when accepted, ends play and returns to the title screen.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class MenuOverlay : OverlayScreen
{
    [LocalizationString]
    private const string Loc_Quit_Game_Message = "MO_Quit_Game_Message";
    [LocalizationString]
    private const string Loc_Confirm = "MO_Quit_Game_Confirm";
    [LocalizationString]
    private const string Loc_Cancel = "MO_Quit_Game_Cancel";

    /// <summary>
    /// Save_Sfx and Save_Narration double as the MasterAudio bus names passed to
    /// SetBusVolumeByName.
    /// </summary>
    private const string Save_Sfx = "Sfx";
    private const string Save_Music = "Music";
    private const string Save_Narration = "SfxNarration";
    private const string Save_Visual_Toggle = "VisualRequests";

    [SerializeField]
    GameObject quitButton;
    [SerializeField]
    private UILabel soundLevel;
    [SerializeField]
    private UILabel soundNarrationLevel;
    [SerializeField]
    private UILabel musicLevel;
    [SerializeField]
    private UIToggle visualToggle;
    [SerializeField]
    private AudioSource narrationSource;

    private int narration;
    private int sound;
    private int music;
    private bool init;
    /// <summary>
    /// Levels run from 0 to MAX and map to volume as level / MAX, so 7 gives 0.7.
    /// </summary>
    private int MAX = 10;

    public void InitAudioLevels()
    {
        // Initialize runs on every call, but the init flag makes the saved values load only once;
        // they default to full level with visual requests on.
        Initialize();
        if (init)
            return;
        init = true;
        sound = PlayerPrefs.GetInt(Save_Sfx, MAX);
        narration = PlayerPrefs.GetInt(Save_Narration, MAX);
        music = PlayerPrefs.GetInt(Save_Music, MAX);
        visualToggle.value = PlayerPrefs.GetInt(Save_Visual_Toggle, 1) == 1;
        SetSound();
        SetMusic();
        SetNarration();
        Game.allowVisualRequests = visualToggle.value;
    }

    public override void Show()
    {
        base.Show();
        // Quit is offered only while a game is in progress.
        NGUITools.SetActive(quitButton, View.Game.isPlaying);
    }

    void SetSound()
    {
        sound = Mathf.Clamp(sound, 0, MAX);
        PlayerPrefs.SetInt(Save_Sfx, sound);
        PlayerPrefs.Save();
        MasterAudio.SetBusVolumeByName(Save_Sfx, (float)sound / MAX);
        soundLevel.text = sound.ToString();
    }

    void SetNarration()
    {
        narration = Mathf.Clamp(narration, 0, MAX);
        PlayerPrefs.SetInt(Save_Narration, narration);
        PlayerPrefs.Save();
        float volume = (float)narration / MAX;
        MasterAudio.SetBusVolumeByName(Save_Narration, volume);
        soundNarrationLevel.text = narration.ToString();
        // The narration AudioSource's volume is set directly as well as the bus volume.
        narrationSource.volume = volume;
    }

    void SetMusic()
    {
        music = Mathf.Clamp(music, 0, MAX);
        PlayerPrefs.SetInt(Save_Music, music);
        PlayerPrefs.Save();
        musicLevel.text = music.ToString();
        MasterAudio.PlaylistMasterVolume = (float)music / MAX;
    }
    public void QuitButtonPressed()
    {
        // Cancel returns to this menu, which keeps its own return target.
        View.confirmationOverlay.returnToOverlay = this;
        View.confirmationOverlay.skipReturnToOverlayOnConfirm = true;
        View.confirmationOverlay.ShowConfirmation(Loc_Quit_Game_Message,
            Loc_Confirm, Loc_Cancel, QuitGameCallback);
    }

    private void QuitGameCallback(bool quit)
    {
        if (quit)
        {
            Game.isPlaying = false;
            MasterAudio.OnlyPlaylistController.PlayNextSong();
            // Clearing returnToOverlay drops this menu's return target before the title screen is
            // shown.
            returnToOverlay = null;
            View.ShowScreen(View.titleScreen);
            // Analytics records the current round number and the current screen's name key.
            Analytics.CustomEvent("quitGame", new Dictionary<string, object>
            {            { "currentRound", Game.CurrentRoundNum },
                { "context", View.CurrentScreen().Loc_Screen_Name }        });
        }
    }
    public void ShowMenuButtonPressed()
    {
        View.ShowOverlay(this);
    }
    public void SoundLeftPressed()
    {
        // Steps out of range are clamped in SetSound; for example, 0 minus 1 stays at 0, and the
        // same holds for the other levels.
        sound--;
        SetSound();
    }
    public void SoundRightPressed()
    {
        sound++;
        SetSound();
    }
    public void SoundNarrationLeft()
    {
        narration--;
        SetNarration();
    }
    public void SoundNarrationRight()
    {
        narration++;
        SetNarration();
    }
    public void MusicLeftPressed()
    {
        music--;
        SetMusic();
    }
    public void MusicRightPressed()
    {
        music++;
        SetMusic();
    }
    public void VisualTogggle()
    {
        Game.allowVisualRequests = visualToggle.value;
        // Stored as 1 or 0; InitAudioLevels reads it back with 1 as the default.
        PlayerPrefs.SetInt(Save_Visual_Toggle, visualToggle.value ? 1 : 0);
    }
}
