/*
 * Checks the debug and tooling features by driving the game through Played: debug start-up, voice
 * tester browsing and playback, the font report and font changer, and the waveform texture. Each
 * test builds its own Played, taps named buttons and asserts on the text Tap returns or on view
 * state such as sprite names and texture pixels. The voice tester is reached either through the
 * debug flag or through repeated taps on the information screen's tester button. Its Wrap helper
 * is also called directly with negative and overflowing indices.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class DebugToolsTests
{
    [Fact]
    public void DebugStartsAMatchOfThreeWithOneZombieUnderTheVoiceTester()
    {
        // With debug on, the game opens on the game screen with the voice tester over it and a
        // one-round match already running, without the ready overlay.
        var p = new Played(debug: true);
        Assert.Equal("GameScreen", p.Screen);
        Assert.Equal("VoiceTester", p.Overlay);
        Assert.Equal(new[] { "Ally", "Barbara", "Cole" }, p.Game.gameCharacters.Select(c => c.characterType.ToString()));
        // Cole is in the cast but not in the alive list, so one of the three starts as the zombie.
        Assert.Equal(new[] { "Ally", "Barbara" }, p.Game.aliveCharacters.Select(c => c.characterType.ToString()));
        Assert.Equal(1, p.Game.totalRounds);
        Assert.Equal(1, p.Game.CurrentRoundNum);
        Assert.DoesNotContain("ReadyOverlay", p.Startup);
        Assert.Contains("VoiceTester label \"Ally First\"", p.Startup);
    }

    [Fact]
    public void VoiceTesterBrowsesWrapsAndPlays()
    {
        var p = new Played();
        p.Tap("TitleScreen InformationButtonPressed");
        // Nine taps leave the information screen in place; only the tenth opens the tester.
        for (int i = 0; i < 9; i++)
            p.Tap("InformationScreen ShowTester");
        Assert.Equal("InformationScreen", p.Overlay);
        p.Tap("InformationScreen ShowTester");
        Assert.Equal("VoiceTester", p.Overlay);

        // Stepping to narrative 2 of 15 and playing it voices Ally saying a name, then Ally's
        // First narrative addressed to a survivor.
        string s = p.Tap("VoiceTester IncreaseNarrative", "playNarrative");
        Assert.Contains("label \"2/15\"", s);
        Assert.Matches(@"voice: Ally says Barbara\n.*voice: Ally First to a survivor\n", s);

        // The four decreases wrap the request index 1 → 43 → 42 → 41 → 40. Request 40 is a maths
        // request with difference 3, voiced on selection as a number, "minus", then 3. The
        // trailing [^>]* keeps the match inside the last tap's output.
        s = p.Tap("playNarrative", "playRequest", "VoiceTester DecreaseRequest", "VoiceTester DecreaseRequest",
            "VoiceTester DecreaseRequest", "VoiceTester DecreaseRequest");
        Assert.Contains("label \"40/43\"", s);
        Assert.Contains("label \"True (3)\"", s);
        var m = Regex.Match(s, @"voice: Ally asks for \w+ \(maths\)\n.*voice: Ally says (\d)\n.*voice: Ally says minus\n.*voice: Ally says 3\n[^>]*$");
        Assert.True(m.Success, s);
        // Only the range of the spoken first number is checked, not its exact value.
        Assert.InRange(int.Parse(m.Groups[1].Value), 4, 7);
        // Four increases from 40 wrap 41, 42, 43, 1. Only the text after the last '>' is searched,
        // so earlier labels cannot satisfy the check.
        s = p.Tap("VoiceTester IncreaseRequest", "VoiceTester IncreaseRequest", "VoiceTester IncreaseRequest", "VoiceTester IncreaseRequest");
        Assert.Contains("label \"1/43\"", s.Substring(s.LastIndexOf('>')));

        var t = p.View.voiceTester;
        // Stepping back from the starting speaker wraps round to the Reporter.
        p.Tap("VoiceTester DecreasePlayer");
        Assert.Equal("Reporter", t.speakerSprite.spriteName);
        // For each of the next seven speakers, six steps in either direction must never show the
        // speaker or the Reporter as the other sprite, and must visit at least five different
        // others.
        for (int speaker = 0; speaker < 7; speaker++)
        {
            p.Tap("VoiceTester IncreasePlayer");
            foreach (var step in new[] { "VoiceTester IncreaseOther", "VoiceTester DecreaseOther" })
            {
                var others = new HashSet<string>();
                for (int i = 0; i < 6; i++)
                {
                    p.Tap(step);
                    Assert.NotEqual(t.speakerSprite.spriteName, t.otherSprite.spriteName);
                    Assert.NotEqual("Reporter", t.otherSprite.spriteName);
                    others.Add(t.otherSprite.spriteName);
                }
                Assert.True(others.Count >= 5, t.speakerSprite.spriteName + " " + step + ": " + string.Join(",", others));
            }
        }
    }

    [Fact]
    public void FixFontsReportsFontUsageAndMissingBitmapFonts()
    {
        var p = new Played();
        var labels = p.View.GetComponentsInChildren<UILabel>(true);
        var odd = labels.First(l => l.name == "websiteLabel");
        // Makes websiteLabel Arial and italic, and gives creditsLabel size 30, so the report has
        // an unusual font, a style flag and an oversized label to list.
        odd.trueTypeFont = new Font { fontNames = new[] { "Arial" } };
        odd.fontStyle = FontStyle.Italic;
        labels.First(l => l.name == "creditsLabel").fontSize = 30;
        // Counted after the changes, so the report's "other" heading must give this exact number
        // of PT Sans labels and a maximum size of 30.
        int ptSans = labels.Count(l => l.trueTypeFont.fontNames[0] == "PT Sans");

        string s = p.Tap("FixFonts FontUsage");
        Assert.Contains("log: oops websiteLabel\n", s);
        Assert.Contains("log: i: websiteLabel\n", s);
        Assert.Contains("log: b: turnLabel\n", s);
        Assert.Contains("Bebas 2 max: 48\n", s);
        Assert.Contains("log: screenTitleLabel 48\n", s);
        Assert.Contains("log: handLabel 48\n", s);
        // From the "other" heading onward, exactly one label is logged, and it is creditsLabel.
        string other = s.Substring(s.IndexOf("other " + ptSans + " max: 30\n"));
        Assert.Single(Regex.Matches(other, "log: "));
        Assert.Contains("log: creditsLabel\n", other);

        // The FixTheFonts action logs websiteLabel but does not touch screenTitleLabel.
        s = p.Tap("FixFonts FixTheFonts");
        Assert.Contains("log: websiteLabel\n", s);
        Assert.DoesNotContain("log: screenTitleLabel", s);
    }

    [Fact]
    public void WaveformPutsSamplesOnRowsAndSpreadsThemAcrossTheWidth()
    {
        var p = new Played();
        var wave = p.View.voiceTester.nWave;
        var samples = new float[wave.size];
        // The buffer is silent apart from -1 at the middle and last samples and +1 at a quarter of
        // the way in.
        samples[wave.size / 2] = -1;
        samples[wave.size - 1] = -1;
        samples[wave.size / 4] = 1;
        wave.Refresh(new AudioClip("wave", 1f) { samples = samples });

        var tex = (Texture2D)wave.tex.mainTexture;
        Assert.Equal(wave.backgroundColor, tex.GetPixel(10, 10));
        // Silent samples land on the centre row, and the draw covers every column of it.
        for (int x = 0; x < wave.width; x++)
            Assert.Equal(wave.waveformColor, tex.GetPixel(x, wave.height / 2));
        // -1 maps to row 0 and +1 to the top row. Each sample's column follows its position in the
        // buffer, so sample size/2 appears at x = width/2.
        Assert.Equal(wave.waveformColor, tex.GetPixel(wave.width / 2, 0));
        Assert.Equal(wave.waveformColor, tex.GetPixel(wave.width - 1, 0));
        Assert.Equal(wave.waveformColor, tex.GetPixel(wave.width / 4, wave.height - 1));
    }

    [Fact]
    public void WrapStaysInRange()
    {
        var t = new Played().View.voiceTester;
        // -1 and -5 both give 3, so negative values wrap by the full count, not just by one step;
        // 4 → 0 and 5 → 1 show that overflow wraps too.
        Assert.Equal(3, t.Wrap(-1, 4));
        Assert.Equal(3, t.Wrap(-5, 4));
        Assert.Equal(0, t.Wrap(4, 4));
        Assert.Equal(1, t.Wrap(5, 4));
    }
}
