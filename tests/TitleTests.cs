/*
 * Plays the title scene, which brightens from half grey, shows a prompt, and on a key press plays
 * a sound and loads scene 1 behind a progress display.
 */
using Xunit;

public class TitleTests
{
    [Fact]
    public void TitleBrightensShowsThePromptAndAKeyLoadsTheMenu()
    {
        var play = new Play(0);
        string dark = play.Do("wait 1", "show");
        Assert.Contains("Title: image RGBA(0.50, 0.50, 0.50, 1.00)", dark);
        Assert.DoesNotContain("txtPress", dark);
        Assert.Contains("Title/txtPress: \"Presiona cualquier tecla\"", play.Do("wait 2", "show"));
        Assert.Contains("sound \"Starter\"", play.Do("hold Return", "wait 0.2", "release Return", "show"));
        // Progress reads 33% about two seconds after the key.
        Assert.Contains("progressText: \"33%\"", play.Do("wait 1.85", "show"));
        Assert.Contains("Escena 1 cargada", play.Do("wait 0.1"));
    }
}
