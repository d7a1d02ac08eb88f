using System.IO;
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

public class StartTests
{
    static int Count(string text, string part) { return text.Split('\n').Count(l => l.Contains(part)); }

    /// <summary>A line no component takes: only lets frames run.</summary>
    const string Wait = "";

    static string Quit { get { return Localization.Get("MO_Quit"); } }

    /// <summary>A game of Ally and Barbara, on the location introduction.</summary>
    static Played Started()
    {
        var p = new Played();
        p.Tap("TitleScreen StartButtonPressed", "CommonOverlay ForwardButtonPressed", "Ally", "Barbara", "CommonOverlay HandButtonPressed");
        return p;
    }

    [Fact]
    public void StartShowsTitleWithMusicAndAppliesSavedLevels()
    {
        var first = new Played();
        Assert.Equal("TitleScreen", first.Screen);
        Assert.Contains("music: Title music", first.Startup);
        Assert.Contains("TitleScreen label \"" + Localization.Get("TS_Start") + "\"", first.Startup);
        first.Tap("CommonOverlay MenuButtonPressed", "MenuOverlay SoundLeftPressed", "MenuOverlay SoundNarrationLeft",
            "MenuOverlay SoundNarrationLeft", "MenuOverlay MusicLeftPressed", "MenuOverlay MusicLeftPressed", "MenuOverlay MusicLeftPressed", "visualToggle");
        first.Session.Quit();

        var p = new Played(prefsFile: first.PrefsFile);
        Assert.Equal(0.9f, MasterAudio.GetBusVolume("Sfx"), 3);
        Assert.Equal(0.8f, MasterAudio.GetBusVolume("SfxNarration"), 3);
        Assert.Equal(0.8f, Played.Field<AudioSource>(p.View.menuOverlay, "narrationSource").volume, 3);
        Assert.Equal(0.7f, MasterAudio.PlaylistMasterVolume, 3);
        Assert.False(p.Game.allowVisualRequests);
    }

    [Fact]
    public void TitleButtonsLeadToSettingsInformationAndWebsite()
    {
        var p = new Played();
        Assert.Contains("url: http://galrinix.example/", p.Tap("TitleScreen GalriNixLogoPressed"));
        p.Tap("TitleScreen InformationButtonPressed");
        Assert.Equal("InformationScreen", p.Overlay);
        p.Tap("InformationScreen Hide");
        Assert.Equal(Vector3.zero, p.View.shake.transform.localPosition);
        Assert.Contains("sound: Rumble", p.Tap("TitleScreen StartButtonPressed"));
        Assert.NotEqual(Vector3.zero, p.View.shake.transform.localPosition);
        Assert.Equal("SettingsScreen", p.Screen);
    }

    [Fact]
    public void SettingsHighlightOneChoiceEachAndComeBackAtNextStart()
    {
        var first = new Played();
        first.Tap("TitleScreen StartButtonPressed");
        foreach (var (button, key) in new[] { ("Easy", "SS_Easy"), ("Medium", "SS_Medium"), ("Hard", "SS_Hard"),
            ("Regular", "SS_Regular"), ("Speed", "SS_Speed"), ("VisualOnly", "SS_Visual_Only") })
        {
            string shown = first.Tap("SettingsScreen " + button + "ButtonPressed");
            Assert.Contains("label \"" + Localization.Get(key) + "\" #FFCC00", shown);
            Assert.Equal(2, Count(shown, "#FFCC00"));
            Assert.Contains("label \"" + Localization.Get(key + "_Description") + "\"", shown);
        }

        var p = new Played(prefsFile: first.PrefsFile);
        Assert.Equal(ZombieSlamGame.Difficulty.Hard, p.Game.difficulty);
        Assert.Equal(ZombieSlamGame.RequestConfig.Visual, p.Game.requestConfig);
        string settings = p.Tap("TitleScreen StartButtonPressed");
        Assert.Contains("label \"" + Localization.Get("SS_Hard") + "\" #FFCC00", settings);
        Assert.Contains("label \"" + Localization.Get("SS_Visual_Only") + "\" #FFCC00", settings);
        p.Tap("CommonOverlay BackButtonPressed");
        Assert.Equal("TitleScreen", p.Screen);
        p.Tap("TitleScreen StartButtonPressed", "CommonOverlay ForwardButtonPressed");
        Assert.Equal("CharacterSelectScreen", p.Screen);
    }

