/*
 * Shows the ready prompt before each turn: the turn counter, an end-of-day goal in Easy mode, and
 * a way out of the round once round 3 is reached. Starting play hands control to the game screen's
 * turn sequence. Confirming the out-of-cards prompt jumps to the reckoning screen. Cancelling it
 * brings this overlay back.
 */
using UnityEngine;
using static ZombieSlamGame;
using DarkTonic.MasterAudio;

public class ReadyOverlay : OverlayScreen
{

	/// <summary>
	/// Round number from which the out-of-cards group is shown. For example, it is hidden in round
	/// 2 and shown in rounds 3 and later.
	/// </summary>
	private static int SHOW_REMINDER_AT = 3;

	[SerializeField]
	private UILabel turnLabel;

	[LocalizationString]
	private const string Loc_Out_of_cards_Message = "RO_Out_of_Cards_Message";

	[LocalizationString]
	private const string Loc_Out_of_cards_Confirm = "RO_Out_of_Cards_Confirm";

	[LocalizationString]
	private const string Loc_Out_of_cards_Cancel = "RO_Out_of_Cards_Cancel";

	[SerializeField]
	private UILabel easyModeLabel;

	[SerializeField]
	private GameObject runOutOfCardsGroup;


	[LocalizationString]
	private static string Loc_Turn = "RO_Turn";

	[LocalizationString]
	private static string Loc_End_of_Day = "RO_End_of_Day";

	public override void Show()
	{
		base.Show();

		// The localized format takes the current turn number as {0} and the total number of turns
		// as {1}.
		turnLabel.text = string.Format (Localization.Get (Loc_Turn), Game.CurrentTurnNum, Game.totalTurns);

		if (Game.difficulty == ZombieSlamGame.Difficulty.Easy)
		{
			// GetRequestLocalization returns a localization key for the current location's bonus
			// item, so the key is passed through Localization.Get before it fills the end-of-day
			// format.
			string requestTitle = Request.GetRequestLocalization(Game.GetLocation(Game.CurrentRound.location).bonusItem);
			easyModeLabel.text = string.Format(Localization.Get(Loc_End_of_Day), Localization.Get(requestTitle));
			NGUITools.SetActive(easyModeLabel.gameObject, true);
		}
		else
		{
			NGUITools.SetActive(easyModeLabel.gameObject, false);
		}

		// The comparison uses the round number, not the turn number, so the reminder stays up for
		// every turn of a round once it appears.
		NGUITools.SetActive(runOutOfCardsGroup, Game.CurrentRoundNum >= SHOW_REMINDER_AT);
	}

	public void StartRoundButtonPressed()
	{
		View.shake.Once();

		// The turn sequence starts before this overlay hides itself.
		View.gameScreen.BeginTurnSequence();

		Hide();
	}

	public void RunOutOfCardsPressed()
	{
		// The three keys are passed unlocalized, and the choice comes back through
		// OutOfCardsCallback.
		View.confirmationOverlay.ShowConfirmation(Loc_Out_of_cards_Message, Loc_Out_of_cards_Confirm, Loc_Out_of_cards_Cancel, OutOfCardsCallback);
	}

	public override void MenuButtonPressed()
	{
		// Records this overlay as the one the menu overlay returns to.
		View.menuOverlay.returnToOverlay = this;
	}

	private void OutOfCardsCallback(bool result)
	{
		if (result)
		{
			View.ShowScreen(View.reckoningScreen);
			// The analytics event carries the round in which the players gave up for lack of
			// cards.
			UnityEngine.Analytics.Analytics.CustomEvent("runOutOfCards", new System.Collections.Generic.Dictionary<string, object> {
				{"round", Game.CurrentRoundNum}
			});
		}
		else
		{
			// On cancel this overlay is shown again so the players can start the turn.
			View.ShowOverlay(this);
		}
	}

}
