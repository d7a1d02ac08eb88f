/*
 * Lets the player pick characters by tapping their views and keeps a count of how many are
 * selected. When the hand button is pressed with two or more chosen, it starts the game with that
 * set.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterSelectScreen : NormalScreen {
    public List<CharacterView>                          characters;

    private int                                         mSelected;

    public void Start() {
        foreach (CharacterView character in characters) {
            character.Display(Game.GetCharacter(character.characterType));
            character.SetState(false);
            // The click handler is bound by method name, so renaming SelectItemCallback silently
            // breaks selection; the tapped view itself is passed as the parameter.
            EventDelegate del = new EventDelegate(this, "SelectItemCallback");
            del.parameters[0].value = character;
            character.GetComponent<UIEventTrigger>().onClick.Add(del);
        }
    }

    /// <summary>
    /// Runs every frame, so the hand button tracks mSelected: enabled at 2 or more, disabled at 0
    /// or 1.
    /// </summary>
    private void Update() {
        //Toggle hand button on/off based on selected characters
        View.common.EnableHandButton(mSelected > 1);
    }

    public override void HandButtonPressed() {
        List<ZombieSlamGame.Character> characterList = new List<ZombieSlamGame.Character>();

        //parse selected enums into character objects
        foreach (CharacterView view in characters) {
            // Characters are added in the order of the characters list, not in the order they were
            // tapped.
            if (view.isSelected) {
                characterList.Add(Game.GetCharacter(view.characterType));
            }
        }

        //Start game, start location screen
        Game.StartGame(characterList);
        View.ShowScreen(View.locationIntroductionScreen);
    }

    public void SelectItemCallback(CharacterView cv) {
        cv.Selected(!cv.isSelected);
        // Recounted from scratch after each toggle rather than adjusted by one.
        mSelected = 0;
        foreach (CharacterView character in characters) {
            if (character.isSelected) {
                mSelected++;
            }
        }
    }

    public override void BackButtonPressed() {
        View.ShowScreen(View.settingsScreen);
    }
}
