/*
 * Keeps the data and state of a Zombie Slam session: records for locations, characters, narrative
 * lines and requests, the chosen characters split into alive, dead and winning lists, and a list
 * of rounds whose last entry is the current one. StartGame resets the lists, and NextRound must
 * follow before anything reads CurrentRound. Each NextRound moves characters whose IsAlive was
 * cleared to the dead list and calls ResetUsed on requests and narratives. The generators pick
 * lines by location, turn, request mode and survivor count. With nobody alive the Reporter speaks,
 * and CalculateWinners ranks the dead.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.U2D;
using DarkTonic.MasterAudio;
using UnityEngine.Audio;
using UnityEngine.Analytics;

/// <summary>
/// The main game loop for Zombie Slam
/// </summary>
public class ZombieSlamGame : MonoBehaviour
{

    /// <summary>
    /// Matches the six CharacterType values that come before Reporter.
    /// </summary>
    public static int NUM_PLAYER_CHARACTERS = 6;

    [Serializable]
    public class UsableWeighted
	{
		public string inspectorIdentifier;
		public bool used = false;
        /// <summary>
        /// Starts at 10 unless set in the inspector; Request copies made by the copy constructor
        /// keep this default.
        /// </summary>
        public int weight = 10;
	}

	[Serializable]
	public class Location : UsableWeighted
	{
		/// <summary>
		/// Flag bits let one narrative name several locations: GetNarrative keeps it when its bits
		/// overlap the filter, so Any (0x000F) matches every location.
		/// </summary>
		[FlagsAttribute]
		public enum LocationType
		{
			GasStation = 0x0001,
			Grocery = 0x0002,
			Hospital = 0x0004,
			House = 0x0008,
			Any = GasStation | Grocery | Hospital | House,
		}

		public LocationType type;

		[LocalizationInspector]
		public string Loc_Name;
		public Request.RequestType bonusItem;

        // Mixer groups for a particular snapshot
        public AudioMixerSnapshot narrationAudioSnapshot;
        public AudioMixerSnapshot locationAudioSnapshot;

        public AudioMixerSnapshot wrapUpAudioSnapshot;

        // Music to play while we are in this location
        public AudioClip musicClip;

        // Ambience playlist that we are in for our current location
        [SoundGroup]
		public string locationAmbience;

		public Texture2D insideBackgroundTexture;
		public Texture2D outsideBackgroundTexture;

		public Location(LocationType type)
		{
			this.type = type;
		}
	}

	[Serializable]
	public class Narrative : UsableWeighted
	{
		public AudioClip audio;

		public ZombieSlamGame.Narrative.Timing timing;
		public ZombieSlamGame.Location.LocationType location;
		public ZombieSlamGame.Character.CharacterType speaker;

		/// <summary>
		/// When set, GetNarrativeUsingCurrentLocation fills leadWithCharacter with another alive
		/// character at the moment it is picked.
		/// </summary>
		public bool leadWithName;
        public ZombieSlamGame.Character.CharacterType leadWithCharacter;

		/// <summary>
		/// Must equal IsSoleSurviour exactly for the narrative to be picked, so sole-survivor lines
		/// and ordinary lines never mix.
		/// </summary>
		public bool soleSurvivor;

		public enum Timing
		{
			First,
			Intro,
			Last,
			Middle,	// not in first or last
			WrapUp,
		}

		public Narrative(AudioClip clip)
		{
			audio = clip;
		}
	}

	[Serializable]
	public class Character : UsableWeighted
	{
        // Game Data Ref
        public bool IsAlive = false;

		// Display Data
		[LocalizationInspector]
		public string Loc_Name;
		public CharacterType characterType;
		public Color backgroundColour;
		public AudioClip[] otherNames;

        public AudioClip[] spokenNumbers = new AudioClip[10];

        // Audio playback data
        public AudioMixerGroup mixerGroup;

        // Game data
        public List<Narrative> narratives = new List<Narrative>();
		public List<Request> requests = new List<Request>();
        public List<Narrative> speedModeNarratives = new List<Narrative>();

        // Score Data
        public int scoreBackpacks = 0;
        public int scoreTokens = 0;
        public int scoreSupplyCards = 0;
        public AudioClip minus = null;
        const int BACKPACK_POINTS = 5;
        const int STRAGGLER_POINTS = 1;

        /// <summary>
        /// Supply cards add nothing here; they only break ties in CalculateWinners. For example 3
        /// backpacks and 4 tokens give 3 * 5 + 4 = 19.
        /// </summary>
        public int FinalScore {
            get {
                return (scoreBackpacks * BACKPACK_POINTS) + scoreTokens;
            }
        }

        /// <summary>
        /// Leaves IsAlive alone; StartGame sets that separately.
        /// </summary>
        public void ResetScore()
        {
            scoreBackpacks = 0;
            scoreTokens = 0;
            scoreSupplyCards = 0;
        }


		/// <summary>
		/// The order matters: GetCharacter indexes allCharacters and GetOtherNameAudio indexes
		/// otherNames by these values, so both must follow it, with Reporter at index 6.
		/// </summary>
		public enum CharacterType
        {
			Ally,
			Barbara,
			Cole,
			Kansas,
			Rich,
			Sean,
            Reporter,
        }

		// Gets a random unspoken Narrative for this character for a specified Location and Timing
		public Narrative GetNarrative(Location.LocationType locationFilter, Narrative.Timing timingFilter, bool soleSurvivor) {
			// Filters a copy so the character's own narratives list stays whole.
			List<Narrative> listCopy = new List<Narrative>(narratives);
			// Keeps a narrative only if its location bits overlap the filter, its timing equals
			// the filter and its soleSurvivor flag matches. Grocery | House (0x000A) against House
			// (0x0008) gives 8, so it stays.
			listCopy.RemoveAll(n => (n.location & locationFilter) == 0 || timingFilter != n.timing || n.soleSurvivor != soleSurvivor);

			return listCopy.GetWeightedRandomUnused();
		}

        // Get a narrative from our list of Speed Mode narratives
        public Narrative GetSpeedModeNarrative() {
            // Speed mode draws from its own list with no location, timing or survivor filter.
            List<Narrative> listCopy = new List<Narrative>(speedModeNarratives);
            return listCopy.GetWeightedRandomUnused();
        }

		// Gets a random unspoken Request for this character for a specified combination of RequestCategory and RequestType
		public Request GetRequest(Request.RequestCategory categoryFilter, Request.RequestType typeFilter, bool allowVisual, bool allowHard) {
			List<Request> listCopy = new List<Request>(requests);
			// Keeps requests in the wanted category whose type equals typeFilter or is Special,
			// dropping visual ones unless allowVisual and hard ones unless allowHard.
			listCopy.RemoveAll(r => categoryFilter != r.requestCategory
			                   || (r.requestType != Request.RequestType.Special && categoryFilter == r.requestCategory && typeFilter != r.requestType)
			                   || (r.isVisual && !allowVisual) 
			                   || (r.isHard && !allowHard));

			Request request = listCopy.GetWeightedRandomUnused();

			if (request != null) {
				// Sets the speaker on the stored request itself, so the list entry keeps it too.
				request.speaker = characterType;
				// A Special request comes back as a copy retyped to typeFilter, so the stored
				// entry stays Special; a Special colour line asked for Red returns a Red copy
				// whose requestSpriteName is "Red".
				if (request.requestType == Request.RequestType.Special)
					return new Request(request) { requestType = typeFilter };
			}
			return request;
		}

		// Gets the name of a specified target character, spoken by this character 
		public AudioClip GetOtherNameAudio(CharacterType type)
		{
			// otherNames needs an entry at every CharacterType value this is called with.
			return otherNames[(int)type];
		}
	}

	[Serializable]
	public class Request : UsableWeighted
	{
		public enum RequestCategory {
			Colour, Number, Item
		}

		public enum RequestType {
			Flashlight,
			Gun,
			Medkit,
			Wood,
			Blue,
			Green,
			Red,
			Yellow,
			One,
			Two,
			Three,
			Four,
			Special,
		}

        public string requestSpriteName {
            get {
                return requestType.ToString();
            }
        }
 
		public AudioClip audio;
		public Character.CharacterType speaker;

		public Request.RequestCategory requestCategory;
		public Request.RequestType requestType;

		public bool isMathematical;
		public bool isVisual;
		public bool isHard;

		public int mathematicalDifference;

		[HideInInspector]
		public int temp_lowernum;

		[HideInInspector]
		public int temp_uppernum;

		public Request(AudioClip clip)
		{
			audio = clip;
		}
		public Request(RequestCategory category, RequestType type)
		{
			requestCategory = category;
			requestType = type;
		}

		/// <summary>
		/// Copies everything except used, weight and the two hidden temp numbers, so a copy starts
		/// unused, with weight 10 and zeroed temps.
		/// </summary>
		public Request(Request other) {
			audio = other.audio;
			speaker = other.speaker;

			requestCategory = other.requestCategory;
			requestType = other.requestType;

			isMathematical = other.isMathematical;
			isVisual = other.isVisual;
			isHard = other.isHard;

			mathematicalDifference = other.mathematicalDifference;

			inspectorIdentifier = other.inspectorIdentifier;
		}

		/// <summary>
		/// Special, or any value not listed, yields an empty string.
		/// </summary>
		public static string GetRequestLocalization(Request.RequestType request)
		{
			switch (request)
			{
			case RequestType.Flashlight:
				return "R_Flashlight";
			case RequestType.Gun:
				return "R_Gun";
			case RequestType.Medkit:
				return "R_Medkit";
			case RequestType.Wood:
				return "R_Wood";
			case RequestType.Blue:
				return "R_Blue";
			case RequestType.Green:
				return "R_Green";
			case RequestType.Red:
				return "R_Red";
			case RequestType.Yellow:
				return "R_Yellow";
			case RequestType.One:
				return "R_One";
			case RequestType.Two:
				return "R_Two";
			case RequestType.Three:
				return "R_Three";
			case RequestType.Four:
				return "R_Four";
			}
			return string.Empty;
		}
	}

	[Serializable]
	public class Round
	{
		public Location.LocationType location;
		public int turn = 1;
		int totalTurns;

		public Round(Location.LocationType location, int totalTurns)
		{
			this.totalTurns = totalTurns;
			this.location = location;
		}
		/// <summary>
		/// Turns count from 1; when totalTurns is 1 the only turn is both first and last, and once
		/// turn passes totalTurns IsLastTurn is false again.
		/// </summary>
		public bool IsFirstTurn { get { return turn == 1; } }
		public bool IsLastTurn { get { return turn == totalTurns; } }
		public void NextTurn()
		{
			turn++;
		}
	}

    public enum Difficulty { Easy = 0, Medium = 1, Hard = 2 }

	// Game Data
	[Header("Loaded Data")]
	public List<Location> allLocations;
	public List<Character> allCharacters;
	public List<Request> allRequests;

	// Game settings
	[Header("Game Options")]
	public bool allowVisualRequests = false;
	public bool isPlaying = false;

    public Difficulty difficulty;

    /// <summary>
    /// Speed makes GenerateRandomNarrative use speed-mode lines, and intros only happen in Regular.
    /// </summary>
    public enum RequestConfig { Regular = 0, Speed = 1, Visual = 2 }
	public RequestConfig requestConfig = RequestConfig.Regular;

	public int totalRounds;
	public int totalTurns;
    // Game Data
    [Header("Game Data")]
    public List<Character> gameCharacters;
    public List<Character> aliveCharacters;
    public List<Character> deadCharacters;
    public List<Character> winningCharacters;
	private List<Round> rounds = new List<Round>();

	public Round CurrentRound {
		get {
			// Throws ArgumentOutOfRangeException until NextRound has added a round, because the
			// index is then -1.
			return rounds[rounds.Count - 1];
		}
	}

	public Location CurrentLocation {
		get {
			// Null when no entry in allLocations has the round's type.
			return GetLocation(CurrentRound.location);
		}
	}

	public int CurrentRoundNum {
		get { return rounds.Count; }
	}
	public int CurrentTurnNum {
		get { return CurrentRound.turn; }
	}

	public Character GetReporterCharacter {
		get {
			return GetCharacter(Character.CharacterType.Reporter);
		}
	}

	public bool IsSoleSurviour {
		get {
			// Also true when nobody is alive, so any narrative picked while the Reporter is active
			// must have soleSurvivor set.
			return aliveCharacters.Count <= 1;
		}
	}

	public bool IsReporterActive {
		get {
			return aliveCharacters.Count == 0;
		}
	}

    // Resets the game data and adds the given Characters to the game as alive
	public void StartGame(List<Character> characters)
	{
        // Reset Variables and Game Data
		isPlaying = true;
		rounds.Clear();
        gameCharacters.Clear();
        aliveCharacters.Clear();
        deadCharacters.Clear();
		
        // Add characters from the All list to the Game and Alive lists
        foreach (Character c in allCharacters) {
			// Walking allCharacters keeps the game lists in that order, not the argument's order.
			// Characters left out keep whatever IsAlive and scores they had. Contains compares
			// references.
			if (characters.Contains(c)) {
                gameCharacters.Add(c);
                aliveCharacters.Add(c);
				c.IsAlive = true;
                c.ResetScore();
            }
		}

        // Analytics info about the game
        Analytics.CustomEvent("gameStart",
                              new Dictionary<string, object> {
                                  { "gameDifficulty", difficulty },
                                  { "gamePlayers", gameCharacters.Count },
                                  { "gameConfig", requestConfig },
                                  { "allowVisualRequest", allowVisualRequests},
                              });
        foreach (Character c in gameCharacters)
        {
		    Analytics.CustomEvent("characterChoices",
				    new Dictionary<string, object> {
					    { "character", c.characterType }
				    });
        }
		// Locations are reset once per game, while NextRound resets requests and narratives every
		// round.
		allLocations.ResetUsed();
	}

	public void NextRound()
	{
        // Deaths are settled first, so only the survivors get their request and narrative lists
        // reset.
        TurnAliveCharactersIntoZombiesIfNotAlive();
        aliveCharacters.ForEach(x => {
            x.requests.ResetUsed();
        });
        aliveCharacters.ForEach(x => {
            x.narratives.ResetUsed();
        });
        allRequests.ResetUsed();
		// The round keeps only the location's type, and CurrentLocation later finds the first
		// entry with that type. totalTurns is read now, so changing it later doesn't affect this
		// round.
		rounds.Add(new Round(allLocations.GetWeightedRandomUnused().type, totalTurns));
	}

	public void TurnAliveCharactersIntoZombiesIfNotAlive ()
	{
		if (aliveCharacters.Count == 0)
			return;

        // Builds a new list instead of removing inside the foreach, which would throw.
        // aliveCharacters then points at the new list, so any other holder of the old list doesn't
        // see the change.
        List<Character> stillAliveCharacters = new List<Character>();
        foreach (Character c in aliveCharacters) {
            if (!(c.IsAlive)) {
                deadCharacters.Add(c);
            }
            else {
                stillAliveCharacters.Add(c);
            }
        }
        aliveCharacters = stillAliveCharacters;
	}

	public Request GenerateRandomRequest()
	{
		// The global request list picks the category and type; the speaking character then
		// supplies its own line for that pair, retyping a Special one.
		var requestType = allRequests.GetWeightedRandomUnused();
		var character = GetRandomAliveCharacterOrReporter();

		// Only Hard difficulty lets hard requests through.
		bool allowHard = difficulty == Difficulty.Hard;
		return character.GetRequest(requestType.requestCategory, requestType.requestType, allowVisualRequests, allowHard);
	}

	public Narrative GenerateRandomIntro(Character.CharacterType requestingCharacterType)
	{
		// Intros happen only on a round's first turn, with someone alive, in Regular mode.
		if (!CurrentRound.IsFirstTurn || IsReporterActive || requestConfig != RequestConfig.Regular)
			return null;

		var activeCharacter = GetCharacter(requestingCharacterType);
		// If no other character comes back, the requester speaks its own intro; otherwise the
		// other character speaks and leads with the requester's name.
		var otherCharacter = aliveCharacters.GetWeightedRandomAny(activeCharacter);
		Narrative narrative = null;
		if (otherCharacter != null) {
            narrative = GetNarrativeUsingCurrentLocation(otherCharacter, Narrative.Timing.Intro);
            // This replaces any lead character set inside GetNarrativeUsingCurrentLocation.
            if (narrative != null)
                narrative.leadWithCharacter = requestingCharacterType;
		}
		else
            narrative = GetNarrativeUsingCurrentLocation(activeCharacter, Narrative.Timing.Intro);

		return narrative;
	}
    
    public Narrative GenerateRandomNarrative(Character.CharacterType characterType)
	{
		var character = GetCharacter(characterType);

		if (requestConfig == RequestConfig.Speed)
			return character.GetSpeedModeNarrative();

		// First is checked before Last, so a one-turn round uses First lines.
		if (CurrentRound.IsFirstTurn)
			return GetNarrativeUsingCurrentLocation(character, Narrative.Timing.First);
		else if (CurrentRound.IsLastTurn)
			return GetNarrativeUsingCurrentLocation(character, Narrative.Timing.Last);
		else
			return GetNarrativeUsingCurrentLocation(character, Narrative.Timing.Middle);
	}

	public Narrative GenerateRandomWrapUp()
    {
		if (!CurrentRound.IsLastTurn)
			return null;

		var character = GetRandomAliveCharacterOrReporter();
		return GetNarrativeUsingCurrentLocation(character, Narrative.Timing.WrapUp);
	}

	Narrative GetNarrativeUsingCurrentLocation(Character character, Narrative.Timing timing)
    {
		// The sole-survivor filter follows the alive count, not the speaking character.
		var narrative = character.GetNarrative(CurrentRound.location, timing, IsSoleSurviour);
        if ((narrative != null) && narrative.leadWithName)
        {
            // Writes onto the shared Narrative, so the chosen name stays on it after this call.
            narrative.leadWithCharacter = aliveCharacters.GetWeightedRandomAny(character).characterType;
        }
        return narrative;
	}

    // Used to determine which character to pull from to act as an interlocutor
	Character GetRandomAliveCharacterOrReporter(Character exclude = null)
    {
		// exclude is only passed on when someone is alive.
		if (IsReporterActive)
			return GetCharacter(Character.CharacterType.Reporter);
		else
			return aliveCharacters.GetWeightedRandomUnused(exclude);
	}

	public Character GetCharacter(Character.CharacterType type)
    {
		// Indexes by enum value, so allCharacters needs CharacterType order and at least seven
		// entries to reach Reporter.
		return allCharacters[(int)type];
	}

	public Location GetLocation(Location.LocationType type)
    {
		foreach (var location in allLocations) {
			if (location.type == type)
				return location;
		}
		return null;
	}

    public void CalculateWinners() {
        // Ranks the survivors, or the dead when nobody survived; if both lists are empty the
        // winners list ends up empty.
        List<Character> who = aliveCharacters;
        if (aliveCharacters.Count == 0) {
            who = deadCharacters;
        }
        winningCharacters.Clear();
        Character champion = null;
        // A higher FinalScore takes the lead, an equal score with more supply cards takes it, and
        // a full tie joins the winners. With A at 19 points and 2 cards, and B and C at 19 and 3,
        // B and C win.
        foreach (Character c in who) {
            if (champion != null) {
                if (c.FinalScore > champion.FinalScore) {
                    winningCharacters.Clear();
                    winningCharacters.Add(c);
                    champion = c;
                }
                else if (c.FinalScore == champion.FinalScore) {
                    if (c.scoreSupplyCards > champion.scoreSupplyCards) {
                        winningCharacters.Clear();
                        winningCharacters.Add(c);
                        champion = c;
                    }
                    else if (c.scoreSupplyCards == champion.scoreSupplyCards) {
                        winningCharacters.Add(c);
                    }
                }
            }
            else {
                winningCharacters.Add(c);
                champion = c;
            }
        }
    }
}
