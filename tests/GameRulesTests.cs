/*
 * Unit checks of game rules on ZombieSlamGame and its nested Request, Narrative, Character and
 * Round types, mostly built by hand rather than through the UI. Three small builders make a
 * weighted request, a narrative with location, timing and sole-survivor flag, and a character with
 * scores. The tests cover the first round's draws, weighted picking of unused items, request and
 * narrative filtering, moving the dead to the zombie list, winner scoring with supply-card
 * tiebreaks, and first and last turn detection.
 */
using System.Collections.Generic;
using Xunit;
using static ZombieSlamGame;

public class GameRulesTests
{
    /// <summary>
    /// The default weight of 10 makes the request drawable; passing 0 gives one the weighted draw
    /// never picks.
    /// </summary>
    static Request Req(Request.RequestCategory category, Request.RequestType type, int weight = 10)
    {
        return new Request(category, type) { weight = weight };
    }

    static Narrative Nar(Location.LocationType location, Narrative.Timing timing, bool sole)
    {
        // Sets only the fields GetNarrative filters on, constructing with null.
        return new Narrative(null) { location = location, timing = timing, soleSurvivor = sole };
    }

    static Character Scored(int backpacks, int tokens, int supply)
    {
        return new Character { scoreBackpacks = backpacks, scoreTokens = tokens, scoreSupplyCards = supply };
    }

    [Fact]
    public void FirstRound_DrawsLocationAndARequestAndFirstNarrativeFromTheCast()
    {
        var game = new Played().Game;
        // Casts the three characters after the first one in allCharacters.
        var cast = game.allCharacters.GetRange(1, 3);
        game.StartGame(cast);
        Assert.Equal(cast, game.aliveCharacters);

        // After NextRound a location is set and round 1 is current, which the request and
        // narrative draws below rely on.
        game.NextRound();
        Assert.NotNull(game.CurrentLocation);
        Assert.Equal(1, game.CurrentRoundNum);

        var request = game.GenerateRandomRequest();
        Assert.Contains(game.aliveCharacters, c => c.characterType == request.speaker);

        // The narrative is drawn for the request's speaker, and on the first turn it carries First
        // timing.
        var narrative = game.GenerateRandomNarrative(request.speaker);
        Assert.Equal(request.speaker, narrative.speaker);
        Assert.Equal(Narrative.Timing.First, narrative.timing);
    }

    [Fact]
    public void WeightedDraw_SkipsZeroWeightAndExcluded_RefillsWhenAllUsed_NullWhenNothingWeighted()
    {
        var a = Req(Request.RequestCategory.Colour, Request.RequestType.Blue);
        var zero = Req(Request.RequestCategory.Colour, Request.RequestType.Red, 0);
        var b = Req(Request.RequestCategory.Colour, Request.RequestType.Green);
        var list = new List<Request> { a, zero, b };

        // With zero weighted at 0 and b excluded, a is the only candidate. It keeps being returned
        // on every draw even after the first draw marks it used.
        for (int i = 0; i < 10; i++)
            Assert.Same(a, list.GetWeightedRandomUnused(b));

        a.used = false;
        // From a fresh state, two draws return a and b once each and mark both used.
        var first = list.GetWeightedRandomUnused();
        var second = list.GetWeightedRandomUnused();
        Assert.Equal(new HashSet<Request> { a, b }, new HashSet<Request> { first, second });
        Assert.True(a.used && b.used);

        // Once every weighted item is used, the next draw clears the flags and picks again, so
        // only the new pick ends up marked.
        var third = list.GetWeightedRandomUnused();
        Assert.True(third == a || third == b);
        Assert.Equal(new[] { third }, list.FindAll(r => r.used));

        // Null comes back when nothing has weight, or when the only weighted item is excluded.
        Assert.Null(new List<Request> { zero }.GetWeightedRandomUnused());
        Assert.Null(new List<Request> { a, zero }.GetWeightedRandomUnused(a));
    }

    [Fact]
    public void GetRequest_FiltersCategoryTypeVisualHard_AndCopiesSpecialWithAskedType()
    {
        var blue = Req(Request.RequestCategory.Colour, Request.RequestType.Blue);
        var visualGreen = Req(Request.RequestCategory.Colour, Request.RequestType.Green);
        visualGreen.isVisual = true;
        var hardYellow = Req(Request.RequestCategory.Colour, Request.RequestType.Yellow);
        hardYellow.isHard = true;
        var special = Req(Request.RequestCategory.Item, Request.RequestType.Special);
        var cole = new Character { characterType = Character.CharacterType.Cole };
        cole.requests.AddRange(new[] { blue, visualGreen, hardYellow, special });

        // The two trailing flags gate visual and hard requests: visualGreen is found only with the
        // first flag true, and hardYellow only with the second flag true.
        Assert.Same(blue, cole.GetRequest(Request.RequestCategory.Colour, Request.RequestType.Blue, false, false));
        // A type with no matching request gives null whatever the flags.
        Assert.Null(cole.GetRequest(Request.RequestCategory.Colour, Request.RequestType.Red, true, true));
        Assert.Null(cole.GetRequest(Request.RequestCategory.Colour, Request.RequestType.Green, false, true));
        Assert.Same(visualGreen, cole.GetRequest(Request.RequestCategory.Colour, Request.RequestType.Green, true, false));
        Assert.Null(cole.GetRequest(Request.RequestCategory.Colour, Request.RequestType.Yellow, true, false));
        Assert.Same(hardYellow, cole.GetRequest(Request.RequestCategory.Colour, Request.RequestType.Yellow, false, true));

        // No Medkit request exists, so the Item-category Special request is copied. The copy gets
        // Medkit type and Cole as speaker, and the original keeps Special.
        var copy = cole.GetRequest(Request.RequestCategory.Item, Request.RequestType.Medkit, false, false);
        Assert.NotSame(special, copy);
        Assert.Equal(Request.RequestType.Medkit, copy.requestType);
        Assert.Equal(Request.RequestCategory.Item, copy.requestCategory);
        Assert.Equal(Character.CharacterType.Cole, copy.speaker);
        Assert.Equal(Request.RequestType.Special, special.requestType);
    }

