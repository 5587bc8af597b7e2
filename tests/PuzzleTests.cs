/*
 * Drives the puzzle scenes through Play. The round counts down and then runs a six-minute clock.
 * Players walk to their goal, touch a piece to it to get a numbered marker, and hold a stick
 * direction to move that piece onto a slot. Place turns a slot number into that hold. Tests set
 * the placed counts directly to check how a time-out ranks players and settles ties by game mode.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class PuzzleTests
{
    // The axis that takes the marker to the right slot, for pieces 1 to 4.
    static readonly string[] Slot = { "Horizontal{0} 1", "Horizontal{0} -1", "Vertical{0} 1", "Vertical{0} -1" };

    /// <summary>
    /// Holds the slot's direction for the given seconds, then zeroes both axes so the next hold
    /// starts from rest; for example, slot 3 for P2 sends "axis VerticalP2 1".
    /// </summary>
    static string Place(Play play, string player, int slot, float seconds = 1.1f)
    {
        return play.Do("axis " + string.Format(Slot[slot - 1], player), "wait " + seconds, "axis Horizontal" + player + " 0", "axis Vertical" + player + " 0");
    }

    [Fact]
    public void TheRoundCountsDownRunsTheClockAndPauses()
    {
        var play = new Play(4, ("Game Mode", "Free For All"));
        // At 7.5 s the countdown shows 5 s left, and a second after the next text the clock for P2
        // reads 06:00.
        Assert.Contains("theFinalCountdown: \"El juego comenzará en 5s\"", play.Do("wait 7.5", "show"));
        Assert.Contains("theFinalCountdown: \"¡Vamoooooos!\"", play.Do("wait 5", "show"));
        string running = play.Do("wait 1", "show");
        Assert.Contains("timerLeftP2: \"06:00\"", running);
        Assert.Contains("sound \"Normal Game Song\"", running);
        // Holding Space leaves the clock at its pace.
        Assert.Contains("timerLeftP1: \"05:59\"", play.Do("hold Space", "wait 1", "release Space", "show"));
        // Escape pauses: five paused seconds hide the timers, and after resuming P1's clock still
        // reads 05:59, so the pause stopped it.
        string paused = play.Do("hold Escape", "wait 0.1", "release Escape", "wait 5", "show");
        Assert.Contains("pauseMenu/btnResume", paused);
        Assert.DoesNotContain("timerLeftP1", paused);
        string resumed = play.Do("click btnResume", "wait 0.1", "show");
        Assert.Contains("timerLeftP1: \"05:59\"", resumed);
        Assert.DoesNotContain("btnResume", resumed);
    }

    [Fact]
    public void EachPlayerWearsTheCharacterPickedInTheMenu()
    {
        var play = new Play(4, ("Character P1", "Luna"));
        string output = play.Do("wait 0.1", "show");
        // P1 wears the Luna model from Character P1, while P2 has no pref and logs the warning
        // instead.
        Assert.Contains("player1Complete/P1/Head/LunaModel(Clone): mesh", output);
        Assert.Contains("Warning: No character for Player 2!", output);
    }

    [Fact]
    public void APlayerMovesOnlyWhileTheRoundRunsAndItIsNotSolving()
    {
        var play = new Play(5);
        // Holding forward for 12 s leaves P1 at z 0 during the countdown, and 2 s more carries it
        // past z 5.
        play.Do("axis VerticalP1 1", "wait 12");
        Assert.Equal(0f, Play.Find("P1").transform.position.z);
        play.Do("wait 2");
        float z = Play.Find("P1").transform.position.z;
        Assert.True(z > 5f);
        // Touching a piece to the goal starts solving, and the next second keeps z equal to one
        // decimal place.
        play.Do("touch PieceP1_1 GoalP1", "wait 1");
        Assert.Equal(z, Play.Find("P1").transform.position.z, 1);
    }

    [Fact]
    public void AHeldMarkerPlacesThePieceAndReranks()
    {
        var play = new Play(4, ("Game Mode", "Free For All"));
        // At 14 s the round runs, and touching piece 1 to P2's goal shows marker number 1.
        play.Do("wait 14", "touch PieceP2_1 GoalP2");
        Assert.Contains("player2Complete/solveIt/txtNumber1: \"1\"", play.Do("wait 0.1", "show"));
        // Slot 2, a 0.6 s and a 0.1 s hold place nothing; only the full 1.1 s hold on slot 1
        // places piece 1.
        Place(play, "P2", 2);
        Place(play, "P2", 1, 0.6f);
        Place(play, "P2", 2, 0.1f);
        Place(play, "P2", 1, 0.6f);
        Assert.Contains("actualCount: \"Piezas colocadas: 0/4\"", play.Do("show"));
        Place(play, "P2", 1);
        string placed = play.Do("show");
        Assert.Contains("player2Complete/player2/actualCount: \"Piezas colocadas: 1/4\"", placed);
        // One placed piece puts P2 first and P1 second, and P2's solving panel closes.
        Assert.Contains("scoreboardP2: \"Posición 1\"", placed);
        Assert.Contains("scoreboardP1: \"Posición 2\"", placed);
        Assert.DoesNotContain("player2Complete/solveIt", placed);
    }

    [Fact]
    public void EveryPieceOnItsSlotWinsAndBackLoadsTheMenu()
    {
        var play = new Play(5, ("Game Mode", "Solitaire"));
        play.Do("wait 14");
        // Each piece is touched to the goal and held onto its own slot, so four placements win the
        // round for P1.
        for (int piece = 1; piece <= 4; piece++)
        {
            play.Do("touch PieceP1_" + piece + " GoalP1");
            Place(play, "P1", piece);
        }
        string won = play.Do("wait 3.5", "show");
        Assert.Contains("txtWinner: \"Ganador:\\nP1\"", won);
        Assert.Contains("sound \"Winner Song\"", won);
        Assert.Contains("winnerCamera: camera fov 5", won);
        Assert.Contains("Escena 1 cargada", play.Do("click btnBack", "wait 0.2"));
    }

    [Fact]
    public void AFallenPieceGoesBackToItsStart()
    {
        var play = new Play(5);
        play.Do("wait 0.1");
        Play.Find("PieceP1_2").transform.position = new Vector3(0f, -3f, 0f);
        play.Do("wait 0.1");
        Assert.Equal(-1f, Play.Find("PieceP1_2").transform.position.x);
    }

    [Theory]
    [InlineData("Free For All", "", "0 2 1 0", "", "Ganador:\\nP2")]
    [InlineData("Free For All", "", "1 1 0 0", "P2 P1", "")]
    [InlineData("Duos Duel", "Equipo 1: P1 y P2 | Equipo 2: P3 y P4", "0 0 1 1", "", "Equipo ganador:\\n| P3 | P4 | ")]
    [InlineData("Duos Duel", "Equipo 1: P1 y P2 | Equipo 2: P3 y P4", "1 0 1 0", "P1 P3", "")]
    [InlineData("Duos Duel", "Equipo 1: P1 y P2 | Equipo 2: P3 y P4", "1 1 1 0", "P2 P3 P1", "")]
    [InlineData("Boss Fight", "Tienen que derrotar a P1", "3 0 0 0", "", "¡Wow! P1 les ganó a todos.\\nEl jefe gana.")]
    [InlineData("Boss Fight", "Tienen que derrotar a P1", "0 2 2 0", "", "¡Felicidades! Han derrotado a P1\\nEl equipo gana.")]
    [InlineData("Boss Fight", "Tienen que derrotar a P2", "0 1 1 0", "P2 P3", "")]
    [InlineData("Boss Fight", "Tienen que derrotar a P2", "1 1 1 1", "P1 P2 P3 P4", "")]
    public void ATimeOutRanksAndSettlesTiesByGameMode(string mode, string outcome, string counts, string rematch, string winner)
    {
        var play = new Play(2, ("Game Mode", mode), ("Outcome Generated", outcome));
        // At 13.5 s the countdown is over, so the counts are set on a running round.
        play.Do("wait 13.5");
        int[] count = counts.Split(' ').Select(int.Parse).ToArray();
        for (int n = 1; n <= 4; n++)
            Play.Find("P" + n).GetComponent<PuzzleController>().count = count[n - 1];
        // TimeOut waits 364.7 s, past the six-minute clock and the reveal. A winner is checked
        // only when no rematch is stored; otherwise scene 6 loads 2.5 s later.
        string end = play.TimeOut();
        Assert.Equal(rematch, PlayerPrefs.GetString("Sudden Death Puzzle"));
        if (rematch == "")
            Assert.Contains("txtWinner: \"" + winner + "\"", end);
        else
            Assert.Contains("Escena 6 cargada", play.Do("wait 2.5"));
    }

    [Fact]
    public void ARematchWithoutP1IsPlayedByTheTiedPlayersOnly()
    {
        // Scene 6 with "P2 P3" as the rematch lets only those two play, on a one-minute clock with
        // its own song.
        var play = new Play(6, ("Game Mode", "Free For All"), ("Sudden Death Puzzle", "P2 P3"));
        string start = play.Do("wait 12.5", "show", "wait 1", "show");
        Assert.Contains("theFinalCountdown: \"¡A ganaaaaaaar!\"", start);
        Assert.Contains("timerLeftP3: \"01:00\"", start);
        Assert.Contains("sound \"Sudden Death Song\"", start);
        Assert.DoesNotContain("player1Complete", start);
        Assert.DoesNotContain("player4Complete", start);
        string marker = play.Do("touch PieceP3_1 GoalP3", "wait 0.1", "show");
        // The marker's slot number is read from the listing rather than assumed, and then that
        // slot is held.
        int slot = int.Parse(Regex.Match(marker, @"player3Complete/solveIt/txtNumber(\d)").Groups[1].Value);
        Place(play, "P3", slot);
        Assert.Contains("txtWinner: \"Ganador:\\nP3\"", play.Do("wait 3.5", "show"));
    }
}
