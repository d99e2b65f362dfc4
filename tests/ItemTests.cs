using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each item on a campaign layout that holds it, played through the host with the joystick.
/// </summary>
public class ItemTests
{
    const string Right = "740 900", Left = "340 900", Up = "540 1100", Down = "540 700";

    // One joystick stroke: touch, push 200 px that way for the given seconds, let go.
    static string Go(string to, string seconds)
    {
        return "touch 540 900;drag " + to + ";wait " + seconds + ";release;";
    }

    static string Map(HostRun run, int n)
    {
        return string.Join("\n", run.Look(n).Split('\n').Where(l => l.StartsWith("#")));
    }

    static float[] Player(HostRun run, int n)
    {
        string line = run.Look(n).Split('\n').First(l => l.StartsWith("player "));
        return line.Split(' ').Skip(1).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
    }

    [Fact]
    public void BombGoesOffTwoSecondsAfterTouchAndKillsPlayerAndGuardInBlast()
    {
        // Level 3: the bomb at (3.5, -1.5) is touched 1.65 s into the stroke right; the first look is 1.8 s later.
        var run = HostRun.AtLevel(3);
        run.Play("wait 2;" + Go(Right, "1.8") + Go("740 700", "0.15") + "wait 1.4;look;wait 0.4;look;wait 2;look");
        Assert.DoesNotContain("hitInfo", run.Output.Split("== look ==")[0]);
        Assert.Contains("G", Map(run, 0));
        Assert.Contains("hitInfo Player_00_00", run.Look(0));
        Assert.Contains("enemy boom die", run.Look(0));
        Assert.Contains("panel Fail1Panel", run.Look(1));
        Assert.DoesNotContain("B", Map(run, 2));
        Assert.DoesNotContain("G", Map(run, 2));

        // A blast on the player's own spot finds no ray to it; the overlap check still kills.
        GameScene.Boot();
        LevelManager level = Singleton<LevelManager>.Instance;
        GameObject layer = new GameObject("BlastTestLayer");
        PlayerActor player = CandyUtils.InstantiatePrefab("Entities/Prefabs/Player", layer).GetComponent<PlayerActor>();
        player.GetComponent<Player>().IsRealStart = true;
        GameObject bomb = CandyUtils.InstantiatePrefab("Entities/Prefabs/Item_Boom", layer);
        player.transform.position = bomb.transform.position = new Vector3(0, 0, 60);
        GameScene.Run(0.05f);                            // a panel an earlier test left may pause the level here
        bool dead = level.isDie, paused = level.isPause;
        level.isDie = true;                              // keeps the booted level's fail flow out of it
        level.isPause = false;                           // the home screen holds the level paused
        CandyUtils.FindGameObject(bomb, "BoomCollider").SetActive(true);
        GameScene.Run(0.05f);
        Assert.Equal(ActorStateType.Die, player._curState.StateType);
        level.isDie = dead;
        level.isPause = paused;
        player.sHandlePanel.Show();
        UnityEngine.Object.Destroy(layer);
    }

    [Fact]
    public void SpikeRisesAfterTouchKillsWhoStaysAndReArms()
    {
        // Level 4: the spike at (0.5, -0.5), reached from the right while the guard is far.
        var run = HostRun.AtLevel(4);
        run.Play("wait 2;touch 540 900;drag 540 890;release;wait 3;" + Go(Right, "0.25") + Go(Down, "1.6")
            + Go(Left, "0.38") + "look;" + Go(Right, "0.3") + "look;wait 2;look;" + Go(Left, "0.5") + "wait 1;look");
        Assert.True(Player(run, 0)[0] < 1.2f);
        Assert.True(Player(run, 1)[0] > 1.2f);
        Assert.Contains("sound play Spike", run.Look(1));
        Assert.DoesNotContain("Fail", run.Look(1));
        Assert.DoesNotContain("panel Fail", run.Look(2));
        Assert.Contains("sound play Spike", run.Look(2).Split("hitInfo")[0]);
        Assert.Contains("hitInfo Spike", run.Look(2));
        Assert.Contains("panel Fail1Panel", run.Look(3));
    }

