/*
 * Builds one scoring page per character and steps through them before the winner screen. Pages are
 * made for the characters still alive, or for the dead ones if none are alive. Every Show destroys
 * and rebuilds the pages from a hidden template object. Moving past a page whose character has a
 * final score of zero asks for confirmation first. The forward button then moves to the next page,
 * and the hand button goes to the winner screen.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using static ZombieSlamGame;

public class ScoringScreen : SequenceScreen
{
	[LocalizationString]
	private const string Loc_Confirm_Message = "SCS_Confirm_Message";
	[LocalizationString]
	private const string Loc_Confirm_Yes = "SCS_Confirm_Yes";
	[LocalizationString]
	private const string Loc_Confirm_No = "SCS_Confirm_No";

	[SerializeField]
	private GameObject scoringPseudoPrefab;

	public override void Show()
	{
		base.Show();

		// This runs before aliveCharacters is read, so the lists used below reflect it.
		Game.TurnAliveCharactersIntoZombiesIfNotAlive();

		// The template is a scene object and is kept inactive so it never shows as a page itself.
		NGUITools.SetActive(scoringPseudoPrefab, false);

		sequenceItems.ForEach(x => NGUITools.Destroy(x));
		sequenceItems.Clear();

		if (Game.aliveCharacters.Count > 0)
		{
			foreach (Character c in Game.aliveCharacters)
			{
				CharacterScoringView cs;
				cs = NGUITools.AddChild(this.gameObject, scoringPseudoPrefab).GetComponent<CharacterScoringView>();
				cs.character = c;
				cs.ResetView();
				// Each page starts inactive, and the sequence decides which one is visible.
				NGUITools.SetActive(cs.gameObject, false);
				sequenceItems.Add(cs.gameObject);
			}
		}
		else
		{
			foreach (Character c in Game.deadCharacters)
			{
				CharacterScoringView cs;
				cs = NGUITools.AddChild(this.gameObject, scoringPseudoPrefab).GetComponent<CharacterScoringView>();
				cs.character = c;
				cs.ResetView();
				NGUITools.SetActive(cs.gameObject, false);
				sequenceItems.Add(cs.gameObject);
			}
		}

		// The pages are new, so the scoring starts again at the first one.
		mIndex = 0;
		RefreshDisplay();
	}

	public override void ForwardButtonPressed()
	{
		// A score of 0 is treated as a possibly forgotten entry, so it is confirmed before moving
		// on.
		if (sequenceItems[mIndex].GetComponent<CharacterScoringView>().character.FinalScore == 0)
		{
			View.confirmationOverlay.ShowConfirmation(Loc_Confirm_Message, Loc_Confirm_Yes, Loc_Confirm_No, ContinueAnyway); 
		}
		else
		{
			base.ForwardButtonPressed();
		}
	}

	/// <summary>
	/// Callback for the forward-button confirmation: Yes advances one page, and No does nothing
	/// further here.
	/// </summary>
	public void ContinueAnyway(bool result)
	{
		if (result)
		{
			base.ForwardButtonPressed();
		}
	}

	/// <summary>
	/// Callback for the hand-button confirmation: Yes opens the winner screen, and No does nothing
	/// further here.
	/// </summary>
	public void ContinueAnywayLast(bool result)
	{
		if (result)
		{
			View.ShowScreen(View.winnerScreen);
		}
	}

	public override void HandButtonPressed()
	{
		if (sequenceItems[mIndex].GetComponent<CharacterScoringView>().character.FinalScore == 0)
		{
			View.confirmationOverlay.ShowConfirmation(Loc_Confirm_Message, Loc_Confirm_Yes, Loc_Confirm_No, ContinueAnywayLast); 
		}
		else
		{
			View.ShowScreen(View.winnerScreen);
		}
	}

}
