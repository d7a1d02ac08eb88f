/*
 * Holds the Unity references to every screen, overlay and helper the game shows, and chooses which
 * screen follows a finished round. A debug path builds a short game with preset characters, and
 * Start also initializes the menu's audio levels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ZombieSlamGameView : GameView
{
	[Header("Normal Screens")]
	public TitleScreen titleScreen;
	public SettingsScreen settingsScreen;
	public CharacterSelectScreen characterSelectScreen;
	public LocationIntroductionScreen locationIntroductionScreen;
	public GameScreen gameScreen;
	public ReckoningScreen reckoningScreen;
	public TurnedZombieScreen turnedZombieScreen;
	public ZombieInstructionScreen zombieInstructionScreen;
	public ScoringScreen scoringScreen;
	public WinnerScreen winnerScreen;
	public CreditsScreen creditsScreen;
    [Header("Overlays")]
    public InformationScreen informationScreen;
	public MenuOverlay menuOverlay;
	public ConfirmationOverlay confirmationOverlay;
	public ReadyOverlay readyOverlay;
    public RequestedOverlay requestedOverlay;
    public VoiceTester voiceTester;

	[Header("Connections")]
	public CommonOverlay common;
	public ZombieSlamGame Game;
	[SerializeField]
	private UILabel versionInfoLabel;
	public Shake shake;

	[Header("Params")]
	[SerializeField]
	private int debugNumCharacters;
	public bool debugShowNarrativeTester;

    /// <summary>
    /// Sprite names are the enum member names, so each sprite must be named exactly like its
    /// CharacterType value.
    /// </summary>
    public string CharacterSpriteLookup(ZombieSlamGame.Character.CharacterType type)
    {
        return type.ToString();
    }
    
    static Action<ZombieSlamGame.Character> db;

	protected override void PreDebug()
	{
		// Takes the first debugNumCharacters entries of allCharacters, so that count must not
		// exceed the list.
		var chars = new List<ZombieSlamGame.Character>();
		for (var i = 0; i < debugNumCharacters; i++)
			chars.Add(Game.allCharacters[i]);

		Game.totalRounds = 1;
		Game.difficulty = ZombieSlamGame.Difficulty.Medium;
		Game.requestConfig = ZombieSlamGame.RequestConfig.Regular;
		Game.StartGame(chars);

		debugShowNarrativeTester = true;

		// Runs after StartGame; all but the first two alive characters are made not alive and
		// converted, so at least two are needed.
		Game.aliveCharacters.ForEach(x => x.IsAlive = false);
		Game.aliveCharacters[0].IsAlive = true;
		Game.aliveCharacters[1].IsAlive = true;
		Game.TurnAliveCharactersIntoZombiesIfNotAlive();
		Game.NextRound();
	}

	protected override void Start()
    {
        base.Start();

        menuOverlay.InitAudioLevels();
    }
    
    public void GoToNextRoundOrEndGame()
    {
        // On the final round, conversion runs before counting so only survivors remain: one goes
        // to the winner screen, zero or several to scoring. Round 2 of 3 introduces the next
        // location.
        if (Game.CurrentRoundNum == Game.totalRounds)
        {
            Game.TurnAliveCharactersIntoZombiesIfNotAlive();
            if (Game.aliveCharacters.Count == 1)
            {
                ShowScreen(winnerScreen);
            }
            else
            {
                ShowScreen(scoringScreen);

            }
        }
        else
        {
            ShowScreen(locationIntroductionScreen);
        }
    }
}
