/*
 * Plays one scripted turn at a location. Each BeginTurnSequence call runs TurnSequence, which
 * draws a request, narrative and intro from Game and then chains the coroutines chosen by
 * Game.requestConfig, each yielding on fades and voice clip lengths, before it hands the request
 * to the requested overlay. BeginWrapUpSequence runs a similar chain for a closing narrative and
 * then opens the reckoning screen. The coroutines share mRequestCharacter, which TurnSequence sets
 * at its start, and one AudioSource whose mixer group is switched per clip. Mixer snapshots move
 * between the location, narration and wrap-up mixes as speech starts and ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using static ZombieSlamGame;
using UnityEngine.Audio;

public class GameScreen : NormalScreen
{
    #region inspector variables

    /// <summary>
    /// When enableDebugText is set, debugLabel shows the inspector identifiers of the intro,
    /// narrative and request drawn for each turn; see DisplayDebug.
    /// </summary>
    [Header("Debug")]
    [SerializeField]
    private bool enableDebugText;
    [SerializeField]
    private UILabel debugLabel;
    [Header("Connections")]
    [SerializeField]
    private UISprite speakerSprite;
    [SerializeField]
    private UISprite introSprite;
    [SerializeField]
    private NewsDesk newsDesk;    
    [SerializeField]
    private GameObject speechBubbleGroup;
    [SerializeField]
    private UISprite visualRequestSprite;
    [SerializeField]
    private UILabel visualOnlyLabel;
    [SerializeField]
    private Hoard zombieHoard;
    [SerializeField]
    private AudioSource audioSource;
    [SerializeField]
    private UITexture locationTexture;
    [SerializeField]
    private Animator waveAnimation;
    [Header("Audio")]
    [SerializeField]
    private AudioMixer audioMixer;
    [SerializeField]
    private AudioClip reporterJingle;
    [SerializeField]
    private AudioMixerGroup sfxGroup;
    /// <summary>
    /// Sound group names passed to MasterAudio.PlaySound: zombieSfx plays when the hoard appears,
    /// and newsSfx plays as the reporter's jingle on turn one.
    /// </summary>
    [SoundGroupAttribute]
    public string zombieSfx;
    [SoundGroupAttribute]
    public string newsSfx;
    /// <summary>
    /// These values are in seconds, since each is passed to WaitForSeconds or used as a TweenAlpha
    /// duration; characterFadeDurration sets the length of every TweenAlpha fade on this screen.
    /// </summary>
    [Header("Timing Parameters")]
    [SerializeField]
    private float characterFadeDurration;
    [SerializeField]
    private float bubbleFadeDurration;
    [SerializeField]
    private float backgroundFadeDurration;
    /// <summary>
    /// The hold after a plain spoken request before the turn ends. requestEndLongerDelay is used
    /// instead for mathematical and picture requests, and to hold the picture in
    /// VisualOnlySequence.
    /// </summary>
    [SerializeField]
    private float requestEndDelay;
    [SerializeField]
    private float requestEndLongerDelay;
    [SerializeField]
    private float audioTransitionTime;
    /// <summary>
    /// The time the hoard stays fully shown, and again the wait after its fade-out starts before it
    /// is deactivated.
    /// </summary>
    [SerializeField]
    private float zombieDurration;
    /// <summary>
    /// Bounds for the random pause between dots in the visual-only countdown. One value is drawn
    /// per turn and used for all three dots.
    /// </summary>
    [SerializeField]
    private float visualOnlyCountdownMin;
    [SerializeField]
    private float visualOnlyCountdownMax;
    /// <summary>
    /// Caps the dead-character count handed to the hoard. For example, with 5 dead and a cap of 3,
    /// DisplaySprites receives 3 while the list still holds all 5 names.
    /// </summary>
    [SerializeField]
    private int maxDeadCount;
    [SerializeField]
    private int minZombies;
    #endregion
    /// <summary>
    /// The character who speaks the current request. TurnSequence sets it at its start, and
    /// NarrativeSequence and RequestSequence read it for the sprite, voice clips and mixer group;
    /// it stays set after the turn.
    /// </summary>
    private Character mRequestCharacter;


    /// <summary>
    /// Resets the screen to its pre-turn state: the inside background and music, a hidden desk,
    /// speech bubble and hoard, and both character sprites active but transparent, so later fades
    /// start from zero. The ready overlay is skipped while the narrative tester debug flag is on.
    /// </summary>
    public override void Show()
    {
        base.Show();
        if(!View.debugShowNarrativeTester)
            View.ShowOverlay(View.readyOverlay);
        FadeBackgroundAndWait(Game.CurrentLocation.insideBackgroundTexture);
        NGUITools.SetActive(newsDesk.gameObject, false);
        NGUITools.SetActive(speakerSprite.gameObject, true);
        NGUITools.SetActive(introSprite.gameObject, true);
        speakerSprite.alpha = 0;
        introSprite.alpha = 0;
        NGUITools.SetActive(speechBubbleGroup, false);
        NGUITools.SetActive(zombieHoard.gameObject, false);
        visualOnlyLabel.text = string.Empty;
        NGUITools.SetActive(debugLabel.gameObject, enableDebugText);
    }

    public override void Hide()
    {
        base.Hide();
        // Stops the current location's ambience sound group when the screen closes.
        MasterAudio.StopAllOfSound(Game.CurrentLocation.locationAmbience);
    }

    #region turn sequence

    public void BeginTurnSequence()
    {
        StartCoroutine(TurnSequence());
    }

    public void BeginWrapUpSequence()
    {
        // Ambience stops first, then WrapUpSequence runs with a freshly drawn wrap-up narrative.
        MasterAudio.StopAllOfSound(Game.CurrentLocation.locationAmbience);
        StartCoroutine(WrapUpSequence(Game.GenerateRandomWrapUp()));
    }

    private IEnumerator TurnSequence()
    {
        // The intro and narrative are drawn for the request's speaker, so the whole turn centres
        // on one character.
        Request request = Game.GenerateRandomRequest();
        Narrative narrative = Game.GenerateRandomNarrative(request.speaker);
        Narrative intro = Game.GenerateRandomIntro(request.speaker);

        mRequestCharacter = Game.GetCharacter(request.speaker);
        DisplayDebug(enableDebugText, intro, narrative, request);

        // Input stays blocked for the whole scripted turn. It is re-enabled only after the request
        // has finished, so taps cannot advance screens mid-narration; counted with the view's
        // transitions, so the ready overlay's fade-out cannot lift it early.
        View.AnimationStarted();
        View.common.HideEverything();

        // Without the reporter, the animated bars frame the scene; with the reporter, the news
        // desk shows instead, with its ticker reset for this turn.
        if (!Game.IsReporterActive)
            yield return this.FadeBarsAndWait(true);

        NGUITools.SetActive(newsDesk.gameObject, Game.IsReporterActive);
        newsDesk.ResetTicker();

        // Regular plays the zombie wave, intro, narrative and request. Speed skips the wave and the
        // intro. Visual shows only the silent picture request.
        switch (Game.requestConfig)
        {
            case RequestConfig.Regular:
                // The zombie wave finishes its fade-out before the narration mix and the intro
                // start.
                yield return ZombieSequence();
                if (Game.requestConfig != RequestConfig.Visual)
                    AudioUtil.TransitionTo(audioMixer, Game.CurrentLocation.narrationAudioSnapshot, audioTransitionTime);

                yield return IntroSequence(intro);
                yield return NarrativeSequence(narrative);
                yield return RequestSequence(request);
                break;
            case RequestConfig.Speed:
                if (Game.requestConfig != RequestConfig.Visual)
                    AudioUtil.TransitionTo(audioMixer, Game.CurrentLocation.narrationAudioSnapshot, audioTransitionTime);
                yield return NarrativeSequence(narrative);
                yield return RequestSequence(request);
                break;
            case RequestConfig.Visual:
                yield return VisualOnlySequence(request, narrative);
                break;
        }

        View.AnimationEnded();

        // Cleanup runs in reverse of the setup: the speaker fades out, the mix returns to the
        // location snapshot and the bars retract.
        yield return FadeCharacterAndWait(speakerSprite, string.Empty, false);
        AudioUtil.TransitionTo(audioMixer, Game.CurrentLocation.locationAudioSnapshot, audioTransitionTime);
        if (!Game.IsReporterActive)
            yield return this.FadeBarsAndWait(false);
        NGUITools.SetActive(newsDesk.gameObject, false);
        // The request is set on the overlay before ShowOverlay, so it is in place when the overlay
        // opens.
        View.requestedOverlay.request = request;
        View.ShowOverlay(View.requestedOverlay);
    }
    #endregion

    #region narrative sequence
    /// <summary>
    /// Shows a hoard sized by the turn number plus zombie versions of the dead characters (their
    /// sprite names with a Z suffix), fades it in, shakes the view and plays one to three zombie
    /// sounds.
    /// </summary>
    private IEnumerator ZombieSequence()
    {
        NGUITools.SetActive(zombieHoard.gameObject, true);
        List<string> deadCharacters = new List<string>(); //We grab all of the dead
        foreach (Character c in Game.deadCharacters)
            deadCharacters.Add(View.CharacterSpriteLookup(c.characterType) + "Z");
        // The hoard grows by one each turn; for example, turn 4 passes 4 as the count.
        int zombieCount = Game.CurrentTurnNum;
        zombieHoard.DisplaySprites(zombieCount, deadCharacters, Mathf.Clamp(deadCharacters.Count, 0, maxDeadCount), 5);
        zombieHoard.GetComponent<UIWidget>().alpha = 0.0f;
        TweenAlpha.Begin(zombieHoard.gameObject, this.characterFadeDurration, 1.0f, 0.0f);
        yield return new WaitForSeconds(this.characterFadeDurration);
        View.shake.Begin(2f, 1f);
        MasterAudio.PlaySound(zombieSfx);
        // Staggered extra sounds: turns 4 to 6 play two (at 0 s and 0.3 s), and turn 7 onward
        // plays three (at 0, 0.3 and 0.6 s).
        if (Game.CurrentTurnNum > 3)
            MasterAudio.PlaySound(zombieSfx, volumePercentage: 1f, delaySoundTime: .3f);
        if (Game.CurrentTurnNum > 6)
            MasterAudio.PlaySound(zombieSfx, volumePercentage: 1f, delaySoundTime: .6f);
        yield return new WaitForSeconds(this.zombieDurration);
        // The fade-out starts here, and the wait uses zombieDurration rather than the fade time
        // before the hoard is deactivated.
        TweenAlpha.Begin(zombieHoard.gameObject, this.characterFadeDurration, 0.0f, 0.0f);
        yield return new WaitForSeconds(this.zombieDurration);
        NGUITools.SetActive(zombieHoard.gameObject, false);
    }

    /// <summary>
    /// Uses introSprite, which is separate from speakerSprite, and fades it back out before
    /// returning, so the intro character is gone when the narrative speaker appears. A null intro
    /// adds no delay, and the clips use the intro speaker's mixer group.
    /// </summary>
    public IEnumerator IntroSequence(Narrative intro)
    {
        if (intro == null)
            yield break;

        Character introSpeaker = Game.GetCharacter(intro.speaker);
        yield return this.FadeCharacterAndWait(introSprite, View.CharacterSpriteLookup(intro.speaker), true);
        
        // With leadWithName, the speaker first says another character's name. A null clip is
        // logged here and again in PlayAudioAndWait, which then returns without waiting.
        if (intro.leadWithName)
        {
            AudioClip leadNameClip = introSpeaker.GetOtherNameAudio(intro.leadWithCharacter);
            if (leadNameClip == null)
                Debug.LogError("Leads with name null");
            yield return PlayAudioAndWait(leadNameClip, introSpeaker.mixerGroup);
        }

        yield return PlayAudioAndWait(intro.audio, introSpeaker.mixerGroup);      
        yield return this.FadeCharacterAndWait(introSprite, string.Empty, false);
        
    }

    public IEnumerator NarrativeSequence(Narrative narrative)
    {
        // The jingle check comes before the null check, so on turn 1 with the reporter active the
        // jingle plays and is waited for even when there is no narrative. The wait uses
        // reporterJingle's length, while the sound itself comes from the newsSfx group.
        if (Game.IsReporterActive && Game.CurrentTurnNum == 1)
        {
            MasterAudio.PlaySound(newsSfx);
            yield return new WaitForSeconds(reporterJingle.length);
        }

        if (narrative == null)
            yield break;

        // The speaker stays visible after the narrative; RequestSequence fades the same sprite to
        // 1 again, and TurnSequence fades it out at the end.
        yield return this.FadeCharacterAndWait(speakerSprite, View.CharacterSpriteLookup(mRequestCharacter.characterType), true);

        if (narrative.leadWithName)
        {
            AudioClip leadNameClip = mRequestCharacter.GetOtherNameAudio(narrative.leadWithCharacter);
            if (leadNameClip == null)
                Debug.LogError("Leads with name null");
            yield return PlayAudioAndWait(leadNameClip, mRequestCharacter.mixerGroup);
        }

        yield return PlayAudioAndWait(narrative.audio, mRequestCharacter.mixerGroup);
    }

    public IEnumerator RequestSequence(Request request)
    {
        if (request == null)
            yield break;

        yield return this.FadeCharacterAndWait(speakerSprite, View.CharacterSpriteLookup(mRequestCharacter.characterType), true);

        // A mathematical request speaks a subtraction whose answer is the request number. For
        // example, RequestType.Two with mathematicalDifference 3 gives a target of 2, a first
        // number of 5 and a second of 3, so the character says the request line, then five, minus,
        // three. A non-numeric type logs an error and keeps the target at 0. Both numbers index
        // spokenNumbers, so target plus difference must be a valid index.
        if (request.isMathematical)
        {
            int target = 0;
            switch (request.requestType)
            {
                case Request.RequestType.One:
                    target = 1;
                    break;
                case Request.RequestType.Two:
                    target = 2;
                    break;
                case Request.RequestType.Three:
                    target = 3;
                    break;
                case Request.RequestType.Four:
                    target = 4;
                    break;
                default:
                    Debug.LogError("Complex request must be numerical");
                    break;
            }
            int firstSpokenNumber = target + request.mathematicalDifference;
            int secondSpokenNumber = request.mathematicalDifference;
            // The spoken numbers are stored on the request: temp_lowernum gets the first one and
            // temp_uppernum the second.
            request.temp_lowernum = firstSpokenNumber;
            request.temp_uppernum = secondSpokenNumber;
            yield return PlayAudioAndWait(request.audio, mRequestCharacter.mixerGroup);
            yield return PlayAudioAndWait(mRequestCharacter.spokenNumbers[firstSpokenNumber], mRequestCharacter.mixerGroup);
            yield return PlayAudioAndWait(mRequestCharacter.minus, mRequestCharacter.mixerGroup);
            yield return PlayAudioAndWait(mRequestCharacter.spokenNumbers[secondSpokenNumber], mRequestCharacter.mixerGroup);
        } else
        {
            yield return PlayAudioAndWait(request.audio, Game.GetCharacter(request.speaker).mixerGroup);
        }
        // Speech is over here, so the mix returns to the location snapshot before the end hold.
        AudioUtil.TransitionTo(audioMixer, Game.CurrentLocation.locationAudioSnapshot, audioTransitionTime);
        if (request.isVisual)
        {
            visualRequestSprite.spriteName = request.requestSpriteName;
            yield return this.FadeVisualRequestAndWait(true);
            yield return new WaitForSeconds(requestEndLongerDelay);
            yield return this.FadeVisualRequestAndWait(false);
        }
        else if (request.isMathematical)
        {
            yield return new WaitForSeconds(requestEndLongerDelay);
        }
        else
        {
            yield return new WaitForSeconds(requestEndDelay);
        }
    }

    /// <summary>
    /// Shows the speaker and a speech bubble with the picture hidden, types three dots one delay
    /// apart, then fades the picture in. For example, a delay of 0.5 builds ".", ". ." and ". . ."
    /// over 1.5 seconds. The requestEndLongerDelay hold starts together with the fade-in, so the
    /// fade counts within it.
    /// </summary>
    public IEnumerator VisualOnlySequence(Request request, Narrative narrative)
    {
        visualRequestSprite.spriteName = request.requestSpriteName;
        // The speaker is looked up from the narrative, or from the request when there is none.
        yield return this.FadeCharacterAndWait(speakerSprite, View.CharacterSpriteLookup(narrative != null ? narrative.speaker : request.speaker), true);
        NGUITools.SetActive(speechBubbleGroup, true);
        visualRequestSprite.enabled = false;
        int count = 3;
        float delay = UnityEngine.Random.Range(visualOnlyCountdownMin, visualOnlyCountdownMax);
        while (count > 0)
        {
            if(count != 3)
                visualOnlyLabel.text += " ";
            visualOnlyLabel.text += ".";
            yield return new WaitForSeconds(delay);
            count--;
        }
        visualOnlyLabel.text = string.Empty;
        visualRequestSprite.enabled = true;
        visualRequestSprite.alpha = 0;
        TweenAlpha.Begin(visualRequestSprite.gameObject, characterFadeDurration, 1f, 0f);
        yield return new WaitForSeconds(requestEndLongerDelay);
        yield return this.FadeVisualRequestAndWait(false);
    }
    #endregion

    #region wrapUpSequence
    public IEnumerator WrapUpSequence(Narrative wrapup)
    {
        // A wrap-up plays only in Regular mode. Otherwise, or when there is none, play goes
        // straight to the reckoning screen.
        if (wrapup != null && Game.requestConfig == RequestConfig.Regular)
        {
            // Follows the same pattern as TurnSequence: input is blocked, the background switches
            // to the location's outside texture, the bars or desk come in, and the wrap-up speaker
            // talks under the wrap-up snapshot. Everything is then undone before input is
            // released.
            View.AnimationStarted();
            FadeBackgroundAndWait(Game.CurrentLocation.outsideBackgroundTexture);
            View.common.HideEverything();
            if (!Game.IsReporterActive)
                yield return this.FadeBarsAndWait(true);
            NGUITools.SetActive(newsDesk.gameObject, Game.IsReporterActive);
            newsDesk.ResetTicker();

            yield return this.FadeCharacterAndWait(speakerSprite, View.CharacterSpriteLookup(wrapup.speaker), true);

            AudioUtil.TransitionTo(audioMixer, Game.CurrentLocation.wrapUpAudioSnapshot, audioTransitionTime);

            if (wrapup.leadWithName)
            {
                AudioClip leadNameClip = Game.GetCharacter(wrapup.speaker).GetOtherNameAudio(wrapup.leadWithCharacter);
                if (leadNameClip == null)
                    Debug.LogError("Leads with name null");
                yield return PlayAudioAndWait(leadNameClip, Game.GetCharacter(wrapup.speaker).mixerGroup);
            }
            yield return PlayAudioAndWait(wrapup.audio, Game.GetCharacter(wrapup.speaker).mixerGroup);

            AudioUtil.TransitionTo(audioMixer, Game.CurrentLocation.locationAudioSnapshot, audioTransitionTime);
            yield return this.FadeCharacterAndWait(speakerSprite, string.Empty, false);
            if (!Game.IsReporterActive)
                yield return this.FadeBarsAndWait(false);
            NGUITools.SetActive(newsDesk.gameObject, false);
            View.AnimationEnded();
        }

        // Reached in every case, and after AnimationEnded when a wrap-up played.
        View.ShowScreen(View.reckoningScreen);
    }
    #endregion

    #region coroutine methods

    /// <summary>
    /// The mixer group is set before the null check, so the source keeps that group even when
    /// nothing plays. Waiting for the clip's length makes successive calls play back to back. A
    /// null clip is logged and the method returns at once, adding no pause.
    /// </summary>
    public IEnumerator PlayAudioAndWait(AudioClip clip, AudioMixerGroup group)
    {
        audioSource.outputAudioMixerGroup = group;
        if(clip == null)
        {
            Debug.LogError("null audio clip");
            yield break;
        }
        audioSource.PlayOneShot(clip);
        yield return new WaitForSeconds(clip.length);
    }

    public IEnumerator FadeBarsAndWait(bool state)
    {
        // Plays the "Forward" or "Backward" animator state, then waits for the length of the clip
        // the animator reports on layer 0.
        waveAnimation.Play(state ? "Forward" : "Backward");
        yield return new WaitForSeconds(waveAnimation.GetCurrentAnimatorClipInfo(0)[0].clip.length);
    }

    public IEnumerator FadeVisualRequestAndWait(bool state)
    {
        // Shows or hides the speech bubble group at once, then fades the picture from 0 to 1 when
        // showing or from 1 to 0 when hiding, and waits for the fade time.
        NGUITools.SetActive(speechBubbleGroup, state);
        visualRequestSprite.alpha = state ? 0 : 1;
        TweenAlpha.Begin(visualRequestSprite.gameObject, characterFadeDurration, (state) ? 1 : 0, 0);
        yield return new WaitForSeconds(characterFadeDurration);
    }

    public IEnumerator FadeCharacterAndWait(UISprite sprite, string spriteName, bool state)
    {
        // The sprite name is set only when fading in. On a fade-out the passed name is ignored, so
        // the last character image is the one that fades away.
        if (state)
            sprite.spriteName = spriteName;
        TweenAlpha.Begin(sprite.gameObject, characterFadeDurration, (state) ? 1 : 0, 0);
        yield return new WaitForSeconds(characterFadeDurration);
    }

    public void FadeBackgroundAndWait(Texture2D texture)
    {
        // Swaps the background texture at once and starts the location's music on the only
        // playlist controller if it is not already playing. The method returns without waiting.
        locationTexture.mainTexture = texture;
        AudioUtil.PlayIfNotAlreadyPlaying(MasterAudio.OnlyPlaylistController, Game.CurrentLocation.musicClip);
    }

   
    #endregion

    public override string GetLocalizedScreenName()
    {
        // The localized name of the current round's location.
        return Localization.Get(Game.GetLocation(Game.CurrentRound.location).Loc_Name);
    }

    //Debug, method for outling the current data for the answered request
    private void DisplayDebug(bool value, Narrative intro, Narrative narrative, Request request)
    {
        // This also writes enableDebugText; TurnSequence passes that same field, so its value
        // stays unchanged there.
        enableDebugText = value;
        string debugMessage = string.Empty;
        if(intro != null)
            debugMessage += "INTRO: \t" + intro.inspectorIdentifier + "\n";
        if (narrative != null)
            debugMessage += "NARRATIVE: " + narrative.inspectorIdentifier + "\n";
        if(request != null)
            debugMessage += "REQUEST: \t" + request.inspectorIdentifier;
        debugLabel.text = debugMessage;
        NGUITools.SetActive(debugLabel.gameObject, value);
    }
}