    [Fact]
    public void TeleportJumpsToPartnerInHalfARealSecondAndPartnerDoesNotSendBack()
    {
        // Level 5: pad (-2.5, 0.5) sends to its partner (2.5, 4.5) across the wall; the jump runs
        // while the game is at half speed, so only unscaled time ends it in 0.5 s.
        var run = HostRun.AtLevel(5);
        run.Play("wait 2;" + Go(Right, "0.55") + "touch 540 900;drag 540 1100;wait 1.3;look;wait 0.3;release;look;wait 1;look");
        Assert.Contains("sound play Trans", run.Output.Split("== look ==")[0]);
        float[] mid = Player(run, 0), end = Player(run, 1), later = Player(run, 2);
        Assert.InRange(mid[0], -1.5f, 1.5f);
        Assert.InRange(end[0], 2.2f, 2.8f);
        Assert.InRange(end[1], 4.2f, 4.8f);
        Assert.Equal(end, later);
        Assert.Single(run.Output.Split('\n'), l => l == "sound play Trans");

        // A pad whose id has no partner sends nowhere and leaves the game at full speed.
        GameScene.Boot();
        GameObject lone = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Entities/Prefabs/Item_Trans"));
        ItemTrans pad = lone.GetComponent<ItemTrans>();
        pad.id = 9;
        Singleton<LevelManager>.Instance.Trans(pad, lone.transform);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Singleton<LevelManager>.Instance.isTrans);
        UnityEngine.Object.Destroy(lone);
    }

    [Fact]
    public void SwitchSinksItsDoorAndRaisesItOnTheNextPress()
    {
        // Level 6: the switch at (-4.5, 3.5) opens the door at (-1.5, -1.5) in the wall x = -1.5.
        var run = HostRun.AtLevel(6);
        string toDoor = Go(Up, "1.3") + "wait 0.6;" + Go(Down, "1.68") + Go(Right, "1.5") + "look;";
        run.Play("wait 2;" + toDoor + Go(Left, "1.6") + Go(Up, "1.8") + "wait 0.6;" + Go(Down, "1.8") + Go(Right, "1.5") + "look");
        Assert.True(Player(run, 0)[0] > 0f);
        Assert.InRange(Player(run, 1)[0], -2.4f, -2.2f);
        Assert.InRange(Player(run, 1)[1], -1.8f, -1.4f);
        Assert.Equal(2, run.Output.Split('\n').Count(l => l == "sound play Switch"));

        // The switch's own on and off animations turn its button to the on half and back.
        GameScene.Boot();
        GameObject layer = new GameObject("SwitchTestLayer");
        ItemTrigger trigger = CandyUtils.InstantiatePrefab("Entities/Prefabs/Item_Trigger", layer).GetComponent<ItemTrigger>();
        trigger.id = 1;
        GameScene.Run(0.05f);
        var block = new MaterialPropertyBlock();
        float Offset()
        {
            CandyUtils.FindGameObject(layer, "button1").GetComponent<MeshRenderer>().GetPropertyBlock(block, 1);
            return block.GetVector("_MainTex_ST").z;
        }
        trigger.TriggerSwitch();
        GameScene.Run(0.3f);
        Assert.Equal(0.5f, Offset());
        trigger.TriggerSwitch();
        GameScene.Run(0.3f);
        Assert.Equal(0f, Offset());
        UnityEngine.Object.Destroy(layer);
    }

    [Fact]
    public void CannonFiresPlayerAlongItsFacingKillsGuardAndStopsAtWall()
    {
        // Level 7: the cannon at (-2.5, 1.5) faces +x; the guard crosses that row at x = 2.5.
        var run = HostRun.AtLevel(7);
        run.Play("wait 2;" + Go(Left, "0.6") + "wait 4.2;touch 540 900;drag 540 1100;wait 1.9;release;look;wait 0.3;look;wait 2;look");
        Assert.Equal(new[] { -2.5f, 1.5f }, Player(run, 0));
        Assert.Contains("sound play Cannon", run.Look(0));
        Assert.True(Player(run, 1)[0] > -1f);
        Assert.Equal(1.5f, Player(run, 1)[1]);
        Assert.Contains("sound play hit", run.Look(1));
        Assert.Contains("player hit wall", run.Look(1));
        Assert.Equal(new[] { 3.7f, 1.5f }, Player(run, 2));
        Assert.DoesNotContain("G", Map(run, 2));
    }

    [Fact]
    public void BombBlastSparesAGuardBehindAWall()
    {
        // No layout puts a guard in a blast behind a wall: two still guards 1.8 either side of a
        // bomb, a wall between the bomb and the right one, and a stand-in player to set it off.
        GameScene.Boot();
        GameObject layer = new GameObject("ItemTestLayer");
        GameObject Make(string path, float x)
        {
            GameObject go = CandyUtils.InstantiatePrefab("Entities/Prefabs/" + path, layer);
            go.transform.position = new Vector3(x, 0, 40);
            return go;
        }
        GameObject bomb = Make("Item_Boom", 0), open = Make("Guard", -1.8f), hidden = Make("Guard", 1.8f);
        Make("Wall", 0.9f);
        GameObject toucher = new GameObject("Toucher") { tag = "Player" };
        toucher.AddComponent<Rigidbody>().isKinematic = true;
        toucher.AddComponent<SphereCollider>().radius = 0.3f;
        toucher.transform.position = new Vector3(0, 0, 40);
        GameScene.Run(1.9f);
        Assert.True(bomb);
        GameScene.Run(2.2f);
        Assert.False(bomb);
        Assert.False(open);
        Assert.True(hidden);
        UnityEngine.Object.Destroy(layer);
        UnityEngine.Object.Destroy(toucher);
    }
}