    [Fact]
    public void GetNarrative_FiltersLocationFlagsTimingAndSoleSurvivor()
    {
        var hospital = Nar(Location.LocationType.Hospital, Narrative.Timing.First, false);
        var anyLast = Nar(Location.LocationType.Any, Narrative.Timing.Last, false);
        var alone = Nar(Location.LocationType.Any, Narrative.Timing.Middle, true);
        var c = new Character();
        c.narratives.AddRange(new[] { hospital, anyLast, alone });

        // House/First finds nothing, because the only First narrative is tied to Hospital.
        Assert.Null(c.GetNarrative(Location.LocationType.House, Narrative.Timing.First, false));
        Assert.Same(hospital, c.GetNarrative(Location.LocationType.Hospital, Narrative.Timing.First, false));
        // A narrative with location Any matches House.
        Assert.Same(anyLast, c.GetNarrative(Location.LocationType.House, Narrative.Timing.Last, false));
        // The only Middle narrative is for a sole survivor, so asking with sole false returns
        // null.
        Assert.Null(c.GetNarrative(Location.LocationType.Hospital, Narrative.Timing.Middle, false));
        // With sole true, the sole-survivor narrative matches at any location.
        Assert.Same(alone, c.GetNarrative(Location.LocationType.GasStation, Narrative.Timing.Middle, true));
        // anyLast fits House and Last, but it is not a sole-survivor narrative, so asking with
        // sole true excludes it.
        Assert.Null(c.GetNarrative(Location.LocationType.House, Narrative.Timing.Last, true));
    }

    [Fact]
    public void TurnIntoZombies_MovesTheDead_AndLeavesListsWhenNobodyIsAlive()
    {
        var living = new Character { IsAlive = true };
        var bitten = new Character { IsAlive = false };
        var game = new ZombieSlamGame { aliveCharacters = new List<Character> { living, bitten }, deadCharacters = new List<Character>() };

        // Only the character with IsAlive false moves to deadCharacters.
        game.TurnAliveCharactersIntoZombiesIfNotAlive();
        Assert.Equal(new[] { living }, game.aliveCharacters);
        Assert.Equal(new[] { bitten }, game.deadCharacters);

        var nobody = new List<Character>();
        game.aliveCharacters = nobody;
        // An empty alive list stays empty, and the dead list keeps its one entry.
        game.TurnAliveCharactersIntoZombiesIfNotAlive();
        Assert.Empty(nobody);
        Assert.Equal(new[] { bitten }, game.deadCharacters);
    }

    [Fact]
    public void CalculateWinners_ScoresBackpacksAndTokens_SupplyBreaksTies_JudgesDeadWhenNoneSurvive()
    {
        var tokensOnly = Scored(0, 12, 9);
        var a = Scored(2, 3, 1);
        var b = Scored(1, 8, 2);
        var game = new ZombieSlamGame
        {
            aliveCharacters = new List<Character> { tokensOnly, a, b },
            deadCharacters = new List<Character>(),
            winningCharacters = new List<Character>(),
        };

        game.CalculateWinners();
        // 13 = 2 backpacks × 5 + 3 tokens, and b reaches the same 1 × 5 + 8. The tie goes to b's 2
        // supply cards over a's 1.
        Assert.Equal(13, a.FinalScore);
        Assert.Equal(new[] { b }, game.winningCharacters);

        b.scoreSupplyCards = 1;
        game.CalculateWinners();
        // Equal supply cards leave both tied characters as winners, in list order.
        Assert.Equal(new[] { a, b }, game.winningCharacters);

        game.deadCharacters = game.aliveCharacters;
        game.aliveCharacters = new List<Character>();
        a.scoreTokens = 4;
        game.CalculateWinners();
        // With no survivors, the dead are judged instead: a's 4 tokens give 14, beating b's 13.
        Assert.Equal(new[] { a }, game.winningCharacters);
    }

    [Fact]
    public void Round_FirstTurnIsOne_LastTurnIsTotalTurns()
    {
        // A three-turn round starts on turn 1 and is last after two NextTurn calls.
        var round = new Round(Location.LocationType.House, 3);
        Assert.True(round.IsFirstTurn);
        Assert.False(round.IsLastTurn);
        round.NextTurn();
        Assert.False(round.IsFirstTurn || round.IsLastTurn);
        round.NextTurn();
        Assert.True(round.IsLastTurn);
        Assert.False(round.IsFirstTurn);
    }
}
