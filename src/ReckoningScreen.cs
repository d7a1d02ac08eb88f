/*
 * Steps the players through the end-of-round reckoning as a sequence of pages. When the reporter
 * is active it can end straight in the next round. Otherwise it moves on to the turned-zombie
 * screen. The pages it shows depend on difficulty. Easy mode adds a reminder and shortens the
 * sequence by one page. The fifth page is swapped between a Medium and a Hard variant. The
 * goLastOnce flag lets the turned-zombie screen reopen this sequence at its final step instead of
 * the first.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using static ZombieSlamGame;

public class ReckoningScreen : SequenceScreen
{

	[LocalizationString]
	private const string Loc_Step5_Medium = "RES_Step5_Medium";

	[LocalizationString]
	private const string Loc_Step5_Hard = "RES_Step5_Hard";

	[LocalizationString]
	private const string Loc_Easy_Mode_Reminder = "RES_Easy_Reminder";

	[SerializeField]
	private GameObject step5Medium;

	[SerializeField]
	private GameObject step5Hard;

	[SerializeField]
	private UILabel easyModeReminderLabel;

	[SerializeField]
	private AudioClip reckoningMusic;

	/// <summary>
	/// True the time we're pressing "restart" and need to reckon the first zombie that was selected a second time.
	/// </summary>
	[HideInInspector]
	public bool goLastOnce = false;

	public override void Show()
	{
		base.Show();
		// The music is only started when it is not already playing, so reopening the screen
		// doesn't restart the track.
		AudioUtil.PlayIfNotAlreadyPlaying(MasterAudio.OnlyPlaylistController, reckoningMusic);

		// Both fifth-step variants are hidden first, and the one that belongs in the sequence is
		// chosen below.
		NGUITools.SetActive(step5Hard, false);
		NGUITools.SetActive(step5Medium, false);

		string requestTitle = Request.GetRequestLocalization(Game.GetLocation(Game.CurrentRound.location).bonusItem);
		// The reminder text is filled in for every difficulty but made visible only in Easy.
		easyModeReminderLabel.text = string.Format(Localization.Get(Loc_Easy_Mode_Reminder), Localization.Get(requestTitle));
		NGUITools.SetActive(easyModeReminderLabel.cachedGameObject, Game.difficulty == Difficulty.Easy);

		sequenceLastOffset = Game.difficulty == Difficulty.Easy ? 1 : 0;
		sequenceHandOnLast = Game.IsReporterActive;
		if (goLastOnce)
		{
			goLastOnce = false;
			// The flag is cleared so the next ordinary Show starts at 0. For example, with 6 items
			// the screen opens at index 4 in Easy and at index 5 otherwise.
			mIndex = Game.difficulty == Difficulty.Easy ? sequenceItems.Count - 2 : sequenceItems.Count - 1;
		}
		else
		{
			mIndex = 0;
		}

		// Any difficulty other than Medium, Easy included, gets the Hard variant at index 4.
		sequenceItems[4] = Game.difficulty == Difficulty.Medium ? step5Medium : step5Hard;

		RefreshDisplay();
	}

	public void SkipButtonPressed()
	{
		// With the reporter active, the turned-zombie screen is skipped.
		if (Game.IsReporterActive)
		{
			View.GoToNextRoundOrEndGame();
		}
		else
		{
			View.ShowScreen(View.turnedZombieScreen);
		}
	}

	public override void HandButtonPressed()
	{
		View.GoToNextRoundOrEndGame();
	}

	public override void SequenceGoForward()
	{
		View.ShowScreen(View.turnedZombieScreen);
	}
}
