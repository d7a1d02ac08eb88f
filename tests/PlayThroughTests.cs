/*
 * Plays whole sessions by tapping named buttons in order, then checks the text each tap sequence
 * returns and the game and view state afterwards. Start takes the title screen through settings
 * and character picks to the first ready overlay. Round, AtScoring and small builders for
 * breadcrumb dots, score counters and speaker names keep the tests short. The tests follow games
 * through regular, speed and visual turns, reckoning, turned-zombie and zombie-instruction
 * screens, Reporter rounds with no survivors, scoring prompts, winners and credits. A few tests
 * set view fields directly to reach edge cases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static ZombieSlamGame;

public class PlayThroughTests
{
    /// <summary>
    /// Tap names are "Screen Method"; each scoring counter action is appended to Cs.
    /// </summary>
    const string Hand = "CommonOverlay HandButtonPressed", Fwd = "CommonOverlay ForwardButtonPressed", Back = "CommonOverlay BackButtonPressed",
        Go = "ReadyOverlay StartRoundButtonPressed", Skip = "ReckoningScreen SkipButtonPressed", Menu = "CommonOverlay MenuButtonPressed",
        Yes = "ConfirmationOverlay ConfirmButtonPressed", No = "ConfirmationOverlay CancelButtonPressed", Cs = "CharacterScoringView ";

    string shown;

    // From the title to the first ready overlay; shown keeps what that printed.
    Played Start(string settings, int turns, params string[] names)
    {
        var p = new Played();
        // Set before the first tap, so the ready overlay shows "Turn t of turns".
        p.Game.totalTurns = turns;
        p.Tap("TitleScreen StartButtonPressed");
        // Each settings word becomes a button name; "Medium Regular" taps MediumButtonPressed,
        // then RegularButtonPressed.
        foreach (var s in settings.Split(' '))
            p.Tap("SettingsScreen " + s + "ButtonPressed");
        p.Tap(Fwd);
        p.Tap(names);
        shown = p.Tap(Hand, Hand);
        return p;
    }

    static void Round(Played p)
    {
        // One Go and one Hand per turn play every turn of the current round.
        for (int t = 0; t < p.Game.totalTurns; t++)
            p.Tap(Go, Hand);
    }

    /// <summary>
    /// Crumbs(3, 1) gives n grey dots with the one at index 1 white: label "[969696FF].[-]
    /// [ffffff].[-] [969696FF].[-]".
    /// </summary>
    static string Crumbs(int n, int at) => "label \"" + string.Join(" ", Enumerable.Range(0, n).Select(i => i == at ? "[ffffff].[-]" : "[969696FF].[-]")) + "\"";

    /// <summary>
    /// Expects the backpack, token and supply labels on consecutive ScoringScreen lines.
    /// </summary>
    static string Counts(int backpacks, int tokens, int supply) => "label \"" + backpacks + "\"\n  ScoringScreen label \"" + tokens + "\"\n  ScoringScreen label \"" + supply + "\"";

    /// <summary>
    /// Keeps the text from the last line starting with "&gt; " onward.
    /// </summary>
    static string End(string s) => s.Substring(s.LastIndexOf("\n> ") + 1);

    static string Bonus(Played p) => Localization.Get(Request.GetRequestLocalization(p.Game.CurrentLocation.bonusItem));

    /// <summary>
    /// Returns the word after "voice: " that precedes what; a failed match yields an empty string.
    /// </summary>
    static string Speaker(string s, string what) => Regex.Match(s, @"voice: (\w+) " + what).Groups[1].Value;

    /// <summary>
    /// Reads private fields by name: the game screen's zombieHoard, then that hoard's mAllSprites.
    /// </summary>
    static List<UISprite> Hoarded(Played p) => Played.Field<List<UISprite>>(Played.Field<Hoard>(p.View.gameScreen, "zombieHoard"), "mAllSprites");

    [Fact]
    public void RegularTurnsPlayHoardIntroNarrativeRequestThenWrapUp()
    {
        // Seven turns cover every groan band: 1 groan on turns 1–3, 2 on turns 4–6, 3 on turn 7.
        var p = Start("Medium Regular", 7, "Ally", "Barbara", "Cole");
        string loc = p.Game.CurrentLocation.type.ToString(), ready = shown, midTurnTap = null;
        for (int t = 1; t <= 7; t++)
        {
            Assert.Contains("ReadyOverlay label \"Turn " + t + " of 7\"", ready);
            string s;
            if (t == 1)
            {
                // Turn 1 starts from code and runs 20 frames, so the Hand tap lands mid-turn. That
                // tap's blocked-input message is checked at the end.
                p.View.readyOverlay.StartRoundButtonPressed();
                for (int f = 0; f < 20; f++)
                    EngineLoop.RunFrame(Session.FrameTime);
                s = midTurnTap = p.Tap(Hand);
            }
            else
                s = p.Tap(Go);
            Assert.Contains("animation waveAnimation: Forward", s);
            Assert.Contains("animation waveAnimation: Backward", s);
            // The hoard gains exactly one sprite per turn.
            Assert.Equal(t, Hoarded(p).Count);
            Assert.Equal(t > 6 ? 3 : t > 3 ? 2 : 1, Regex.Matches(s, "sound: Zombie groan").Count);
            string asker = Speaker(s, "asks for");
            // The narrative comes from the asker: First timing on turn 1, Last on turn 7, Middle
            // otherwise.
            Assert.Equal(asker, Speaker(s, t == 1 ? "First" : t == 7 ? "Last" : "Middle"));
            // The intro plays only on turn 1, spoken by someone other than the asker.
            Assert.Equal(t == 1, s.Contains(" Intro"));
            if (t == 1)
                Assert.NotEqual(asker, Speaker(s, "Intro"));
            // The location narration mix starts before the request is voiced, and the location mix
            // comes after the narration.
            int narration = s.IndexOf("mixer Mixer: " + loc + " narration");
            Assert.InRange(narration, 0, s.IndexOf("voice: " + asker + " asks for"));
            Assert.True(s.IndexOf("mixer Mixer: " + loc + " location") > narration);
            var request = p.View.requestedOverlay.request;
            Assert.Equal("RequestedOverlay", p.Overlay);
            Assert.Contains("RequestedOverlay sprite " + request.requestType, s);
            Assert.Contains("RequestedOverlay label \"" + Localization.Get(Request.GetRequestLocalization(request.requestType)) + "\"", s);
            // The shake object is back at rest once the turn has played.
            Assert.Equal(Vector3.zero, p.View.shake.transform.localPosition);
            if (t == 7)
            {
                // The wrap-up goes to someone other than the last requester, and names a survivor.
                p.Game.GetCharacter(Enum.Parse<Character.CharacterType>(asker)).weight = 0;
                // Only wrap-up narratives that do not lead with a name are zeroed, so the wrap-up
                // drawn is one that leads with a name.
                foreach (var n in p.Game.allCharacters.SelectMany(c => c.narratives))
                    n.weight = n.timing == Narrative.Timing.WrapUp && !n.leadWithName ? 0 : n.weight;
            }
            ready = p.Tap(Hand);
        }
        Assert.Contains("mixer Mixer: " + loc + " wrap-up", ready);
        // The backreference requires the same speaker to say a one-word name and then give the
        // WrapUp narrative.
        Assert.Matches(@"voice: (\w+) says \w+\n\s+[\d.]+s voice: \1 WrapUp to a survivor", ready);
        Assert.Equal("ReckoningScreen", p.Screen);
        Assert.Contains("ignored: input is blocked", midTurnTap);
    }

    [Fact]
    public void SpeedAndVisualTurns()
    {
        var p = Start("Easy Speed", 3, "Ally", "Barbara");
        // Easy shows the end-of-day bonus on the ready overlay; Hard does not.
        Assert.Contains("ReadyOverlay label \"End of day bonus: " + Bonus(p) + "\"", shown);
        string s = p.Tap(Go);
        // A speed turn voices a quick or hurry line immediately before the same speaker's request,
        // with no intro and no groan.
        Assert.Matches(@"voice: (\w+) (quick|hurry)\n\s+[\d.]+s voice: \1 asks for", s);
        Assert.DoesNotContain("Intro", s);
        Assert.DoesNotContain("Zombie groan", s);

        p = Start("Hard VisualOnly", 3, "Ally", "Barbara");
        Assert.DoesNotContain("End of day", shown);
        // With every narrative cleared, the visual turn has no voice at all.
        foreach (var c in p.Game.allCharacters)
            c.narratives.Clear();
        s = p.Tap(Go);
        Assert.DoesNotContain("voice:", s);
        // The dots count up one, two, three before the requested picture appears, in that order.
        int one = s.IndexOf("label \".\""), two = s.IndexOf("label \". .\""), three = s.IndexOf("label \". . .\"");
        int picture = s.IndexOf("saw GameScreen sprite " + p.View.requestedOverlay.request.requestType);
        Assert.True(0 <= one && one < two && two < three && three < picture, s);
        Assert.Contains("RequestedOverlay sprite " + p.View.requestedOverlay.request.requestType, s);
    }

    [Fact]
    public void ReporterAndNewsDeskTakeOverWhenNobodyIsAlive()
    {
        var p = Start("Medium Regular", 4, "Ally", "Barbara", "Cole", "Kansas");
        Round(p);
        // After the round, all four survivors are marked as turned, so the next round has nobody
        // alive and the Reporter leads.
        string s = p.Tap(Skip, "Ally", "Barbara", "Cole", "Kansas", Fwd, "ZombieInstructionScreen SkipButtonPressed");
        Assert.Contains("saw LocationIntroductionScreen sprite Reporter", s);
        string first = p.Tap(Hand, Go);
        // The news jingle plays before the Reporter speaks, on the first Reporter turn only.
        Assert.InRange(first.IndexOf("sound: News jingle"), 0, first.IndexOf("voice: Reporter"));
        Assert.DoesNotContain("waveAnimation", first);
        // Reporter turns show a clock time and add a hoard sprite with a Z name.
        Assert.Matches(@"saw GameScreen label ""\d{1,2}:\d\d [AP]M""", first);
        Assert.EndsWith("Z", Hoarded(p).Single().spriteName);
        for (int t = 2; t <= 4; t++)
        {
            s = p.Tap(Hand, Go);
            Assert.DoesNotContain("News jingle", s);
            Assert.Contains("voice: Reporter", s);
        }
        // Exactly three hoard sprites end in Z after the four Reporter turns.
        Assert.Equal(3, Hoarded(p).Count(x => x.spriteName.EndsWith("Z")));
        s = p.Tap(Hand);
        Assert.Contains("voice: Reporter WrapUp", s);
        Assert.DoesNotContain("waveAnimation", s);
        // Five forwards go through the reckoning steps to a screen showing menu, back and hand
        // buttons.
        s = p.Tap(Fwd, Fwd, Fwd, Fwd, Fwd);
        Assert.Contains("buttons: menu back hand;", s);
        p.Tap(Hand);
        Assert.Equal("LocationIntroductionScreen", p.Screen);
        p.Tap(Hand);
        Round(p);
        // Skipping after the last round's Reporter turns goes to scoring, starting on AllyZ's
        // page, the first of four.
        s = p.Tap(Skip);
        Assert.Equal("ScoringScreen", p.Screen);
        Assert.Contains("ScoringScreen sprite AllyZ", s);
        Assert.Contains(Crumbs(4, 0), s);
        // The ticker holds headlines 1 to 9, and the first Reporter turn already showed headline
        // 1.
        string ticker = Played.Field<NewsDesk>(p.View.gameScreen, "newsDesk").allLabels[0].label.text;
        for (int i = 1; i < 10; i++)
            Assert.Contains(Localization.Get("GS_News_" + i), ticker);
        Assert.Contains(Localization.Get("GS_News_1"), first);
    }

    [Fact]
    public void OutOfCardsFromRoundThreeAsksForConfirmation()
    {
        var p = Start("Medium Speed", 1, "Ally", "Barbara");
        // Rounds 1 and 2 never offer the out-of-cards button; it appears on round 3's ready
        // overlay.
        for (int r = 1; r <= 2; r++)
        {
            Assert.DoesNotContain("Out of cards?", shown);
            shown = p.Tap(Go, Hand, Skip, Hand, Hand);
        }
        Assert.Contains("ReadyOverlay label \"Out of cards?\"", shown);
        string s = p.Tap("ReadyOverlay RunOutOfCardsPressed");
        Assert.Equal("ConfirmationOverlay", p.Overlay);
        Assert.Contains("label \"Out of cards? The day ends now.\"", s);
        // Cancelling returns to the ready overlay. Confirming ends the day at the reckoning and
        // logs the round number.
        p.Tap(No);
        Assert.Equal("ReadyOverlay", p.Overlay);
        s = p.Tap("ReadyOverlay RunOutOfCardsPressed", Yes);
        Assert.Equal("ReckoningScreen", p.Screen);
        Assert.Contains("analytics: runOutOfCards {round=3}", s);
    }

    [Fact]
    public void ClosingTheMenuReturnsToTheReadyOrRequestedOverlay()
    {
        var p = Start("Medium Speed", 2, "Ally", "Barbara");
        p.Tap(Menu);
        Assert.Equal("MenuOverlay", p.Overlay);
        // Hiding the menu restores whichever overlay it covered: the ready overlay here, the
        // requested overlay after Go.
        Assert.Contains("ReadyOverlay label \"Turn 1 of 2\"", p.Tap("MenuOverlay Hide"));
        p.Tap(Go, Menu);
        Assert.Equal("MenuOverlay", p.Overlay);
        string s = p.Tap("MenuOverlay Hide");
        Assert.Equal("RequestedOverlay", p.Overlay);
        Assert.Contains("buttons: menu hand;", s);
    }

    [Fact]
    public void ReckoningStepsDependOnDifficulty()
    {
        foreach (var d in new[] { "Medium", "Hard", "Easy" })
        {
            var p = Start(d + " Speed", 1, "Ally", "Barbara");
            string s = p.Tap(Go, Hand), bonus = "label \"Remember the bonus: " + Bonus(p) + "\"";
            // Easy has five reckoning steps and the others six. Easy repeats the bonus reminder on
            // every step; the others show difficulty-specific text on the fifth step.
            int n = d == "Easy" ? 5 : 6;
            for (int i = 0; i < n; i++)
            {
                Assert.Contains(Crumbs(n, i), s);
                Assert.Equal(d == "Easy", s.Contains(bonus));
                if (i == 4 && d != "Easy")
                    Assert.Contains(Localization.Get("RES_Step5_" + d), s);
                s = p.Tap(Fwd);
            }
            Assert.Equal("TurnedZombieScreen", p.Screen);
        }
    }

    [Fact]
    public void TurnedZombieMarksSurvivorsAndRoutes()
    {
        var p = Start("Hard Speed", 1, "Ally", "Barbara", "Cole");
        var ally = p.Game.GetCharacter(Character.CharacterType.Ally);
        string s = p.Tap(Go, Hand, Skip);
        Assert.Equal("TurnedZombieScreen", p.Screen);
        foreach (var name in new[] { "Ally", "Barbara", "Cole" })
            Assert.Contains("TurnedZombieScreen sprite " + name + " ", s);
        // Tapping a survivor toggles them: marked shows a Z sprite and a forward button, unmarked
        // restores the sprite and the hand button.
        s = p.Tap("Ally");
        Assert.False(ally.IsAlive);
        Assert.Contains("TurnedZombieScreen sprite AllyZ", s);
        Assert.Contains("buttons: menu back forward;", s);
        s = p.Tap("Ally");
        Assert.True(ally.IsAlive);
        Assert.DoesNotContain("AllyZ", s);
        Assert.Contains("buttons: menu back hand;", s);
        // Back from the turned screen returns to the last of six reckoning steps, and Forward
        // shows Cole's mark kept.
        s = p.Tap("Cole", Back);
        Assert.Equal("ReckoningScreen", p.Screen);
        Assert.Contains(Crumbs(6, 5), s);
        Assert.Contains("TurnedZombieScreen sprite ColeZ", p.Tap(Fwd));
        p.Tap(Fwd);
        Assert.Equal("ZombieInstructionScreen", p.Screen);
        s = p.Tap("ZombieInstructionScreen SkipButtonPressed", Hand, Go, Hand, Skip);
        // Cole, turned in round 1, is no longer listed on round 2's turned screen.
        Assert.DoesNotContain("TurnedZombieScreen sprite Cole", s);
        Assert.Contains("title: \"Day 3 of 3\"", p.Tap(Hand));
    }

    [Fact]
    public void ZombieInstructionsStepThroughToTheNextRound()
    {
        var p = Start("Medium Speed", 1, "Ally", "Barbara", "Cole");
        // Turning Ally opens a three-step instruction sequence at step 0, with back and forward
        // buttons.
        string s = End(p.Tap(Go, Hand, Skip, "Ally", Fwd));
        Assert.Contains(Crumbs(3, 0), s);
        Assert.Contains("buttons: menu back forward;", s);
        p.Tap(Back);
        Assert.Equal("TurnedZombieScreen", p.Screen);
        s = End(p.Tap(Fwd, Fwd, Fwd));
        Assert.Contains(Crumbs(3, 2), s);
        Assert.Contains("buttons: menu back hand;", s);
        Assert.Contains("title: \"Day 2 of 3\"", p.Tap(Hand));
        // Turning Barbara in round 2 starts the instructions again at step 0, and skipping them
        // leaves Cole as the only survivor.
        Assert.Contains(Crumbs(3, 0), End(p.Tap(Hand, Go, Hand, Skip, "Barbara", Fwd)));
        p.Tap("ZombieInstructionScreen SkipButtonPressed");
        Assert.Equal("LocationIntroductionScreen", p.Screen);
        Assert.Equal("Cole", p.Game.aliveCharacters.Single().characterType.ToString());
    }

    [Fact]
    public void EndOfRoundLeadsToNextDayThenToTheSoleSurvivorsWin()
    {
        var p = Start("Medium Speed", 1, "Ally", "Barbara");
        // With nobody turned, each round ends on the next day's title.
        Assert.Contains("title: \"Day 2 of 3\"", p.Tap(Go, Hand, Skip, Hand));
        Assert.Contains("title: \"Day 3 of 3\"", p.Tap(Hand, Go, Hand, Skip, Hand));
        // Turning Ally in round 3 leaves Barbara, who is shown alone under the singular "Winner".
        string s = p.Tap(Hand, Go, Hand, Skip, "Ally", Fwd, "ZombieInstructionScreen SkipButtonPressed");
        Assert.Equal("WinnerScreen", p.Screen);
        Assert.Contains("WinnerScreen sprite Barbara\n", s);
        Assert.Contains("WinnerScreen label \"Winner\"", s);
    }

    Played AtScoring(params string[] names)
    {
        var p = Start("Medium Speed", 1, names);
        // Three one-turn rounds with nobody turned, then two Hand taps, end on the scoring screen.
        for (int r = 1; r <= 3; r++)
            p.Tap(Go, Hand, Skip, Hand, Hand);
        return p;
    }

    [Fact]
    public void ScoringHasAPagePerSurvivorWithCounters()
    {
        var p = AtScoring("Ally", "Barbara");
        Assert.Equal("ScoringScreen", p.Screen);
        // Backpack goes 0 → 2 → 1, tokens 0 → 1, and supply stays 0 when decreased from 0.
        string s = End(p.Tap(Cs + "IncreaseBackpack", Cs + "IncreaseBackpack", Cs + "DecreaseBackpack", Cs + "IncreaseTokens", Cs + "DecreaseSupply"));
        Assert.Contains(Counts(1, 1, 0), s);
        Assert.Contains(Crumbs(2, 0), s);
        Assert.Contains("ScoringScreen sprite Ally\n", s);
        s = p.Tap(Fwd);
        // A nonzero score moves to the next page without a confirmation overlay.
        Assert.Null(p.Overlay);
        Assert.Contains("ScoringScreen sprite Barbara\n", s);
        s = End(p.Tap(Cs + "IncreaseSupply", Cs + "DecreaseTokens", Cs + "IncreaseTokens"));
        Assert.Contains(Counts(0, 1, 1), s);
        p.Tap(Hand);
        Assert.Equal("WinnerScreen", p.Screen);
        // A later scoring, as in the next game, starts again at the first page.
        p.View.ShowScreen(p.View.scoringScreen);
        Assert.Contains(Crumbs(2, 0), End(p.Tap("")));
    }

    [Fact]
    public void WinnersByScoreAreRevealedThenCredits()
    {
        var p = AtScoring("Ally", "Barbara", "Cole");
        var tied = Enumerable.Repeat(Cs + "IncreaseTokens", 5).Concat(Enumerable.Repeat(Cs + "IncreaseSupply", 2));
        // Ally gets 1 backpack (5 points); Barbara and Cole each get 5 tokens and 2 supply cards.
        // All three tie on 5, and the supply cards decide.
        p.Tap(Cs + "IncreaseBackpack", Fwd);
        p.Tap(tied.Append(Fwd).ToArray());
        p.Tap(tied.ToArray());
        string s = p.Tap(Hand);
        int dark = s.IndexOf("saw WinnerScreen sprite Barbara #000000"), victory = s.IndexOf("sound: Victory");
        // The reveal stops the music, shows dark winner sprites, plays the victory sound and then
        // starts the winner music.
        Assert.True(s.IndexOf("music stopped") < dark && dark < victory && victory < s.IndexOf("music: Winner music"), s);
        Assert.Contains("saw WinnerScreen sprite Cole #000000", s);
        Assert.DoesNotContain("sprite Ally", s);
        Assert.Contains("WinnerScreen sprite Barbara\n", s);
        Assert.Contains("WinnerScreen sprite Cole\n", s);
        Assert.Contains("WinnerScreen label \"Winners\"", s);
        // Result labels show the name, the score and the supply-card count in brackets.
        Assert.Contains("WinnerScreen label \"Ally 5 [85C8FFFF](0)[-]\"", s);
        Assert.Contains("WinnerScreen label \"Cole 5 [85C8FFFF](2)[-]\"", s);
        p.Tap(Hand);
        Assert.Equal("CreditsScreen", p.Screen);
    }

    [Fact]
    public void SequenceOffsetBackAndForwardLimitsAndGoLastOnce()
    {
        var p = Start("Easy Speed", 1, "Ally", "Barbara");
        // An offset of 1 shortens the instruction sequence to two steps.
        p.View.zombieInstructionScreen.sequenceLastOffset = 1;
        Assert.Contains(Crumbs(5, 0), p.Tap(Go, Hand));
        // Back on the first reckoning step stays on the reckoning screen.
        p.View.reckoningScreen.BackButtonPressed();
        Assert.Equal("ReckoningScreen", p.Screen);
        // 4 forwards, 2 backs and 1 forward from step 0 land on step 3 of 5.
        Assert.Contains(Crumbs(5, 3), End(p.Tap(Fwd, Fwd, Fwd, Fwd, Back, Back, Fwd)));
        p.Tap(Fwd, Fwd);
        Assert.Equal("TurnedZombieScreen", p.Screen);
        Assert.Contains(Crumbs(5, 4), p.Tap(Back));
        string s = End(p.Tap(Fwd, "Ally", Fwd, Fwd));
        Assert.Contains(Crumbs(2, 1), s);
        Assert.Contains("buttons: menu back hand;", s);
        // An extra forward on the last instruction step does not advance, so one Back returns to
        // step 0.
        p.View.zombieInstructionScreen.ForwardButtonPressed();
        Assert.Contains(Crumbs(2, 0), p.Tap(Back));
        p.View.zombieInstructionScreen.sequenceLastOffset = 2;
        Assert.Contains("buttons: menu back hand;", End(p.Tap(Back, Fwd)));
        p.Tap(Hand, Hand);
        // The next round's reckoning starts again at step 0.
        Assert.Contains(Crumbs(5, 0), p.Tap(Go, Hand));
    }

    [Fact]
    public void HoardPartitionsCutsOffCustomSpritesAndSortsDepths()
    {
        var p = new Played();
        var hoard = Played.Field<Hoard>(p.View.gameScreen, "zombieHoard");
        var sorting = typeof(Hoard).GetField("sorting", BindingFlags.NonPublic | BindingFlags.Instance);
        var depths = new Dictionary<string, int[]>
        {
            { "Left", new[] { 6, 5, 4, 3, 2, 1, 0 } }, { "Middle", new[] { 3, 4, 5, 4, 0, 1, 0 } }, { "Right", new[] { 3, 4, 5, 6, 0, 1, 2 } },
        };
        foreach (var d in depths)
        {
            // Sets the private sorting mode by enum name through reflection before each layout.
            sorting.SetValue(hoard, Enum.Parse(sorting.FieldType, d.Key));
            // Seven sprites with three custom names yield 4 front and 3 back sprites. Only the
            // first two sprites take custom Z names; the rest are generic zombies.
            hoard.DisplaySprites(7, new List<string> { "AllyZ", "ColeZ", "SeanZ" }, 3, 2);
            Assert.Equal(4, Played.Field<List<UISprite>>(hoard, "mFrontSprites").Count);
            Assert.Equal(3, Played.Field<List<UISprite>>(hoard, "mBackSprites").Count);
            var all = Hoarded(p);
            Assert.True(all.Take(2).All(x => x.spriteName.EndsWith("Z")) && all.Skip(2).All(x => x.spriteName.StartsWith("zombie")));
            Assert.Equal(d.Value, all.Select(x => x.depth));
        }
    }

    [Fact]
    public void MathematicalRequestSpeaksTargetPlusDifferenceMinusDifference()
    {
        var p = Start("Medium Regular", 1, "Ally", "Barbara");
        // Only Four keeps any weight; character requests keep weight only when they are
        // mathematical Four. The difference is forced to 5 everywhere.
        foreach (var r in p.Game.allRequests)
            r.weight = r.requestType == Request.RequestType.Four ? 10 : 0;
        foreach (var r in p.Game.allCharacters.SelectMany(c => c.requests))
        {
            r.weight = r.isMathematical && r.requestType == Request.RequestType.Four ? 10 : 0;
            r.mathematicalDifference = 5;
        }
        string s = p.Tap(Go), who = Speaker(s, "asks for Four");
        // The target 4 plus the difference 5 is spoken as 9, then "minus", then 5, matching the "9
        // minus 5" label.
        Assert.Matches(who + @" asks for Four \(maths\)\n.*voice: " + who + @" says 9\n.*voice: " + who + @" says minus\n.*voice: " + who + " says 5\n", s);
        Assert.Contains("RequestedOverlay label \"9 minus 5\"", s);
        Assert.Equal(9, p.View.requestedOverlay.request.temp_lowernum);
        Assert.Equal(5, p.View.requestedOverlay.request.temp_uppernum);
    }

    [Fact]
    public void ZeroScoreAsksBeforeLeavingByForwardOrHand()
    {
        var p = AtScoring("Ally", "Barbara");
        // Leaving a page whose score is 0 by Forward asks for confirmation first.
        string s = p.Tap(Fwd);
        Assert.Equal("ConfirmationOverlay", p.Overlay);
        Assert.Contains("label \"This score is 0. Go on anyway?\"", s);
        // Cancelling stays on Ally's page, which shows only the menu and forward buttons.
        s = p.Tap(No);
        Assert.Contains("ScoringScreen sprite Ally\n", s);
        Assert.Contains("buttons: menu forward;", s);
        Assert.Contains("ScoringScreen sprite Barbara\n", p.Tap(Fwd, Yes));
        // The Hand button on the last page asks the same question. Confirming goes to the winner
        // screen.
        p.Tap(Hand);
        Assert.Equal("ConfirmationOverlay", p.Overlay);
        s = p.Tap(No);
        Assert.Contains("ScoringScreen sprite Barbara\n", s);
        Assert.Contains("buttons: menu back hand;", s);
        p.Tap(Hand, Yes);
        Assert.Equal("WinnerScreen", p.Screen);
    }
}
