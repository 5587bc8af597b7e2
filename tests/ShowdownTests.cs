/*
 * Drives the showdown minigame scenes with scripted input, waits and collisions, then checks the
 * text, sounds and state they report. Each test builds a Play on a scene number with preference
 * values and sends command strings to Do. It then searches the returned log for expected lines.
 * Lives are forced by writing ShowdownController.count directly, and TimeOut ends the round so the
 * ranking and tie rules can be checked against the Sudden Death Showdown preference.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShowdownTests
{
    /// <summary>
    /// Finds the object named "P" plus n, so Player(2) reads P2's controller; its count is the
    /// lives shown as "Vidas".
    /// </summary>
    static ShowdownController Player(int n) => Play.Find("P" + n).GetComponent<ShowdownController>();

    [Fact]
    public void TheRoundCountsDownRunsTheClockAndPauses()
    {
        var play = new Play(7, ("Game Mode", "Free For All"));
        // The countdown shows one second left at 11.5 s, and two seconds later the six-minute
        // clock is already running.
        Assert.Contains("theFinalCountdown: \"El juego comenzará en 1s\"", play.Do("wait 11.5", "show"));
        string running = play.Do("wait 2", "show");
        Assert.Contains("timerLeftP4: \"06:00\"", running);
        Assert.Contains("sound \"Normal Game Song\"", running);
        // Holding Space leaves the clock at its pace.
        Assert.Contains("timerLeftP1: \"05:59\"", play.Do("hold Space", "wait 1", "release Space", "show"));
        // While paused, five seconds of waiting leave the clock at 05:59, and the placement labels
        // are gone.
        string paused = play.Do("hold Escape", "wait 0.1", "release Escape", "wait 5", "show");
        Assert.Contains("pauseMenu/btnResume", paused);
        Assert.DoesNotContain("placementP1", paused);
        Assert.Contains("timerLeftP1: \"05:59\"", play.Do("click btnResume", "wait 0.1", "show"));
    }

    [Fact]
    public void APlayerMovesWhileItHasLivesAndTheRoundRuns()
    {
        var play = new Play(7, ("Game Mode", "Free For All"));
        // Before the round starts at about 13 s, the held axis leaves P2 at its spawn z of -8; one
        // second later it has moved forward.
        play.Do("axis VerticalP2 1", "wait 12.9");
        Assert.Equal(-8f, Play.Find("P2").transform.position.z);
        play.Do("wait 1");
        Assert.True(Play.Find("P2").transform.position.z > -4f);
        // With no lives left, P2 stops moving even though the axis is still held.
        Player(2).count = 0;
        float z = Play.Find("P2").transform.position.z;
        play.Do("wait 1");
        Assert.Equal(z, Play.Find("P2").transform.position.z);
    }

    [Fact]
    public void AShieldHitTakesALifeAndReranksByLives()
    {
        var play = new Play(7, ("Game Mode", "Free For All"));
        play.Do("wait 14");
        // The hit costs P2 one of three lives and shows its warning. P1's shield turns black while
        // it recharges, and P2 drops to last place by lives.
        string hit = play.Do("touch ShieldP1 WeakPointP2", "wait 0.1", "show");
        Assert.Contains("player2GO/player2/actualCount: \"Vidas: 2\"", hit);
        Assert.Contains("player2GO/player2/hitWarning: image", hit);
        Assert.Contains("player1GO/P1/ShieldP1: mesh RGBA(0.00, 0.00, 0.00, 1.00)", hit);
        Assert.Contains("placementP1: \"Posición: 1\"", hit);
        Assert.Contains("placementP2: \"Posición: 4\"", hit);
        // Immune for 3 s: another shield does no harm, but still recharges.
        string immune = play.Do("touch ShieldP3 WeakPointP2", "wait 0.1", "show");
        Assert.Contains("player2/actualCount: \"Vidas: 2\"", immune);
        Assert.Contains("ShieldP3: mesh RGBA(0.00, 0.00, 0.00, 1.00)", immune);
        // Two seconds later P1's shield is blue again but P2's warning remains; it is gone within
        // the next second, so immunity lasts about three seconds.
        string recharged = play.Do("wait 2", "show");
        Assert.Contains("ShieldP1: mesh RGBA(0.00, 0.00, 1.00, 1.00)", recharged);
        Assert.Contains("player2GO/player2/hitWarning", recharged);
        Assert.DoesNotContain("hitWarning", play.Do("wait 1", "show"));
        // Its own shield never hurts a player.
        Assert.Contains("player1/actualCount: \"Vidas: 3\"", play.Do("touch ShieldP1 WeakPointP1", "wait 0.1", "show"));
        // The hit player, turned, is pushed along the motion of the shield's own player.
        play.Move(2);
        Play.Find("P3").GetComponent<Rigidbody>().velocity = new Vector3(1f, 0f, 0f);
        play.Do("touch ShieldP3 WeakPointP2");
        // Here P3 moving at 1 along x pushes P2 to a velocity of 10 along x.
        Assert.Equal("(10.00, 0.00, 0.00)", Play.Find("P2").GetComponent<Rigidbody>().velocity.ToString());
    }

    [Fact]
    public void TwoPlayersFromTheMenuPlayAndTheLastStandingWins()
    {
        var play = new Play(1);
        // With two players chosen in the menu, P3 and P4 are left out of the scene.
        play.ToMiniSelection(2, "freeForAll");
        play.Do("click miniShowdown", "click startGame", "wait 14");
        Assert.DoesNotContain("player3GO", play.Do("show"));
        // Waiting 3.1 s after each hit lets immunity end first, so three hits use up all of P2's
        // lives.
        for (int life = 0; life < 3; life++)
            play.Do("touch ShieldP1 WeakPointP2", "wait 3.1");
        Assert.Equal(0, Player(2).count);
        // A further hit on a player with no lives leaves count at zero.
        play.Do("touch ShieldP1 WeakPointP2", "wait 0.1");
        Assert.Equal(0, Player(2).count);
        string won = play.Do("wait 3", "show");
        Assert.Contains("txtWinner: \"Ganador:\\nP1\"", won);
        Assert.Contains("sound \"Winner Song\"", won);
        Assert.Contains("Escena 1 cargada", play.Do("click btnBack", "wait 0.2"));
    }

    [Theory]
    [InlineData("Free For All", "", "3 2 1 1", "", "Ganador:\\nP1")]
    [InlineData("Free For All", "", "1 3 3 1", "P2 P3", "")]
    [InlineData("Duos Duel", "Equipo 1: P1 y P2 | Equipo 2: P3 y P4", "3 3 1 1", "", "Equipo ganador:\\n| P1 | P2 | ")]
    [InlineData("Duos Duel", "Equipo 1: P1 y P2 | Equipo 2: P3 y P4", "3 1 3 1", "P1 P3", "")]
    [InlineData("Duos Duel", "Equipo 1: P1 y P2 | Equipo 2: P3 y P4", "3 3 3 1", "P2 P3 P1", "")]
    [InlineData("Boss Fight", "Tienen que derrotar a P1", "1 3 3 2", "", "¡Felicidades! Han derrotado a P1\\nEl equipo gana.")]
    [InlineData("Boss Fight", "Tienen que derrotar a P2", "1 3 3 1", "P2 P3", "")]
    [InlineData("Boss Fight", "Tienen que derrotar a P2", "3 3 3 3", "P1 P2 P3 P4", "")]
    public void ATimeOutRanksByLivesAndSettlesTiesByGameMode(string mode, string outcome, string lives, string rematch, string winner)
    {
        // The lives string gives the counts for P1 to P4 in order. A tie leads to a rematch whose
        // players are written to the preference; otherwise rematch is empty and the winner text is
        // shown.
        var play = new Play(7, ("Game Mode", mode), ("Outcome Generated", outcome));
        play.Do("wait 13.5");
        int[] count = lives.Split(' ').Select(int.Parse).ToArray();
        for (int n = 1; n <= 4; n++)
            Player(n).count = count[n - 1];
        string end = play.TimeOut();
        Assert.Equal(rematch, PlayerPrefs.GetString("Sudden Death Showdown"));
        if (rematch == "")
            Assert.Contains("txtWinner: \"" + winner + "\"", end);
        else
            Assert.Contains("Escena 6 cargada", play.Do("wait 2.5"));
    }

    [Fact]
    public void NobodyStandingIsADraw()
    {
        var play = new Play(7, ("Game Mode", "Free For All"));
        play.Do("wait 14");
        for (int n = 1; n <= 4; n++)
            Player(n).count = 0;
        // With every count at zero, the draw is logged at once and shown three seconds later.
        Assert.Contains("Todos muertos, empate general", play.Do("wait 0.1"));
        Assert.Contains("txtWinner: \"No hay jugadores en pie, empate general.\"", play.Do("wait 3", "show"));
    }

    [Fact]
    public void ARematchIsPlayedByTheTiedPlayersToTheSuddenDeathSong()
    {
        // The rematch scene takes its players from the preference, so only P2 and P4 appear, on a
        // one-minute clock with its own song.
        var play = new Play(6, ("Game Mode", "Free For All"), ("Sudden Death Showdown", "P2 P4"));
        string start = play.Do("wait 12.5", "show", "wait 1", "show");
        Assert.Contains("theFinalCountdown: \"¡A ganaaaaaaar!\"", start);
        Assert.Contains("timerLeftP4: \"01:00\"", start);
        Assert.Contains("sound \"Sudden Death Song\"", start);
        Assert.DoesNotContain("player1GO", start);
        Assert.DoesNotContain("player3GO", start);
        // P4 takes all three of P2's lives, leaving P4 as the winner.
        for (int life = 0; life < 3; life++)
            play.Do("touch ShieldP4 WeakPointP2", "wait 3.1");
        Assert.Contains("txtWinner: \"Ganador:\\nP4\"", play.Do("show"));
    }

    [Fact]
    public void OnePlayerFromTheMenuFightsTheEnemiesInSolitaireAndWins()
    {
        var play = new Play(1);
        play.ToMiniSelection(1, "solitaire");
        // One player in solitaire goes to scene 7, where only spawner1 of those checked is active.
        Assert.Contains("Escena 7 cargada", play.Do("click miniShowdown", "click startGame", "wait 14.3"));
        Assert.DoesNotContain("player2GO", play.Do("show"));
        Assert.True(Play.Find("spawner1").activeSelf);
        Assert.False(Play.Find("spawner2").activeSelf);
        // The first enemy appears under spawner1 between 4.8 and 5 s later, then heads in to a z
        // between 0 and 15.
        Assert.DoesNotContain("Enemy(Clone)", play.Do("wait 4.8", "show"));
        Assert.Contains("spawner1/Enemy(Clone): at (-1", play.Do("wait 0.2", "show"));
        play.Do("wait 1");
        Vector3 enemy = Play.Find("Enemy(Clone)").transform.position;
        Assert.True(enemy.z < 15f && enemy.z > 0f);
        // An enemy shield costs P1 a life, and P1's shield removes the enemy.
        Assert.Contains("player1/actualCount: \"Vidas: 2\"", play.Do("touch ShieldEnemy WeakPointP1", "wait 0.1", "show"));
        Assert.DoesNotContain("Enemy(Clone)", play.Do("touch ShieldP1 Enemy(Clone)", "wait 0.1", "show"));
        // After 60 more seconds spawner2 is active but spawner3 is not, and P1 still wins at time
        // out.
        play.Do("wait 60");
        Assert.True(Play.Find("spawner2").activeSelf);
        Assert.False(Play.Find("spawner3").activeSelf);
        Assert.Contains("txtWinner: \"Ganador:\\nP1\"", play.TimeOut());
    }
}
