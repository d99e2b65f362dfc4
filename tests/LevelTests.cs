/*
 * The level layouts and LevelManager's level counters are checked inside the process that
 * GameScene boots, with the engine driven directly rather than through the host. UseTypeA flips
 * the remote setting that chooses layout type A or B and forces an update, so GameManager sees it
 * at once. The booted scene and PlayerPrefs outlive each test, so the tests put CurrentLevel back
 * to 1 and, where they change it, type A back on. One test loads every reachable layout and
 * collects logged errors, one reads the 90 layout assets directly, and one walks the counters
 * through a full endless deal.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Type = ObjectBase.ObjectType;

public class LevelTests
{
    static void UseTypeA(bool a)
    {
        RemoteSettings.Set("isUseLevelTypeA", a);
        RemoteSettings.ForceUpdate();
        // Checked at once, so a setting that has not reached GameManager fails here, not in a
        // level check later on.
        Assert.Equal(a, GameManager.Instance.isLevelTypeA);
    }

    [Fact]
    public void EveryLevelOfBothTypesAndEveryEndlessLayoutStarts()
    {
        GameScene.Boot();
        LevelManager lm = LevelManager.Instance;
        var errors = new List<string>();
        // Only errors and exceptions are kept, so warnings during loading don't fail a layout.
        Application.LogCallback log = (text, stack, type) =>
        {
            if (type == LogType.Exception || type == LogType.Error)
                errors.Add(text);
        };
        Application.logMessageReceived += log;
        try
        {
            // Campaign levels of type A and B (through LevelTemplate), then endless layouts 1..90.
            var runs = new List<(bool a, int current, int endless)>();
            foreach (bool a in new[] { true, false })
                runs.AddRange(Enumerable.Range(1, 90).Select(n => (a, n, 0)));
            // Campaign level 91 with EndlessCurrentLevel n is meant to load endless layout n.
            runs.AddRange(Enumerable.Range(1, 90).Select(n => (true, 91, n)));
            var started = new HashSet<int>();
            foreach (var (a, current, endless) in runs)
            {
                UseTypeA(a);
                PlayerPrefs.SetInt("CurrentLevel", current);
                PlayerPrefs.SetInt("EndlessCurrentLevel", endless);
                // Several counters can map to the same layout: under type B, level 11 gives layout
                // 12.
                int layout = lm.GetRealLevel(lm.GetCurrentLevel());
                // A level whose layout already started once loads the same way again.
                if (!started.Add(layout))
                    continue;
                lm.mLevelState = LevelManager.LevelState.Startup;
                SceneManager.LoadScene("GameSceneLight");
                // The assertions below rely on the level having come up within 1.6 simulated
                // seconds of the reload.
                GameScene.Run(1.6f);
                string at = $"{(a ? "A" : "B")} {current}/{endless} layout {layout}";
                LevelScriptObject data = Resources.Load<LevelScriptObject>("Level/level" + layout);
                Assert.True(data != null, at);
                Assert.Equal((data.width, data.height), (lm.width, lm.height));
                Assert.True(lm.player && lm.player.IsRealStart && !lm.isDie, at);
                // The count is checked after every layout, so an error names the first run that
                // raised it.
                Assert.True(errors.Count == 0, at + ": " + string.Join("; ", errors));
            }
            // Ninety distinct layouts means the three sets of runs together reached every layout
            // from 1 to 90.
            Assert.Equal(90, started.Count);
        }
        finally
        {
            // Detaching the callback in finally keeps later tests from writing into this list.
            Application.logMessageReceived -= log;
            UseTypeA(true);
            PlayerPrefs.SetInt("CurrentLevel", 1);
        }
    }

    [Fact]
    public void EveryLayoutHasOnePlayerOneExitAndAPathPerGuard()
    {
        for (int n = 1; n <= 90; n++)
        {
            LevelScriptObject data = Resources.Load<LevelScriptObject>("Level/level" + n);
            var cells = data.map.Where(v => v != 0).ToList();
            // The map holds one entry per cell, and zero entries are empty cells left out of the
            // checks below.
            Assert.Equal(data.width * data.height, data.map.Count);
            Assert.Single(cells, v => data.GetTypeByData(v) == Type.Player);
            Assert.Single(cells, v => data.GetTypeByData(v) == Type.Exit);
            // Guard.Start walks the waypoints of its id as orders 1, 2, ... and stops at the first gap.
            foreach (var guard in cells.Where(v => data.GetTypeByData(v) == Type.Guard).GroupBy(data.GetId))
            {
                // The sorted orders must run 0, 1, 2 and so on with at least two waypoints: 0,1,2
                // passes, while 0,2 or a lone 0 fails.
                var orders = guard.Select(data.GetOrder).OrderBy(o => o).ToList();
                Assert.True(orders.Count > 1 && orders.SequenceEqual(Enumerable.Range(0, orders.Count)),
                    $"level {n} guard {guard.Key}: {string.Join(",", orders)}");
            }
        }
    }

    [Fact]
    public void LevelCountersMapTypesAndTurnEndlessAfterNinety()
    {
        GameScene.Boot();
        LevelManager lm = LevelManager.Instance;
        PlayerPrefs.SetInt("CurrentLevel", 11);
        UseTypeA(false);
        Assert.Equal(12, lm.GetRealLevel(11));
        UseTypeA(true);
        Assert.Equal(11, lm.GetRealLevel(11));

        PlayerPrefs.SetInt("CurrentLevel", 1);
        PlayerPrefs.DeleteKey("CurrentShowLevel");
        // At level 1 the previous level stays at 1 instead of going below it.
        Assert.Equal(1, lm.GetPrevLevel());
        // With CurrentShowLevel deleted, the shown level falls back to CurrentLevel, as the 89 and
        // 91 checks below also show.
        Assert.Equal(1, lm.GetShowLevel());
        PlayerPrefs.SetInt("CurrentLevel", 89);
        PlayerPrefs.DeleteKey("CurrentShowLevel");
        Assert.Equal(89, lm.GetShowLevel());
        Assert.Equal(90, lm.GetNextLevel());
        Assert.False(lm.IsEndlessMode());

        // Past 90 the layouts are dealt from a shuffled 1..90, each once, and pass GetRealLevel as they are.
        lm.mEndLessLevelList.Clear();
        // The list was cleared just before this, so the 90 deals start a fresh pass.
        var dealt = new HashSet<int>();
        for (int i = 0; i < 90; i++)
        {
            int layout = lm.GetNextLevel();
            Assert.True(lm.IsEndlessMode());
            // In endless mode the dealt layout number passes through GetRealLevel unchanged,
            // whichever type is on.
            Assert.Equal(layout, lm.GetRealLevel(lm.GetCurrentLevel()));
            dealt.Add(layout);
        }
        Assert.Equal(Enumerable.Range(1, 90), dealt.OrderBy(v => v));
        // The stored counter stays at 91 for the whole endless pass.
        Assert.Equal(91, PlayerPrefs.GetInt("CurrentLevel", 0));
        // The shown level went from 89 to 90 on the last campaign step and then up one per deal,
        // giving 90 + 90 = 180.
        Assert.Equal(180, lm.GetShowLevel());
        Assert.InRange(lm.GetPrevLevel(), 1, 89);
        // GetPrevLevel took the shown level down by one, from 180 to 179.
        Assert.Equal(179, lm.GetShowLevel());
        PlayerPrefs.DeleteKey("CurrentShowLevel");
        Assert.Equal(91, lm.GetShowLevel());

        PlayerPrefs.SetInt("CurrentLevel", 1);
        PlayerPrefs.DeleteKey("CurrentShowLevel");
    }
}
