/*
 * Steps through the zombie instructions, starting from the first page each time. Any way forward,
 * the skip button included, ends in the next round or the game's end. Going back from the first
 * page returns to the turned-zombie screen.
 */
using UnityEngine;
using static ZombieSlamGame;

public class ZombieInstructionScreen : SequenceScreen
{
	public override void Show()
	{
		// The index is reset before base.Show, so that call already displays the first page.
		mIndex = 0;
		base.Show();
	}

	public void SkipButtonPressed()
	{
		View.GoToNextRoundOrEndGame();
	}

	public override void HandButtonPressed()
	{
		View.GoToNextRoundOrEndGame();
	}

	public override void SequenceGoBack()
	{
		View.ShowScreen(View.turnedZombieScreen);
	}
}
