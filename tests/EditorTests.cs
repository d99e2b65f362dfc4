/*
 * Each test runs the built host as its own process through HostRun, writing a semicolon-separated
 * command script to its input and matching substrings of what it prints or of the PlayerPrefs.json
 * it saves. The "--editor" argument turns on the debug keys, and a run without it shows the same
 * keys doing nothing. The language test sets LC_ALL in this process, which Play hands on to the
 * child.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Editor mode, debug keys and the system language, through the host as a player starts it.</summary>
public class EditorTests
{
    [Fact]
    public void EditorF3GoesToTheNextLevelAndF5RestartsOnTheDebugLayout()
    {
        var run = new HostRun();
        // Three looks give sections 0 to 2, and each section holds what was printed after that
        // look.
        run.Play("wait 2;look;key F3;wait 2;look;key F5;wait 2;look", "--editor");
        Assert.Contains("panel HomePanel: \"Level 1\"", run.Look(0));
        // The scene's LevelControl keeps isDebugLevel on, so the counter moves on but layout 1 is built again.
        Assert.Contains("panel InLevelPanel: \"Level 2\"", run.Look(1));
        Assert.Contains("player -0.50 -0.50", run.Look(1));
        // The restart still reports Level 2, so F5 rebuilds the layout without moving the counter
        // back.
        Assert.Contains("mLevelState:Restart", run.Look(1));
        Assert.Contains("panel InLevelPanel: \"Level 2\"", run.Look(2));
        // Ints reads the file the exited host saved, so this checks the stored counter rather than
        // the printed one.
        Assert.Equal(2, run.Ints()["CurrentLevel"].GetInt32());

        // A build ignores the editor keys.
        run = new HostRun();
        run.Play("wait 2;key F3;wait 2;look");
        Assert.Contains("panel HomePanel: \"Level 1\"", run.Look(0));
    }

    [Fact]
    public void SKeyWritesTheScreenshotNamedAfterTheLevel()
    {
        var run = new HostRun(new Dictionary<string, object> { ["CurrentLevel"] = 5 });
        Assert.Contains("save! 5.png", run.Play("wait 2;key S;wait 0.1"));
        byte[] png = File.ReadAllBytes(Path.Combine(run.Data, "StreamingAssets", "5.png"));
        // A PNG file starts with one byte and then the ASCII letters PNG, so bytes 1 to 3 identify
        // the format.
        Assert.Equal("PNG", System.Text.Encoding.ASCII.GetString(png, 1, 3));
    }

    [Fact]
    public void F10StepsThroughTheGradientsAndWraps()
    {
        var run = new HostRun();
        run.Play("wait 2;look" + string.Concat(Enumerable.Repeat(";key F10;wait 0.1", 6)));
        // The pattern captures one digit per printed index, so the presses read 1, 2, 3, 4, 5 and
        // the sixth wraps to 0.
        var steps = Regex.Matches(run.Look(0), @"curentColorIndex(\d)").Select(m => m.Groups[1].Value);
        Assert.Equal("123450", string.Concat(steps));
    }

    [Fact]
    public void ChineseSystemLanguageShowsTheChineseLabels()
    {
        string old = Environment.GetEnvironmentVariable("LC_ALL");
        // Play copies LC_ALL when it is set and falls back to English only when it is unset.
        Environment.SetEnvironmentVariable("LC_ALL", "zh_CN.UTF-8");
        try
        {
            var run = new HostRun();
            run.Play("wait 2;look");
            Assert.Contains("panel HomePanel: \"关卡 1\"", run.Look(0));
        }
        finally
        {
            // Restoring it, even to null, keeps later runs on the English table.
            Environment.SetEnvironmentVariable("LC_ALL", old);
        }
    }
}