    [Fact]
    public void CharacterSelectNeedsTwoAndStartsWithExactlyThose()
    {
        var p = new Played();
        p.Tap("TitleScreen StartButtonPressed", "CommonOverlay ForwardButtonPressed", "CommonOverlay BackButtonPressed");
        Assert.Equal("SettingsScreen", p.Screen);
        p.Tap("CommonOverlay ForwardButtonPressed");
        string shown = p.Tap("Ally");
        Assert.Contains("sound: Select", shown);
        Assert.Contains("CharacterSelectScreen sprite Ally\n", shown.Replace("\r", ""));
        Assert.Contains("disabled: hand", shown);
        p.Tap("CommonOverlay HandButtonPressed");
        Assert.Equal("CharacterSelectScreen", p.Screen);
        Assert.False(p.Game.isPlaying);
        shown = p.Tap("Ally");
        Assert.Contains("sound: Deselect", shown);
        Assert.Contains("CharacterSelectScreen sprite Ally #4C4C4C", shown);
        Assert.Contains("disabled: hand", p.Tap("Cole"));
        Assert.Contains("disabled: none", p.Tap("Sean"));
        p.Tap("CommonOverlay HandButtonPressed");
        Assert.True(p.Game.isPlaying);
        Assert.Equal(new[] { "Cole", "Sean" }, p.Game.gameCharacters.Select(c => c.characterType.ToString()));
        Assert.Equal("LocationIntroductionScreen", p.Screen);
    }

    [Fact]
    public void LocationIntroductionShowsTheDrawnLocationThenTheGame()
    {
        var p = new Played();
        p.Tap("TitleScreen StartButtonPressed", "CommonOverlay ForwardButtonPressed", "Ally", "Barbara");
        string shown = p.Tap("CommonOverlay HandButtonPressed");
        var location = p.Game.CurrentLocation;
        Assert.Equal(1, p.Game.CurrentRoundNum);
        Assert.Contains("saw LocationIntroductionScreen sprite Ally", shown);
        Assert.Contains("saw LocationIntroductionScreen sprite Barbara", shown);
        Assert.Equal(2, Count(shown, "LocationIntroductionScreen picture"));
        Assert.Contains("LocationIntroductionScreen picture " + location.insideBackgroundTexture.name, shown);
        Assert.Contains("LocationIntroductionScreen picture " + location.outsideBackgroundTexture.name, shown);
        Assert.Contains("LocationIntroductionScreen label \"" + Localization.Get(location.Loc_Name) + "\"", shown);
        Assert.Contains("LocationIntroductionScreen label \"Day 1 of 3\"", shown);
        Assert.Contains("title: \"Day 1 of 3\"", shown);
        Assert.Contains("music: " + location.musicClip.name, shown);
        Assert.Contains("mixer Mixer: " + location.narrationAudioSnapshot.name, shown);
        p.Tap("CommonOverlay HandButtonPressed");
        Assert.Equal("GameScreen", p.Screen);
        Assert.Equal("ReadyOverlay", p.Overlay);
    }

