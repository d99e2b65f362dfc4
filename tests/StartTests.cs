/*
 * Checks a first launch, which starts music, registers notifications, hides the banner and shows
 * the level 1 home map, and that a second launch raises today's count without adding a played day.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void BootsToHomeScreenAndKeepsCountersAcrossLaunches()
    {
        var run = new HostRun();
        string output = run.Play("wait 2;look");
        Assert.Contains("music play BGM1", output);
        Assert.Contains("notify register", output);
        Assert.Contains("ad banner false", output);
        Assert.Contains("panel HomePanel: \"Level 1\"", run.Look(0));
        // Matches a map row with the player between walls and floor.
        Assert.Matches("\n#\\.*P\\.*#\n", run.Look(0));
        Assert.Equal(1, run.Ints()[System.DateTime.Today.ToString("yyyy-MM-dd")].GetInt32());

        run.Play("wait 2");
        Assert.Equal(2, run.Ints()[System.DateTime.Today.ToString("yyyy-MM-dd")].GetInt32());
        Assert.Equal(1, run.Ints()["TotalPlayDay"].GetInt32());
    }
}
