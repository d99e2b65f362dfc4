/*
 * Two kinds of losing checks run here. Host runs at level 2 or 6 drive the joystick and taps, then
 * match the printed panels, sounds and analytics lines. In-process checks on the GameScene boot
 * call LevelManager, the player and panel buttons directly. Top takes the last child of the
 * Canvas, which the in-process checks use to reach the panel just opened. Most of those checks
 * destroy that panel afterwards, so the next test finds the Canvas without it.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LoseTests
{
    // Level 2: the player walks down into the guard's row; each death takes ~1 s.
    const string Die = "touch 540 900;drag 540 700;wait 1.5;release;";
    /// <summary>
    /// The 2 s wait lets the reloaded level come up before the next command.
    /// </summary>
    const string Retry = "tap Retry;wait 2;";

    [Fact]
    public void GuardLightKillsInTheOpenButNotBehindAWall()
    {
        var open = HostRun.AtLevel(2);
        Assert.Contains("sound play Fail", open.Play("wait 2;" + Die + "look"));
        Assert.Contains("panel Fail2Panel: \"Level 2\" [Retry]", open.Look(0));
        // The guard's light prints 1 0 0 1 after this kill; while the reborn player is still
        // invincible it prints 0.67 0.98 1 1.
        Assert.Contains("guard light 1.00 0.00 0.00 1.00", open.Look(0));

        // Level 6: pressed against the wall in the guard's light, sight is blocked.
        var walled = HostRun.AtLevel(6);
        // After pushing up for 1.5 s and right for 1 s, the player waits 8 s in the light without
        // dying.
        string output = walled.Play("wait 2;touch 540 900;drag 540 1100;wait 1.5;drag 740 900;wait 1;release;wait 8;look");
        Assert.Contains("player -2.30 3.38", walled.Look(0));
        // The whole output is searched, so no fail panel or sound was printed at any point in the
        // run.
        Assert.DoesNotContain("Fail", output);
    }

    [Fact]
    public void RebornRevivesWithThreeSecondsInvincibility()
    {
        var run = HostRun.AtLevel(2);
        run.Play("wait 2;touch 540 900;release;wait 9;touch 540 900;drag 540 700;wait 1.2;release;wait 1;look;"
            + "tap Reborn;wait 2.9;look;wait 2;look");
        // The tap on Reborn comes after the first look, so its ad and analytics lines land in
        // section 0; section 1 covers the last 2 s, when the invincibility runs out.
        Assert.Contains("panel Fail1Panel: \"Level 2\" [Reborn] [Nothanks] [Retry]", run.Look(0));
        Assert.Contains("ad rewarded finished", run.Look(0));
        Assert.Contains("type=reborn", run.Look(0));
        // Still in the light it came back into, the player lives until the 3 s are over.
        Assert.DoesNotContain("sound play Fail", run.Look(0));
        Assert.Contains("panel InLevelPanel", run.Look(1));
        // Only the text before the first map row, which starts with '#', is searched.
        Assert.DoesNotContain("FailPanel", run.Look(1).Split("#")[0]);
        Assert.Contains("guard light 0.67 0.98 1.00 1.00", run.Look(1));
        Assert.Contains("sound play Fail", run.Look(1));
    }

    [Fact]
    public void RetryReloadsTheLevelAndSkipShowsAfterTwoInPanelThreeInLevel()
    {
        var run = HostRun.AtLevel(2);
        string output = run.Play("wait 2;" + Die + Retry + "look;" + Die + "look;" + Retry + Die + "look;"
            + Retry + "look;" + Die + "tap Skip;wait 3;look");
        // Splitting gives one more piece than there are matches, so three retries were logged.
        Assert.Equal(3, output.Split("type=retry").Length - 1);
        // The newline right after the label shows the panel has no buttons after a single retry.
        Assert.Matches("panel InLevelPanel: \"Level 2\"\n", run.Look(0));
        // After one retry, the fail panel offers Retry only.
        Assert.Matches("panel Fail2Panel: \"Level 2\" \\[Retry\\]\n", run.Look(1));
        // After two retries the fail panel adds Skip; after the third, Skip also shows inside the
        // level.
        Assert.Contains("panel Fail2Panel: \"Level 2\" [Retry] [Skip]", run.Look(2));
        Assert.Contains("panel InLevelPanel: \"Level 2\" [Skip]", run.Look(3));
        Assert.Contains("levelSkip level=2 realLevel=2 levelType=A reborn=0 retry=3 isInLevel=False", run.Look(3));
        Assert.Contains("panel InLevelPanel: \"Level 3\"", run.Look(4));
        // The skip also saved the advanced counter.
        Assert.Equal(3, run.Ints()["CurrentLevel"].GetInt32());
    }

    [Fact]
    public void InLevelSkipShowsAfter25SecondsAndSkips()
    {
        var run = HostRun.AtLevel(2);
        // The touch and release start the level; Skip is still hidden at 24.5 s and showing at
        // 26.5 s.
        run.Play("wait 2;touch 540 900;release;wait 24.5;look;wait 2;look;tap Skip;wait 3;look");
        Assert.DoesNotContain("[Skip]", run.Look(0));
        Assert.Contains("panel InLevelPanel: \"Level 2\" [Skip]", run.Look(1));
        Assert.Contains("isInLevel=True", run.Look(1));
        Assert.Contains("panel InLevelPanel: \"Level 3\"", run.Look(2));
        Assert.Equal(3, run.Ints()["CurrentLevel"].GetInt32());
    }

    static Transform Top()
    {
        Transform canvas = GameObject.Find("Canvas").transform;
        // The last child is drawn on top, so it is the panel or tip most recently added.
        return canvas.GetChild(canvas.childCount - 1);
    }

    [Fact]
    public void FailPanelWithoutAdFloatsTipAndNothanksPlaysIdle()
    {
        GameScene.Boot();
        GameScene.Run(0.6f);
        LevelManager.Instance.ShowFail1Panel();
        Transform panel = Top();
        // The flag is off only for this click and is restored in finally, so other tests still
        // find a rewarded ad ready.
        MTApplicationImp.rewardedAdReady = false;
        try
        {
            panel.Find("Reborn").GetComponent<Button>().onClick.Invoke();
        }
        finally
        {
            MTApplicationImp.rewardedAdReady = true;
        }
        Transform tip = Top();
        Assert.Equal(StringTemplate.Tem("tips:noad").text, tip.GetComponentInChildren<Text>().text);
        GameScene.Run(0.5f);
        // The tip has floated up after 0.5 s and is destroyed by 1.7 s, while the fail panel stays
        // open.
        Assert.True(((RectTransform)tip).anchoredPosition.y > 0);
        GameScene.Run(1.2f);
        // A destroyed Unity object compares equal to null.
        Assert.True(tip == null);
        Assert.True(panel != null);

        panel.Find("Nothanks").GetComponent<Button>().onClick.Invoke();
        Assert.True(panel.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Fail1Panel@Idle"));
        Object.Destroy(panel.gameObject);
    }

    [Fact]
    public void CheckFailTypeShowsFail1OnlyAfterProgress()
    {
        GameScene.Boot();
        LevelManager lm = LevelManager.Instance;
        // Fail shows the in-level panel, lets the given seconds pass, sets the progress values and
        // returns the name of the panel CheckFailType opened.
        string Fail(int items, bool exit, float seconds)
        {
            GameScene.Run(0.6f);
            lm.ShowNormalPanel();
            GameScene.Run(seconds);
            lm.getItemCount = items;
            lm.isShowExit = exit;
            lm.CheckFailType();
            Transform panel = Top();
            Object.Destroy(panel.gameObject);
            return panel.name.Replace("(Clone)", "").Trim();
        }
        // With no item and no exit shown, 9.5 s still gives Fail2, while 10.2 s counts as progress
        // and gives Fail1.
        Assert.Equal("Fail2Panel", Fail(0, false, 9.5f));
        Assert.Equal("Fail1Panel", Fail(1, false, 0));
        Assert.Equal("Fail1Panel", Fail(0, true, 0));
        Assert.Equal("Fail1Panel", Fail(0, false, 10.2f));
    }

    [Fact]
    public void RebornShellShowsOnlyWhileInvincible()
    {
        GameScene.Boot();
        GameScene.Run(1);
        Player player = LevelManager.Instance.player;
        GameObject shell = CandyUtils.FindGameObject(player.gameObject, "PlayerShell");
        player.Reborn();
        Assert.True(shell.activeSelf);
        // 3.1 s is just past the 3 s of invincibility.
        GameScene.Run(3.1f);
        Assert.False(shell.activeSelf);
    }

    [Fact]
    public void RebornsAndRetriesCountTogetherTowardSkip()
    {
        GameScene.Boot();
        LevelManager lm = LevelManager.Instance;
        // The counts start from a skip, which reloads the next level afresh.
        lm.Skip();
        GameScene.Run(3);
        lm.Reborn();
        // One reborn alone does not show Skip on the panel.
        Assert.False(lm.CheckShowSkip());
        lm.LevelRestart();
        GameScene.Run(2);
        // One reborn plus one restart make two, which is enough for the panel Skip but not the
        // in-level one.
        Assert.True(lm.CheckShowSkip());
        Assert.False(lm.CheckShowSkipInLevel());
        lm.Reborn();
        // A third reborn or retry brings the in-level Skip.
        Assert.True(lm.CheckShowSkipInLevel());
    }
}