    [Fact]
    public void MenuLevelsStopAtBothEndsAndAreAppliedAndSaved()
    {
        var p = new Played();
        Assert.DoesNotContain(Quit, p.Tap("CommonOverlay MenuButtonPressed"));
        foreach (var (down, up, applied, key) in new[] { ("SoundLeftPressed", "SoundRightPressed", "bus Sfx: ", "Sfx"),
            ("SoundNarrationLeft", "SoundNarrationRight", "volume narrationSource: ", "SfxNarration"),
            ("MusicLeftPressed", "MusicRightPressed", "playlist volume: ", "Music") })
        {
            Assert.Contains(applied + "1", p.Tap("MenuOverlay " + up));
            Assert.Contains(applied + "0.9", p.Tap("MenuOverlay " + down));
            string last = p.Tap(Enumerable.Repeat("MenuOverlay " + down, 10).ToArray());
            Assert.Contains(applied + "0" + System.Environment.NewLine, last.Substring(last.LastIndexOf("> ")));
            Assert.Contains(applied + "0.1", p.Tap("MenuOverlay " + up));
            Assert.Contains(key + "=1", File.ReadAllLines(p.PrefsFile));
        }
        Assert.Equal(0.1f, MasterAudio.GetBusVolume("SfxNarration"), 3);
        p.Tap("visualToggle");
        Assert.False(p.Game.allowVisualRequests);
        p.Tap("visualToggle");
        Assert.True(p.Game.allowVisualRequests);
    }

    [Fact]
    public void MenuQuitAsksThenCancelReturnsToMenuAndConfirmEndsTheGame()
    {
        var p = Started();
        Assert.Contains(Quit, p.Tap("CommonOverlay MenuButtonPressed"));
        Assert.Contains(Localization.Get("MO_Quit_Game_Message"), p.Tap("MenuOverlay QuitButtonPressed"));
        Assert.Equal("ConfirmationOverlay", p.Overlay);
        p.Tap("ConfirmationOverlay CancelButtonPressed");
        Assert.Equal("MenuOverlay", p.Overlay);
        Assert.True(p.Game.isPlaying);
        p.Tap("MenuOverlay QuitButtonPressed", "ConfirmationOverlay ConfirmButtonPressed");
        Assert.False(p.Game.isPlaying);
        Assert.Equal("TitleScreen", p.Screen);
        Assert.Null(p.Overlay);
    }

    [Fact]
    public void InformationShowsVersionWebsiteCreditsAndTesterOnTenthTap()
    {
        var p = new Played();
        Assert.Contains("InformationScreen label \"1.0.0\"", p.Tap("TitleScreen InformationButtonPressed"));
        Assert.Contains("url: " + Localization.Get("IO_Website"), p.Tap("InformationScreen OpenURL"));
        p.Tap(Enumerable.Repeat("InformationScreen ShowTester", 9).ToArray());
        Assert.Equal("InformationScreen", p.Overlay);
        p.Tap("InformationScreen ShowTester");
        Assert.Equal("VoiceTester", p.Overlay);
        p.Tap("VoiceTester Hide", "TitleScreen InformationButtonPressed", "InformationScreen CreditsButtonPressed");
        Assert.Equal("CreditsScreen", p.Screen);
        Assert.Null(p.Overlay);
    }

    [Fact]
    public void CreditsScrollByThemselvesAndHandGoesToTitle()
    {
        var p = new Played();
        p.Tap("TitleScreen InformationButtonPressed", "InformationScreen CreditsButtonPressed");
        var scroll = Played.Field<UIScrollView>(p.View.creditsScreen, "scrollView").transform;
        float first = scroll.localPosition.y;
        Assert.True(first > 0);
        p.Tap(Wait);
        Assert.True(scroll.localPosition.y > first);
        p.Tap("CommonOverlay HandButtonPressed");
        Assert.Equal("TitleScreen", p.Screen);
    }

