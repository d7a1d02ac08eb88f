/*
 * The title screen. It plays the logo tween once when the scene starts, keeps the main music
 * playing, and leads to the settings screen or the information overlay.
 */
using UnityEngine;
using static ZombieSlamGame;
using DarkTonic.MasterAudio;

public class TitleScreen : NormalScreen
{

	[SerializeField]
	private TweenScale logoTween;

	[SerializeField]
	private AudioClip mainMusic;

	public void StartButtonPressed()
	{
		View.shake.Once();
		View.ShowScreen(View.settingsScreen);
	}

	public void InformationButtonPressed()
	{
		View.ShowOverlay(View.informationScreen);
	}

	public void GalriNixLogoPressed()
	{
		Application.OpenURL("http://galrinix.example/");
	}

	private void Start()
	{
		logoTween.PlayForward();
	}

	public override void Show()
	{
		base.Show();
		// The music is only started when it is not already playing, so returning here doesn't
		// restart it.
		AudioUtil.PlayIfNotAlreadyPlaying(MasterAudio.OnlyPlaylistController, mainMusic);
	}
}
