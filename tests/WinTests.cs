/*
 * Plays level 2 by drags: the exit appears only after both targets, the level finishes, the guard
 * dies, and taps move through the success panel into level 3.
 */
using Xunit;

public class WinTests
{
    [Fact]
    public void TargetsThenExitFinishAndNextLevel()
    {
        var run = HostRun.AtLevel(2);
        string output = run.Play("wait 2;touch 540 1500;drag 610 1330;wait 1.15;release;look;"
            + "touch 540 900;drag 720 1030;wait 1.8;release;look;touch 540 900;drag 540 700;wait 1.2;release;look;"
            + "wait 1;look;touch 540 900;release;wait 3;look;touch 540 900;release;wait 1;look");
        // Keeps the map grid: the text before the player line, after its last quote.
        string Map(int n) => run.Look(n).Split("\nplayer")[0].Split('"')[^1];
        // Level 2 has two targets; the exit shows only after the last.
        Assert.Contains("T", Map(0));
        // While a target remains, no exit is drawn.
        Assert.DoesNotContain("E", Map(0));
        Assert.DoesNotContain("T", Map(1));
        Assert.Contains("E", Map(1));
        Assert.Contains("analytics levelfinish level=2 realLevel=2", output);
        Assert.DoesNotContain("G", Map(3));            // the guard died
        Assert.Contains("\"Tap to finish\"", run.Look(3));
        Assert.Contains("panel SuccessPanel: \"Level 3\"", run.Look(4));
        Assert.Contains("analytics levelstart level=3 realLevel=3 levelType=A type=next", output);
        Assert.Contains("panel InLevelPanel: \"Level 3\"", run.Look(5));
    }
}