    [Fact]
    public void ConfirmationReturnsOnCancelSkipsOnConfirmWhenAskedAndMessageHidesCancel()
    {
        var p = new Played();
        var dialog = p.View.confirmationOverlay;
        var cancel = Played.Field<ButtonConfig>(dialog, "cancelButton").gameObject;
        bool? result = null;
        p.Tap("TitleScreen InformationButtonPressed");
        dialog.returnToOverlay = p.View.informationScreen;
        dialog.skipReturnToOverlayOnConfirm = true;
        dialog.ShowConfirmation("MO_Quit_Game_Message", "MO_Quit_Game_Confirm", "MO_Quit_Game_Cancel", r => result = r);
        Assert.True(cancel.activeSelf);
        p.Tap(Wait, "ConfirmationOverlay CancelButtonPressed");
        Assert.False(result);
        Assert.Equal("InformationScreen", p.Overlay);

        dialog.returnToOverlay = p.View.informationScreen;
        dialog.ShowConfirmation("MO_Quit_Game_Message", "MO_Quit_Game_Confirm", "MO_Quit_Game_Cancel", r => result = r);
        p.Tap(Wait, "ConfirmationOverlay ConfirmButtonPressed");
        Assert.True(result);
        Assert.Equal("InformationScreen", p.Overlay);

        dialog.returnToOverlay = p.View.informationScreen;
        dialog.skipReturnToOverlayOnConfirm = true;
        dialog.ShowMessage("MO_Quit_Game_Message", "MO_Quit_Game_Confirm");
        Assert.False(cancel.activeSelf);
        p.Tap(Wait, "ConfirmationOverlay ConfirmButtonPressed");
        Assert.Null(p.Overlay);
    }

    [Fact]
    public void OverlayReturnsToAnEarlierOverlayOnlyOnce()
    {
        var p = new Played();
        var menu = p.View.menuOverlay;
        p.Tap("TitleScreen InformationButtonPressed", "CommonOverlay MenuButtonPressed");
        menu.returnToOverlay = p.View.informationScreen;
        p.Tap("MenuOverlay Hide");
        Assert.Equal("InformationScreen", p.Overlay);
        Assert.Null(menu.returnToOverlay);
        p.Tap("CommonOverlay MenuButtonPressed", "MenuOverlay Hide");
        Assert.Null(p.Overlay);
    }

    [Fact]
    public void CommonButtonsGoToAnOverridingOverlayElseToTheScreen()
    {
        var p = Started();
        p.Tap("CommonOverlay MenuButtonPressed", "CommonOverlay HandButtonPressed");
        Assert.Equal("GameScreen", p.Screen);
        Assert.Equal("ReadyOverlay", p.Overlay);
        p.Tap("CommonOverlay MenuButtonPressed");
        Assert.Same(p.View.readyOverlay, p.View.menuOverlay.returnToOverlay);
        p.Tap("MenuOverlay Hide");
        Assert.Equal("ReadyOverlay", p.Overlay);
        p.Tap("ReadyOverlay StartRoundButtonPressed");
        Assert.Equal("RequestedOverlay", p.Overlay);
        p.Tap("CommonOverlay HandButtonPressed");
        Assert.Equal("ReadyOverlay", p.Overlay);
        Assert.Equal(2, p.Game.CurrentTurnNum);
    }

    [Fact]
    public void HideOverlayIgnoresAnOverlayNoLongerActive()
    {
        var p = new Played();
        p.Tap("TitleScreen InformationButtonPressed", "CommonOverlay MenuButtonPressed");
        p.View.HideOverlay(p.View.informationScreen);
        Assert.Equal("MenuOverlay", p.Overlay);
        p.View.HideOverlay(p.View.menuOverlay);
        Assert.Null(p.Overlay);
    }

    [Fact]
    public void SavedLevelsOutOfRangeAreClampedAtStart()
    {
        var file = Path.Combine(Path.GetTempPath(), "zombieslam-test-clamp-" + System.Guid.NewGuid() + ".prefs");
        File.WriteAllLines(file, new[] { "Sfx=15", "SfxNarration=-4", "Music=11" });
        var p = new Played(prefsFile: file);
        Assert.Equal(1f, MasterAudio.GetBusVolume("Sfx"));
        Assert.Equal(0f, MasterAudio.GetBusVolume("SfxNarration"));
        Assert.Equal(1f, MasterAudio.PlaylistMasterVolume);
        Assert.Contains("Sfx=10", File.ReadAllLines(file));
        Assert.Contains("SfxNarration=0", File.ReadAllLines(file));
    }
}
