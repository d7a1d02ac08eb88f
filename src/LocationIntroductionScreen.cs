/*
 * Introduces each round's location before its turns begin. Show advances Game to the next round,
 * makes the three panels transparent, switches on the inside and outside art for the location
 * type, fills the name and day labels, and starts the location music and narration mix.
 * IntroSequence then fades in the surviving characters, followed by the outside panel with the
 * name, the inside panel with the day count and finally the zombie panel. When it finishes, the
 * common UI is displayed for this screen, and the hand button moves on to the game screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using static ZombieSlamGame;
using UnityEngine.Audio;

public class LocationIntroductionScreen : NormalScreen
{
    #region inspector variables

    [Header("Connections")]
    [SerializeField]
    private UIPanel outsidePanel;
    [SerializeField]
    private UIPanel insidePanel;
    [SerializeField]
    private UIPanel zombiePanel;
    [SerializeField]
    private Hoard characterHoard;
    [SerializeField]
    private UITexture outsideTexture;
    [SerializeField]
    private UITexture insideTexture;
    [SerializeField]
    private UISprite zombieSprite;
    [SerializeField]
    private UILabel locationNameLabel;
    [SerializeField]
    private UILabel daysLabel;
    [SerializeField]
    private AudioMixer audioMixer;
    [Header("Animation")]
    [SerializeField]
    private float fadeDurration;
    [SerializeField]
    private float characterStayDurration;
    [SerializeField]
    private float delayBetweenPanels;
    [SerializeField]
    private GameObject insideHouseTexture;
    [SerializeField]
    private GameObject insideHospitalTexture;
    [SerializeField]
    private GameObject insideGasStationTexture;
    [SerializeField]
    private GameObject insideGroceryStoreTexture;
    [SerializeField]
    private GameObject outsideHouseTexture;
    [SerializeField]
    private GameObject outsideHospitalTexture;
    [SerializeField]
    private GameObject outsideGasStationTexture;
    [SerializeField]
    private GameObject outsideGroceryStoreTexture;
    #endregion

    public override void Show()
    {
        base.Show();
        // NextRound runs first so that CurrentLocation and CurrentRoundNum below refer to the new
        // round; each Show therefore advances one round.
        Game.NextRound();

        NGUITools.SetActive(characterHoard.gameObject, true);
        outsidePanel.alpha = 0;
        insidePanel.alpha = 0;
        zombiePanel.alpha = 0;
        // Random.Range with ints excludes its upper bound, so 0 to 4 plus 1 picks zombie1 to
        // zombie5.
        zombieSprite.spriteName = "zombie" + (UnityEngine.Random.Range(0, 5) + 1);
        // All eight location images are switched off before the matching pair is switched on; a
        // location type outside the switch leaves them all off.
        NGUITools.SetActive(insideHouseTexture, false);
        NGUITools.SetActive(insideHospitalTexture, false);
        NGUITools.SetActive(insideGasStationTexture, false);
        NGUITools.SetActive(insideGroceryStoreTexture, false);
        NGUITools.SetActive(outsideHouseTexture, false);
        NGUITools.SetActive(outsideHospitalTexture, false);
        NGUITools.SetActive(outsideGasStationTexture, false);
        NGUITools.SetActive(outsideGroceryStoreTexture, false);

        switch (Game.CurrentLocation.type)
        {
            case Location.LocationType.GasStation:
                NGUITools.SetActive(insideGasStationTexture, true);
                NGUITools.SetActive(outsideGasStationTexture, true);
                break;
            case Location.LocationType.Grocery:
                NGUITools.SetActive(insideGroceryStoreTexture, true);
                NGUITools.SetActive(outsideGroceryStoreTexture, true);
                break;
            case Location.LocationType.Hospital:
                NGUITools.SetActive(insideHospitalTexture, true);
                NGUITools.SetActive(outsideHospitalTexture, true);
                break;
            case Location.LocationType.House:
                NGUITools.SetActive(insideHouseTexture, true);
                NGUITools.SetActive(outsideHouseTexture, true);
                break;
        }

        locationNameLabel.text = Localization.Get(Game.CurrentLocation.Loc_Name);
        // Loc_Screen_Name is used as a format string filled with the round number and the total;
        // for example, the arguments 2 and 5 give the text for round 2 of 5.
        // GetLocalizedScreenName returns the same text.
        daysLabel.text = string.Format(Localization.Get(Loc_Screen_Name), Game.CurrentRoundNum, Game.totalRounds);
        StartCoroutine(IntroSequence());
        AudioUtil.PlayIfNotAlreadyPlaying(MasterAudio.OnlyPlaylistController, Game.CurrentLocation.musicClip);
        AudioUtil.TransitionTo(audioMixer, Game.CurrentLocation.narrationAudioSnapshot, 0.2f);
    }

    /// <summary>
    /// Timeline, with f = fadeDurration, s = characterStayDurration and d = delayBetweenPanels. The
    /// characters fade in over f, stay for s and fade out over f. The outside panel and name then
    /// start at 2f+s, the inside panel and days at 2f+s+d, and the zombie panel at 2f+s+2d. The
    /// common UI appears at 3f+s+2d.
    /// </summary>
    private IEnumerator IntroSequence()
    {
        View.common.HideEverything();

        locationNameLabel.alpha = 0f;
        daysLabel.alpha = 0f;


        List<string> aliveNames = new List<string>();
        // The hoard entries are the raw enum names of the living characters' types.
        foreach(Character c in Game.aliveCharacters)
            aliveNames.Add(c.characterType.ToString());

        // With no survivors, the hoard shows the reporter rather than an empty group.
        if(aliveNames.Count == 0)
            aliveNames.Add("Reporter");

        characterHoard.DisplayAllCustom(aliveNames);
        characterHoard.GetComponent<UIWidget>().alpha = 0;
        TweenAlpha.Begin(characterHoard.gameObject, fadeDurration, 1 , 0);
        yield return new WaitForSeconds(fadeDurration + characterStayDurration);
        TweenAlpha.Begin(characterHoard.gameObject, fadeDurration, 0 , 0);
        yield return new WaitForSeconds(fadeDurration);
        

        outsidePanel.alpha = 0;
        TweenAlpha.Begin(outsidePanel.gameObject, fadeDurration, 1, 0);
        TweenAlpha.Begin(locationNameLabel.gameObject, fadeDurration, 1, 0);
        yield return new WaitForSeconds(delayBetweenPanels);

        insidePanel.alpha = 0;
        TweenAlpha.Begin(insidePanel.gameObject, fadeDurration, 1, 0);
        TweenAlpha.Begin(daysLabel.gameObject, fadeDurration, 1, 0);
        yield return new WaitForSeconds(delayBetweenPanels);

        zombiePanel.alpha = 0;
        TweenAlpha.Begin(zombiePanel.gameObject, fadeDurration, 1, 0);
        yield return new WaitForSeconds(fadeDurration);

        // This call comes only after the last fade, so the shared UI stays hidden throughout the
        // intro.
        View.common.Display(this);
    }

    public override string GetLocalizedScreenName()
    {
        return string.Format(Localization.Get(Loc_Screen_Name), Game.CurrentRoundNum, Game.totalRounds);
    }

    public override void HandButtonPressed()
    {
        View.ShowScreen(View.gameScreen);
    }
}
