using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class PlayTests
{
    static float PlayerX(string look) => float.Parse(look.Split("player ")[1].Split(' ')[0], System.Globalization.CultureInfo.InvariantCulture);

    static int GuardCol(string look) => look.Split('\n').First(l => l.StartsWith("#") && l.Contains('G')).IndexOf('G');

    [Fact]
    public void JoystickSteersThePlayerUntilAWallOrRelease()
    {
        var run = new HostRun();
        run.Play("wait 2;look;touch 540 1500;drag 740 1500;wait 0.5;look;wait 1;look;release;wait 0.5;look;"
            + "touch 540 900;drag 340 900;wait 0.5;look");
        float start = PlayerX(run.Look(0)), moving = PlayerX(run.Look(1)), atWall = PlayerX(run.Look(2));
        Assert.DoesNotContain("HomePanel", run.Look(1));
        Assert.Contains("panel InLevelPanel: \"Level 1\"", run.Look(1));
        Assert.True(moving > start + 0.5f && atWall > moving, $"{start} {moving} {atWall}");
        Assert.InRange(atWall, 2.5f, 3.0f);         // the right wall's inner face is at 3
        Assert.Equal(atWall, PlayerX(run.Look(3)));  // release stops it
        Assert.True(PlayerX(run.Look(4)) < atWall - 0.5f);
    }

    [Fact]
    public void GuardPatrolsItsPathAndComesBack()
    {
        var run = HostRun.AtLevel(2);
        run.Play("wait 2;look;touch 540 1500;release;wait 1;look;wait 1;look;wait 1;look;wait 1;look");
        int[] cols = Enumerable.Range(0, 5).Select(n => GuardCol(run.Look(n))).ToArray();
        // Level 2's guard walks ping-pong between columns 6 and 2 (its waypoint).
        Assert.Equal(new[] { 6, 4, 2, 3, 6 }, cols);
    }

    static readonly FieldInfo sPointNo = typeof(Guard).GetField("currentPointNo", BindingFlags.NonPublic | BindingFlags.Instance);

    // A guard at (0,0,0) with waypoints Guard_01_01..03 at the other corners of a unit square,
    // all in the space of a root placed at the given point.
    static Guard MakeGuard(LevelScriptObject.LoopType loop, int points = 4, Vector3 at = default)
    {
        GameScene.Boot();
        GameObject root = new GameObject("GuardRoot");
        root.transform.position = at;
        GameObject prefab = Resources.Load<GameObject>("Entities/Prefabs/Guard");
        Vector3[] pos = { Vector3.zero, new Vector3(1, 0, 0), new Vector3(1, 0, 1), new Vector3(0, 0, 1) };
        Guard guard = null;
        for (int n = 0; n < points; n++)
        {
            GameObject go = Object.Instantiate(prefab, root.transform);
            go.name = string.Format("Guard_01_{0:00}", n);
            go.transform.localPosition = pos[n];
            Guard g = go.GetComponent<Guard>();
            g.objectType = ObjectBase.ObjectType.Guard;
            g.id = 1;
            g.blockProperty.loopType = loop;
            if (n == 0)
                guard = g;
            else
                go.SetActive(false);
        }
        GameScene.Run(0.05f);   // Start builds the path and heads for point 1
        root.SetActive(false);  // out of the way of later tests
        return guard;
    }

    static int[] Steps(Guard guard, int count) =>
        Enumerable.Range(0, count).Select(_ => { guard.GetNextWayPoint(); return (int)sPointNo.GetValue(guard); }).ToArray();

    [Fact]
    public void WayPointsLoopOrPingPong()
    {
        Guard loop = MakeGuard(LevelScriptObject.LoopType.Loop);
        Assert.Equal(1, (int)sPointNo.GetValue(loop));
        Assert.Equal(new[] { 2, 3, 0, 1 }, Steps(loop, 4));

        Guard pingpong = MakeGuard(LevelScriptObject.LoopType.Pingpong);
        // The far end bounces to count - 2; the near end lands on 0 again before turning.
        Assert.Equal(new[] { 2, 3, 2, 1, 0, 0, 1 }, Steps(pingpong, 7));
        Assert.False(pingpong.isReverse);

        // A level root away from the origin: the guard walks its path in the root's space.
        Guard moved = MakeGuard(LevelScriptObject.LoopType.Loop, 4, new Vector3(0, 0, 40));
        moved.transform.parent.gameObject.SetActive(true);
        moved.RealStart();
        LevelManager level = Singleton<LevelManager>.Instance;
        bool paused = level.isPause;                     // the home screen holds the level paused
        level.isPause = false;
        GameScene.Run(0.2f);
        level.isPause = paused;
        moved.transform.parent.gameObject.SetActive(false);
        Assert.Equal(0f, moved.transform.localPosition.z);
        Assert.InRange(moved.transform.localPosition.x, 0.3f, 1f);
    }

    [Fact]
    public void ForcedReverseWalksBackThenClears()
    {
        Guard loop = MakeGuard(LevelScriptObject.LoopType.Loop);
        Steps(loop, 1);                                  // at 2
        loop.isForceReverse = true;
        loop.forceReverseTime = 1;                       // odd: backwards until point 0
        Assert.Equal(new[] { 1, 0, 0 }, Steps(loop, 3));
        Assert.False(loop.isForceReverse);
        Assert.Equal(new[] { 1 }, Steps(loop, 1));

        loop.isForceReverse = true;
        loop.forceReverseTime = 2;                       // even: forwards; past the end to count - 2
        Assert.Equal(new[] { 2, 3, 2 }, Steps(loop, 3));
        Assert.Equal(0, loop.forceReverseTime);

        Guard two = MakeGuard(LevelScriptObject.LoopType.Loop, 2);
        two.isForceReverse = true;                       // a forced two-point path turns ping-pong
        Assert.Equal(new[] { 0, 0, 1 }, Steps(two, 3));
    }
}
