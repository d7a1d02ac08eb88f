/*
 * Renders one character card (background, swish, avatar and localized name) in a normal or zombie
 * variant and in a selected or dimmed look, and plays a sound when selection changes. Display
 * stores the character, so SetState and Selected can later re-render without being given it again.
 * Display must therefore run before either of them.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class CharacterView : MonoBehaviour {
    public ZombieSlamGame.Character.CharacterType           characterType;
    public bool                                             isSelected;
    public bool                                             selectIsZombie;
    public bool                                             deselectIsZombie;

    [SerializeField]
    private UILabel                                         characterNameLabel;
    [SerializeField]
    private UISprite                                        avatarSprite;
    [SerializeField]
    private UISprite                                        swishSprite;
    [SerializeField]
    private UISprite                                        backgroundSprite;

    [SerializeField, SoundGroup]
    private string                                          selectSfx;
    [SerializeField, SoundGroup]
    private string                                          deselectSfx;
    [SerializeField, SoundGroup]
    private string                                          zombieSfx;

    public ZombieSlamGame.Character                         theCharacter;

    public void Display(ZombieSlamGame.Character character) {
        theCharacter = character;
        characterType = character.characterType;
        // Selected cards follow selectIsZombie and deselected ones follow deselectIsZombie. For
        // example, isSelected false with deselectIsZombie true gives the Z suffix, so the
        // background becomes Character-BGZ and Z is appended to the avatar name.
        bool displayAsZombie = isSelected && selectIsZombie || !isSelected && deselectIsZombie;
        string zombie = displayAsZombie ? "Z" : string.Empty;

        backgroundSprite.spriteName = "Character-BG" + zombie;
        backgroundSprite.color = character.backgroundColour;
        swishSprite.spriteName = "Character-Swish" + zombie;

        characterNameLabel.text = Localization.Get(character.Loc_Name);
        characterNameLabel.color = displayAsZombie ? Color.white : Color.black;

        avatarSprite.spriteName = character.characterType.ToString() + zombie;
        // Unselected avatars are tinted dark grey (HSV value 0.3) and their swish is tinted grey;
        // selected cards keep full colour.
        avatarSprite.color = isSelected ? Color.white : Color.HSVToRGB(0, 0, 0.3f);
        swishSprite.color = isSelected ? Color.white : Color.grey;

        //fade out the name label for deselected characters shown as zombies
        if (!isSelected && deselectIsZombie && displayAsZombie) {
            // Multiplying a Color by 0.5 halves every channel including alpha, so the white label
            // becomes half-bright and half-transparent.
            characterNameLabel.color = characterNameLabel.color * 0.5f;
        }
    }

    public void SetState(bool value) {
        isSelected = value;
        Display(theCharacter);
    }

    public void Selected(bool value) {
        SetState(value);
        if (isSelected) {
            // Selecting plays the zombie sound when the selected state shows the zombie variant;
            // deselecting always plays the same sound.
            MasterAudio.PlaySound(selectIsZombie ? zombieSfx : selectSfx);
        } else {
            MasterAudio.PlaySound(deselectSfx);
        }
    }

    [ContextMenu("Preview Character")]
    private void PreviewCharacterView() {
        // Editor context-menu helper that looks up the character from the enclosing game view, so
        // the card can be previewed without the selection flow.
        ZombieSlamGameView view = (ZombieSlamGameView) NGUITools.FindInParents<GameView>(gameObject);
        ZombieSlamGame.Character character = view.Game.GetCharacter(characterType);
        Display(character);
    }
}
