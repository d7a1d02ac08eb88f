/*
 * Ends the game. It works out the winners, lists every game character's score in a grid, and sends
 * a game-end analytics event. A timed reveal then plays: the winners' portraits fade in as black
 * silhouettes and the victory sound plays. The screen shakes as the portraits turn to full colour
 * with the scores. The closing music starts two seconds later. The hand button moves on to the
 * credits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;
using static ZombieSlamGame;

public class WinnerScreen : NormalScreen
{

	[LocalizationString]
	private const string Loc_Winner_Singular = "WS_Winner_Singular";
	[LocalizationString]
	private const string Loc_Winner_Plural = "WS_Winner_Plural";

	[SerializeField]
	private GameObject scoreGroup;
	[SerializeField]
	private UIGrid scoreGrid;
	[SerializeField]
	private GameObject scorePrefab;

	[SerializeField]
	private Hoard characterHoard;

	[SerializeField]
	private UILabel winnersLabel;


	[SerializeField]
	private float fadeDurration;
	[SerializeField]
	private float revealDelay;
	[SerializeField]
	private float showDelay;

	[SerializeField]
	private AudioClip music;

	[SerializeField]
	[SoundGroup]
	private string VictorySfx;
	[SerializeField]
	[SoundGroup]
	private string zombieSfx;

	public override void Show()
	{
		base.Show();

		// This must run first, because the label, the analytics event and the reveal all read
		// winningCharacters.
		Game.CalculateWinners();

		winnersLabel.text = Localization.Get(Game.winningCharacters.Count == 1 ? Loc_Winner_Singular : Loc_Winner_Plural);

		NGUITools.DestroyChildren(scoreGrid.transform);

		foreach (Character c in Game.gameCharacters)
		{
			UILabel label;
			label = NGUITools.AddChild(scoreGrid.gameObject, scorePrefab).GetComponent<UILabel>();
			// The row reads name, final score, then the supply-card count in parentheses, e.g.
			// "Name 12 (3)". The count is wrapped in an NGUI colour tag that the closing [-] ends.
			label.text = Localization.Get(c.Loc_Name) + " " + c.FinalScore + " [85C8FFFF](" + c.scoreSupplyCards + ")[-]";
		}

		// As in the turned-zombie grid, four score rows fit in a 2x2 grid; other counts use rows of
		// three.
		scoreGrid.maxPerLine = Game.gameCharacters.Count == 4 ? 2 : 3;

		scoreGrid.repositionNow = true;

		UnityEngine.Analytics.Analytics.CustomEvent("gameEnd", new System.Collections.Generic.Dictionary<string, object>
		{
			{"numHumanPlayers", Game.aliveCharacters.Count},
			{"numZombiePlayers", Game.deadCharacters.Count},
			{"numWinners", Game.winningCharacters.Count},
			{"winningScore", Game.winningCharacters[0].FinalScore}
		});

		// Show returns at once, and the reveal runs over the following seconds.
		StartCoroutine(WinnerSequence());
	}

	private IEnumerator WinnerSequence()
	{
		// Hides the shared UI and scores so only the silhouettes show until the reveal.
		View.common.HideEverything();

		NGUITools.SetActive(scoreGroup, false);

		List<string> winnerNames = new List<string>();

		foreach (Character winningCharacter in Game.winningCharacters)
		{
			// A winner who is not alive gets "Z" appended to the sprite name.
			string postFix = winningCharacter.IsAlive ? string.Empty : "Z";
			winnerNames.Add(View.CharacterSpriteLookup(winningCharacter.characterType) + postFix);
		}

		MasterAudio.OnlyPlaylistController.StopPlaylist();
		NGUITools.SetActive(characterHoard.gameObject, true);
		characterHoard.DisplayAllCustom(winnerNames);
		// Both shading colours set to black turn the portraits into silhouettes until the reveal.
		characterHoard.UpdateShading(Color.black, Color.black);

		// Sets alpha to 0 at once, so the fade below always starts from fully transparent.
		TweenAlpha.Begin(characterHoard.gameObject, 0f, 0f, 0f);
		TweenAlpha.Begin(characterHoard.gameObject, fadeDurration, 1f, 0f);

		// Timeline example: with revealDelay 1 and showDelay 2, the sound plays at 1 s, the
		// portraits are revealed at 3 s, and music starts at 5 s.
		yield return new WaitForSeconds(revealDelay);

		MasterAudio.PlaySound(VictorySfx);

		yield return new WaitForSeconds(showDelay);

		View.shake.Begin(0.3f);
		characterHoard.UpdateShading(Color.white, Color.white);

		View.common.Display(this);
		NGUITools.SetActive(scoreGroup, true);

		yield return new WaitForSeconds(2f);

		AudioUtil.PlayIfNotAlreadyPlaying(MasterAudio.OnlyPlaylistController, music);
	}

	public override void HandButtonPressed()
	{
		View.ShowScreen(View.creditsScreen);
	}
}
