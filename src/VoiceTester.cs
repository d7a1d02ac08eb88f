/*
 * A testing overlay for browsing each character's recorded lines. It steps through speakers,
 * narratives and requests and shows their data and waveforms, then plays them. Each arrow handler
 * only moves an index, and RefreshDisplay wraps every index into range, loads the chosen items,
 * and starts playback again. Playback runs as a coroutine. The narrative plays first, then the
 * request, each only if its toggle is on and its weight is not zero. All clips share one
 * AudioSource, and a sequence waits out each clip's length before playing the next.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;
using static ZombieSlamGame;

public class VoiceTester : OverlayScreen
{
	public UILabel narrativeName;
	public UILabel narrativeTiming;
	public UILabel narrativeLocation;
	public UILabel narrativeSole;
	public UILabel narrativeLeadName;
	public UILabel narrativeIndex;

	public UIToggle playNarrative;

	public UISprite narrativeNotUsed;

	private Character speakerCharacter;
	private Character.CharacterType otherCharacter;

	public DrawWaveform nWave;
	public DrawWaveform rWave;

	public UISprite speakerSprite;
	public UISprite otherSprite;

	private Narrative narrative;

	private Request request;

	public UILabel requestName;
	public UILabel requestType;
	public UILabel requestCategory;
	public UILabel requestVisual;
	public UILabel requestMath;
	public UILabel requestDifficulty;
	public UILabel requestIndex;
	public UISprite requestSprite;

	public UISprite requestNotUsed;

	public UIToggle playRequest;

	public AudioSource audioSource;

	private int mSpeakerIndex;
	private int mOtherNameIndex;
	private int mRequestIndex;
	private int mNarrativeIndex;

	public override void Show()
	{
		base.Show();

		MasterAudio.StopAllPlaylists();

		RefreshDisplay();
	}

	/// <summary>
	/// The coroutine started by the last Play, kept so Stop can end it.
	/// </summary>
	Coroutine current;

	public void Play()
	{
		Stop();
		// Stopping first means a refresh cuts off the old lines instead of overlapping them.
		current = StartCoroutine(PlaySequence());
	}

	private void Stop()
	{
		audioSource.Stop();
		if (current != null)
			StopCoroutine(current);
	}

	private IEnumerator PlaySequence()
	{
		// Weight 0 marks a line the game doesn't use, which the not-used sprite also shows, so it
		// is skipped here.
		if (playNarrative.value && narrative.weight != 0)
		{
			// Yielding the nested enumerator makes the request wait until the narrative has
			// finished.
			yield return NarrativeSequence();
		}

		if (playRequest.value && request.weight != 0)
		{
			yield return RequestSequence();
		}
	}

	private void PlayRequestAudio()
	{
		StartCoroutine(RequestSequence());
	}

	private void PlayNarrativeAudio()
	{
		StartCoroutine(NarrativeSequence());
	}

	/// <summary>
	/// Count of sequences in progress, raised at the start of each sequence and lowered at its end.
	/// </summary>
	int mSequencesPlaying = 0;

	public IEnumerator RequestSequence()
	{
		mSequencesPlaying++;

		{
			if (request != null)
			{
				if (request.isMathematical)
				{
					int target = 0;
					// The integer Range excludes its upper bound, so the target is 1 to 4.
					target = UnityEngine.Random.Range(1, 5);

					// Example: a difference of 3 and a target of 2 give the spoken lines five and
					// three, spoken as five minus three. Both numbers index spokenNumbers.
					int firstSpokenNumber = target + request.mathematicalDifference;
					int secondSpokenNumber = request.mathematicalDifference;

					// Stored on the request so the math hint on RequestedOverlay can show the same
					// pair.
					request.temp_lowernum = firstSpokenNumber;
					request.temp_uppernum = secondSpokenNumber;

					yield return PlayAudioAndWait(request.audio, speakerCharacter.mixerGroup);
					yield return PlayAudioAndWait(speakerCharacter.spokenNumbers[firstSpokenNumber], speakerCharacter.mixerGroup);
					yield return PlayAudioAndWait(speakerCharacter.minus, speakerCharacter.mixerGroup);
					yield return PlayAudioAndWait(speakerCharacter.spokenNumbers[secondSpokenNumber], speakerCharacter.mixerGroup);
				}
				else
				{
					yield return PlayAudioAndWait(request.audio, speakerCharacter.mixerGroup);
				}
			}
		}
		mSequencesPlaying--;
	}


	/// <summary>
	/// Plays the speaker's narrative.
	/// Optionally leads with the other character's name.
	/// </summary>
	public IEnumerator NarrativeSequence()
	{
		mSequencesPlaying++;
		{

			if (narrative != null)
			{
				if (narrative.leadWithName)
				{
					// A missing clip is logged and the name is skipped, but the narrative itself
					// still plays.
					AudioClip leadNameClip = speakerCharacter.GetOtherNameAudio(otherCharacter);
					if (leadNameClip == null)
						Debug.LogError("Leads with name null");
					else
						yield return PlayAudioAndWait(leadNameClip, speakerCharacter.mixerGroup);
				}

				yield return PlayAudioAndWait(narrative.audio, speakerCharacter.mixerGroup);
			}
		}
		mSequencesPlaying--;
	}

	private void RefreshDisplay()
	{
		mSpeakerIndex = Wrap(mSpeakerIndex, Game.allCharacters.Count);
		speakerCharacter = Game.allCharacters[mSpeakerIndex];
		speakerSprite.spriteName = View.CharacterSpriteLookup(speakerCharacter.characterType);

		// The other index is wrapped over one fewer than the character count. If it lands on the
		// speaker, it is moved one place on.
		mOtherNameIndex = Wrap(mOtherNameIndex, Game.allCharacters.Count - 1);
		if (mOtherNameIndex == mSpeakerIndex)
		{
			mOtherNameIndex = Wrap(mOtherNameIndex + 1, Game.allCharacters.Count - 1);
		}
		otherCharacter = Game.allCharacters[mOtherNameIndex].characterType;
		otherSprite.spriteName = View.CharacterSpriteLookup(otherCharacter);

		mNarrativeIndex = Wrap(mNarrativeIndex, speakerCharacter.narratives.Count);
		narrative = speakerCharacter.narratives[mNarrativeIndex];
		// This writes the chosen name onto the shared narrative object itself.
		narrative.leadWithCharacter = otherCharacter;

		RefreshNarrative();

		mRequestIndex = Wrap(mRequestIndex, speakerCharacter.requests.Count);
		request = speakerCharacter.requests[mRequestIndex];
		RefreshRequest();

			// Every refresh, including each arrow press, restarts playback with the new selection.
			Play();
	}

	private void RefreshNarrative()
	{
		narrativeName.text = narrative.audio.name;
		narrativeTiming.text = narrative.timing.ToString();
		narrativeLocation.text = narrative.location.ToString();
		narrativeSole.text = narrative.soleSurvivor.ToString();
		narrativeLeadName.text = narrative.leadWithName.ToString();
		// The index is shown 1-based, e.g. "3/10".
		narrativeIndex.text = (mNarrativeIndex + 1) + "/" + speakerCharacter.narratives.Count;

		narrativeNotUsed.enabled = narrative.weight == 0;
		nWave.Refresh(narrative.audio);
	}

	private void RefreshRequest()
	{
		requestName.text = request.audio.name;
		requestType.text = request.requestType.ToString();
		requestCategory.text = request.requestCategory.ToString();
		requestVisual.text = request.isVisual.ToString();
		requestMath.text =request.isMathematical ? "True (" + request.mathematicalDifference + ")": "False";
		requestDifficulty.text = request.isHard.ToString();
		requestSprite.spriteName = request.requestType.ToString();
		requestIndex.text = (mRequestIndex + 1) + "/" + speakerCharacter.requests.Count;

		requestNotUsed.enabled = request.weight == 0;
		rWave.Refresh(request.audio);
	}

	/// <summary>
	/// Wraps into 0 to n-1 for negative indexes too, e.g. Wrap(-1, 5) gives 4 and Wrap(7, 5) gives
	/// 2. n must be positive; 0 throws DivideByZeroException.
	/// </summary>
	public int Wrap(int index, int n)
	{
	 return ((index % n) + n) % n;
	}

	public void DecreaseNarrative()
	{
		// No bounds check is needed here, because RefreshDisplay wraps the index.
		mNarrativeIndex--;
		RefreshDisplay();
	}

	public void IncreaseNarrative()
	{
		mNarrativeIndex++;
		RefreshDisplay();
	}

	public void DecreaseRequest()
	{
		mRequestIndex--;
		RefreshDisplay();
	}

	public void IncreaseRequest()
	{
		mRequestIndex++;
		RefreshDisplay();
	}

	public void DecreasePlayer()
	{
		mSpeakerIndex--;
		RefreshDisplay();
	}

	public void IncreasePlayer()
	{
		mSpeakerIndex++;
		RefreshDisplay();
	}

	public void DecreaseOther()
	{
		// After wrapping, a step that lands on the speaker moves one further, and RefreshDisplay
		// wraps the result again.
		mOtherNameIndex = Wrap(mOtherNameIndex - 1, Game.allCharacters.Count - 1);

		if (mOtherNameIndex == mSpeakerIndex)
		{
			mOtherNameIndex--;
		}
		RefreshDisplay();
	}

	public void IncreaseOther()
	{
		mOtherNameIndex++;

		if (mOtherNameIndex == mSpeakerIndex)
		{
			mOtherNameIndex++;
		}
		RefreshDisplay();
	}


	/// <summary>
	/// The wait uses scaled time for the clip's full length, and it keeps going even if the source
	/// is stopped or replaced.
	/// </summary>
	public IEnumerator PlayAudioAndWait(AudioClip clip, UnityEngine.Audio.AudioMixerGroup g)
	{
		audioSource.outputAudioMixerGroup = g;
		audioSource.clip = clip;
		audioSource.Play();
		
		yield return new WaitForSeconds(clip.length);
	}

	public void CycleNext()
	{

	}

	public void CyclePrevious()
	{
	}
}
