/*
 * Drives the title-menu scene through Play. Each command line goes to Host, and each test checks
 * the printed object listing or PlayerPrefs. A player joins by moving their stick, so most tests
 * call Move first, and "wait" lines advance the clock in seconds. Every test builds a fresh Play,
 * so no state carries from one test to the next.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void PlayersJoinInTurnAndTheLastIdleOneLeaves()
    {
        // Player 2 moving before player 1 has joined adds no p2, so players join in order, as the
        // next lines confirm.
        var play = new Play(1);
        play.Move(2);
        Assert.DoesNotContain("p2:", play.Do("show"));
        play.Move(1);
        play.Move(2);
        string joined = play.Do("show");
        Assert.Contains("p1: image", joined);
        Assert.Contains("p2: image", joined);
        Assert.Contains("controls3: image", joined);
        // Past 50 s idle the last one's portrait blinks red.
        string warned = play.Do("wait 50.5", "show");
        Assert.Contains("p1: image RGBA(1.00, 1.00, 1.00, 1.00)", warned);
        // Only the first digit of the green channel is matched, so the check holds anywhere the
        // blink sits between 0.50 and 0.59.
        Assert.Contains("p2: image RGBA(1.00, 0.5", warned);
        // After 61 s idle in all (50.5 + 10.5), p2, the last one joined, has left, while p1 is
        // still listed.
        string p2Left = play.Do("wait 10.5", "show");
        Assert.Contains("p1: image", p2Left);
        Assert.DoesNotContain("p2:", p2Left);
        // Another 60 s removes p1 as well once it is the only player left.
        Assert.DoesNotContain("p1:", play.Do("wait 60", "show"));
    }

    [Fact]
    public void NobodyJoiningForAMinuteGoesBackToTheTitle()
    {
        var play = new Play(1);
        // 59 s with nobody joined prints no scene load, but 3 s more (62 s in total) loads scene
        // 0, so the limit falls in between.
        Assert.DoesNotContain("Escena 0", play.Do("wait 59"));
        Assert.Contains("Escena 0 cargada", play.Do("wait 3"));
    }

    [Fact]
    public void ModesAreEnabledByThePlayersJoined()
    {
        var play = new Play(1);
        play.Move(1);
        string one = play.Do("click play", "wait 0.1", "show");
        // The trailing newline makes sure that "disabled" does not follow solitaire's button.
        Assert.Contains("gameMode/solitaire: image RGBA(1.00, 1.00, 1.00, 1.00); button\n", one);
        Assert.Contains("gameMode/freeForAll: image RGBA(0.50, 0.50, 0.50, 1.00); button disabled", one);
        // Clicking a disabled mode is refused and stores no Game Mode, which then reads as the
        // empty string.
        Assert.Contains("freeForAll is disabled", play.Do("click freeForAll"));
        Assert.Equal("", PlayerPrefs.GetString("Game Mode"));
        play.Move(2);
        play.Move(3);
        string three = play.Do("wait 0.1", "show");
        // With three players joined, solitaire turns grey and disabled, bossFight opens, and
        // duosDuel still waits for a fourth player.
        Assert.Contains("solitaire: image RGBA(0.50, 0.50, 0.50, 1.00); button disabled", three);
        Assert.Contains("bossFight: image RGBA(1.00, 1.00, 1.00, 1.00); button\n", three);
        Assert.Contains("duosDuel: image RGBA(0.50, 0.50, 0.50, 1.00); button disabled", three);
        play.Move(4);
        Assert.Contains("duosDuel: image RGBA(1.00, 1.00, 1.00, 1.00); button\n", play.Do("wait 0.1", "show"));
    }

    [Fact]
    public void AModeIsStoredWithItsRenderAndTheDrawnOutcome()
    {
        var play = new Play(1);
        // All four players join, so duosDuel is enabled.
        for (int n = 1; n <= 4; n++)
            play.Move(n);
        string duos = play.Do("click play", "wait 0.1", "click duosDuel", "show");
        Assert.Equal("Duos Duel", PlayerPrefs.GetString("Game Mode"));
        Assert.Contains("displayScreen: image RGBA(1.00, 1.00, 1.00, 1.00) renderDuosDuel", duos);
        // The teams are drawn at random apart from P1 opening team 1, so only that prefix is
        // checked, and the projected text must begin with the stored outcome.
        Assert.StartsWith("Equipo 1: P1 y ", PlayerPrefs.GetString("Outcome Generated"));
        Assert.Contains("projectedResult: \"" + PlayerPrefs.GetString("Outcome Generated"), duos);
        play.Do("click bossFight");
        // Clicking another mode draws a new outcome, and for Boss Fight it names one of P1 to P4.
        Assert.Matches("^Tienen que derrotar a P[1-4]$", PlayerPrefs.GetString("Outcome Generated"));
        Assert.Contains("mainMenu/play", play.Do("click back", "show"));
    }

    [Fact]
    public void EachPlayerClaimsAndConfirmsACharacterThenTheMiniChoiceShows()
    {
        var play = new Play(1);
        play.Move(1);
        play.Move(2);
        // Confirming before any character is picked stores nothing for P1.
        play.Do("click play", "wait 0.1", "click freeForAll", "click confirmSelection", "click confirmCharacter", "wait 0.1");
        Assert.Equal("", PlayerPrefs.GetString("Character P1"));
        play.Do("click Luna");
        // The picked character goes to whichever player moves next, here P2.
        play.Move(2);
        Assert.Contains("projectedResultCharacter: \"Este personaje es para P2\"", play.Do("show"));
        string confirmed = play.Do("click confirmCharacter", "wait 0.1", "show");
        Assert.Equal("Luna", PlayerPrefs.GetString("Character P2"));
        // P2's portrait turns black once confirmed, but the mini choice stays hidden until P1
        // confirms too.
        Assert.Contains("p2: image RGBA(0.00, 0.00, 0.00, 1.00)", confirmed);
        Assert.DoesNotContain("miniSelection", confirmed);
        play.Do("click Roca");
        play.Move(2);
        // P2 has already confirmed, so its move claims nothing and the text stays "...".
        Assert.Contains("\"...\"", play.Do("show"));
        play.Move(1);
        // Roca goes to P1 only after P1 moves and then confirms.
        Assert.Contains("miniSelection/startGame", play.Do("click confirmCharacter", "wait 0.1", "show"));
        Assert.Equal("Roca", PlayerPrefs.GetString("Character P1"));
    }

    [Fact]
    public void APlayerWhoIdledOnTheModeScreenStillClaimsACharacter()
    {
        var play = new Play(1);
        play.Move(1);
        // Twelve seconds idle on the mode screen does not stop player 1 from claiming a character
        // afterwards.
        play.Do("click play", "wait 12", "click solitaire", "click confirmSelection", "wait 0.1", "click Rayo");
        play.Move(1);
        Assert.Contains("projectedResultCharacter: \"Este personaje es para P1\"", play.Do("show"));
        Assert.Contains("miniSelection/startGame", play.Do("click confirmCharacter", "wait 0.1", "show"));
    }

    [Theory]
    [InlineData(1, "Solitaire", 5)]
    [InlineData(2, "freeForAll", 4)]
    [InlineData(3, "bossFight", 3)]
    [InlineData(4, "duosDuel", 2)]
    public void PuzzleLoadsTheSceneForThePlayersJoined(int players, string mode, int scene)
    {
        var play = new Play(1);
        // The mode is lower-cased to match the button name, so the row's "Solitaire" clicks
        // solitaire.
        play.ToMiniSelection(players, mode.ToLower());
        Assert.Contains("Escena " + scene + " cargada", play.Do("click miniPuzzle", "click startGame", "wait 3"));
    }

    [Fact]
    public void SettingsApplyAndAreKeptForTheNextStart()
    {
        // A real prefs file carries the settings from the first Play to the second, and passing an
        // empty prefs array selects the constructor that takes the file.
        string file = Path.GetTempFileName();
        var play = new Play(1, file, new (string, string)[0]);
        play.Do("wait 0.1", "click settings", "set volume 0.5", "set resolutionDropdown 3", "set qualityDropdown 2", "set fullscreen 1", "set eightDEffect 1");
        string applied = play.Do("wait 1", "show");
        // With eightDEffect on, the theme song pans to 0.33, and the last line checks that
        // switching it off gives 0.00.
        Assert.Contains("sound \"Theme Song\" volume 0.50 pan 0.33", applied);
        Assert.Contains("window 1600x900, full screen on, quality 2", applied);
        // The first run ends with quit before the second Play starts from the same file.
        play.Host.Run(new StringReader("quit\n"));

        var again = new Play(1, file, new (string, string)[0]);
        string restored = again.Do("wait 0.1", "click settings", "show");
        // The file is deleted before the asserts, so a failing assert leaves no temp file behind.
        File.Delete(file);
        Assert.Contains("settingsPanel/volume: slider 0.50", restored);
        // Dropdown index 3 reads "1600 x 900", matching the window size applied in the first run.
        Assert.Contains("resolutionDropdown: dropdown 3 \"1600 x 900\"", restored);
        Assert.Contains("eightDEffect: toggle on", restored);
        Assert.Contains("window 1600x900, full screen on, quality 2", restored);
        Assert.Contains("pan 0.00", again.Do("set eightDEffect 0", "wait 0.1", "show"));
    }

    [Fact]
    public void VolumeChangesTheMusicTracksOnly()
    {
        // The Play itself is not kept: the test talks to the AudioManager that scene 7 creates.
        new Play(7);
        Object.FindObjectOfType<AudioManager>().ChangeVolume(0.3f);
        foreach (Sound sound in Object.FindObjectOfType<AudioManager>().sounds)
            Assert.Equal(sound.name == "Game Done" ? 1f : 0.3f, sound.source.volume);
    }

    [Fact]
    public void ExitGameEndsTheProgram()
    {
        var play = new Play(1);
        play.Do("wait 0.1", "click exitGame");
        Assert.True(play.Host.Done);
    }
}
