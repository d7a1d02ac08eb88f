/*
 * Lets the players mark which living characters were turned into zombies this round. A clickable
 * view is built for each alive character, and clicking a view toggles both its selection and the
 * character's IsAlive flag. If nobody is marked, the hand button goes on to the next round. If at
 * least one is marked, the forward button leads to the zombie instructions instead. Going back
 * reopens the reckoning sequence at its final step.
 */
using System.Collections.Generic;
using UnityEngine;
using static ZombieSlamGame;

public class TurnedZombieScreen : NormalScreen
{

	[SerializeField]
	private UIGrid characterGrid;
	[SerializeField]
	private GameObject characterViewPrefab;

	[SerializeField]
	private List<CharacterView> css;

	public override void Show()
	{
		base.Show();

		// Views are rebuilt on every Show, so the grid and css always match the current
		// aliveCharacters.
		NGUITools.DestroyChildren(characterGrid.transform);
		css.Clear();

		foreach (Character c in Game.aliveCharacters)
		{
			CharacterView cs;
			UIEventTrigger trigger;

			cs = NGUITools.AddChild(characterGrid.gameObject, characterViewPrefab).GetComponent<CharacterView>();
			trigger = cs.GetComponent<UIEventTrigger>();
			cs.selectIsZombie = true;
			cs.Display(c);
			cs.SetState(!c.IsAlive);

			// The callback is bound by method name, so renaming SelectItemCallback breaks this
			// binding without a compile error. The first parameter is set to the view being
			// clicked.
			EventDelegate del = new EventDelegate(this, "SelectItemCallback");
			del.parameters[0].value = cs;
			trigger.onClick.Add(del);

			css.Add(cs);
		}
		// Four characters fit as a 2x2 grid; any other count uses rows of three.
		if (Game.aliveCharacters.Count == 4)
		{
			characterGrid.maxPerLine = 2;
		}
		else
		{
			characterGrid.maxPerLine = 3;
		}

		// Asks the grid to lay out its new children.
		characterGrid.repositionNow = true;

		RefreshHand();
	}

	/// <summary>
	/// Toggle a character in or out.
	/// </summary>
	public void SelectItemCallback(CharacterView cv)
	{
		cv.Selected(!cv.isSelected);
		// A selected view means that character has turned, so IsAlive is the inverse of the
		// selection.
		cv.theCharacter.IsAlive = !cv.isSelected;

		RefreshHand();
	}

	/// <summary>
	/// The hand button appears only while no listed character is marked not alive. One marked
	/// character is enough to switch to the forward button. View.common.Display then reads these
	/// flags.
	/// </summary>
	private void RefreshHand()
	{
		showHandButton = true;
		showForwardButton = false;
		foreach (CharacterView cs in css)
		{
			if (!cs.theCharacter.IsAlive)
			{
				showHandButton = false;
				showForwardButton = true;
				break;
			}
		}

		View.common.Display(this);
	}

	public override void HandButtonPressed()
	{
		View.GoToNextRoundOrEndGame();
	}

	public override void ForwardButtonPressed()
	{
		View.ShowScreen(View.zombieInstructionScreen);
	}

	public override void BackButtonPressed()
	{
		// The flag makes the reckoning screen open at its last step rather than the first.
		View.reckoningScreen.goLastOnce = true;
		View.ShowScreen(View.reckoningScreen);
	}
}
