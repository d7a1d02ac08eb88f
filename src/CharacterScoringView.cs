/*
 * Lets a player adjust backpack, token and supply-card scores for one character on the scoring
 * view. The counts are written straight into the shared character object and mirrored into labels.
 * ResetView must run first: it zeroes the scores, picks the human or zombie label group from
 * IsAlive, and renders the embedded CharacterView as selected. Each increase or decrease handler
 * then changes one score and calls RefreshLabels.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

//CharacterScoringView adapts behavior of CharacterView for only the scoring view
public class CharacterScoringView : MonoBehaviour {
    [SerializeField]
    private CharacterView characterView;
    [SerializeField]
    private UILabel backpackLabel;
    [SerializeField]
    private UILabel tokenLabel;
    [SerializeField]
    private UILabel supplyLabel;
    [SerializeField]
    private UILabel zombieTokenLabel;
    [SerializeField]
    private UILabel zombieSupplyLabel;
    [SerializeField]
    private GameObject humanGroup;
    [SerializeField]
    private GameObject zombieGroup;

    public ZombieSlamGame.Character character;

    /// <summary>
    /// Zeroes the scores on the character object itself, so any other holder of that same character
    /// sees the reset as well.
    /// </summary>
    public void ResetView() {
        character.scoreBackpacks = 0;
        character.scoreTokens = 0;
        character.scoreSupplyCards = 0;

        NGUITools.SetActive(humanGroup, character.IsAlive);
        NGUITools.SetActive(zombieGroup, !character.IsAlive);

        // The view is forced into the selected state next, so selectIsZombie alone decides the
        // variant, and a dead character is drawn with the zombie artwork.
        characterView.selectIsZombie = !character.IsAlive;
        characterView.SetState(true);
        characterView.Display(character);

        RefreshLabels();
    }

    private void RefreshLabels() {
        backpackLabel.text = character.scoreBackpacks.ToString();
        tokenLabel.text = character.scoreTokens.ToString();
        supplyLabel.text = character.scoreSupplyCards.ToString();
        // The zombie group has no backpack label; its two labels copy the human ones so both
        // groups stay in step whichever one is visible.
        zombieTokenLabel.text = tokenLabel.text;
        zombieSupplyLabel.text = supplyLabel.text;
    }

    public void IncreaseBackpack() {
        character.scoreBackpacks++;
        RefreshLabels();
    }

    public void DecreaseBackpack() {
        // Clamped at zero: from 0, Max(0, -1) gives 0, so repeated presses never make a score
        // negative.
        character.scoreBackpacks = Mathf.Max(0, character.scoreBackpacks - 1);
        RefreshLabels();
    }

    public void IncreaseTokens() {
        character.scoreTokens++;
        RefreshLabels();
    }

    public void DecreaseTokens() {
        character.scoreTokens = Mathf.Max(0, character.scoreTokens - 1);
        RefreshLabels();
    }

    public void IncreaseSupply() {
        character.scoreSupplyCards++;
        RefreshLabels();
    }

    public void DecreaseSupply() {
        character.scoreSupplyCards = Mathf.Max(0, character.scoreSupplyCards - 1);
        RefreshLabels();
    }
}
