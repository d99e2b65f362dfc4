/*
 * Exercises the game's entry points on a booted game: each test calls GameScene.Boot, builds or
 * fetches objects, advances time with GameScene.Run so that frame callbacks and Destroy take
 * effect, and then asserts on actors, ad pacing, merged meshes, level tables, UI widgets, the
 * scene-mode state machine and camera fog. The tests share the booted game's singletons, the
 * Canvas and PlayerPrefs, so several put back what they change, such as the actor dictionary,
 * CurrentLevel, the CutScreen object, the fog distance and Application.isEditor.
 */
using System;
using System.Reflection;
using MT;
using UnityEngine;
using Xunit;

/// <summary>The game's entry points other code calls (nothing in src calls them), on the running game.</summary>
public class CallsTests
{
    /// <summary>
    /// After SwitchSceneMode&lt;PlayMode&gt; the state machine's current state reads "PlayMode",
    /// the name of this class.
    /// </summary>
    class PlayMode : SceneModeProxy<SceneBase> { }

    /// <summary>
    /// Concrete EffectWidget with both Super hooks emptied, so the widget test can add it as a
    /// component and pass it as the type argument of the generic move methods.
    /// </summary>
    class Widget : EffectWidget
    {
        protected override void SuperOnAwake() { }
        protected override void SuperOnStart() { }
    }

    [Fact]
    public void ActorManagerCreatesFindsPicksAndRemovesActors()
    {
        GameScene.Boot();
        ActorManager am = ActorManager.Instance;
        // Copies the level's actors aside and empties the dictionary, so the range lookup can only
        // see the two actors made here; the copies are added back at the end.
        var level = new System.Collections.Generic.Dictionary<int, Actor>(am._actorDic);
        am._actorDic.Clear();
        GameObject a = am.CreateActor(901);
        // Creating an actor with a uid already in use hands back the same GameObject instead of a
        // second one.
        Assert.Same(a, am.CreateActor(901));
        GameObject b = am.CreateActor(902);
        Assert.Equal("901", am.GetActor(901)._name);
        // With only 901 and 902 present, the range lookup from 901 finds 902; once 902 is removed
        // it finds nothing.
        Assert.Equal(902, am.GetRangeActor(901)._uid);
        am.RemoveActor(902);
        Assert.Null(am.GetActor(902));
        Assert.Null(am.GetRangeActor(901));
        am.RemoveActor(901);
        // Both actors are removed, but the objects only compare equal to null after a frame has
        // run.
        GameScene.Run(0.05f);
        Assert.True(a == null && b == null);
        foreach (var pair in level)
            am._actorDic.Add(pair.Key, pair.Value);
    }

    [Fact]
    public void PlayerActorDiesOnlyOnceAndIsRebornOnlyFromDeath()
    {
        GameScene.Boot();
        var actor = ActorManager.Instance.CreateActor(903).GetComponent<PlayerActor>();
        GameScene.Run(0.05f);
        actor.PlayAnim("Move");
        Assert.True(actor._animator.GetBool("Move"));
        // Reborn without a prior death leaves the state at Idle.
        actor.Reborn();
        Assert.Equal(ActorStateType.Idle, actor._curState.StateType);
        actor.Die();
        Assert.Equal(ActorStateType.Die, actor._curState.StateType);
        // Dying clears the Move flag on the animator.
        Assert.False(actor._animator.GetBool("Move"));
        actor.Reborn();
        // A Die call during the rebirth is ignored, so the state stays Reborn.
        actor.Die();
        Assert.Equal(ActorStateType.Reborn, actor._curState.StateType);
        GameScene.Run(0.05f);                            // the animator reaches player@Reborn a frame later
        Assert.Equal(ActorStateType.Reborn, actor._curState.StateType);
        // After a further 1.2 seconds the rebirth has finished and the actor is back to Idle.
        GameScene.Run(1.2f);
        Assert.Equal(ActorStateType.Idle, actor._curState.StateType);
        ActorManager.Instance.RemoveActor(903);
        actor.sHandlePanel.Show();
    }

    [Fact]
    public void GuardTurnsByStepUntilWithinStopAngle()
    {
        GameScene.Boot();
        GameObject root = new GameObject("GuardRoot");
        Guard guard = CandyUtils.InstantiatePrefab("Entities/Prefabs/Guard", root).GetComponent<Guard>();
        guard.transform.eulerAngles = Vector3.zero;
        // Starting from a zero heading, one call toward 90 degrees turns the guard by 10 degrees,
        // not all the way.
        guard.RotateTo(new Vector3(0, 90, 0), 600, 5);
        Assert.Equal(10f, guard.transform.eulerAngles.y, 3);
        // This target is only 4 degrees from the current 10, and the heading does not move.
        guard.RotateTo(new Vector3(0, 14, 0), 600, 5);
        Assert.Equal(10f, guard.transform.eulerAngles.y, 3);
        root.SetActive(false);
        UnityEngine.Object.Destroy(root);
    }

    [Fact]
    public void FinishAdWaitsForLevelThenTimeOrCount()
    {
        GameScene.Boot();
        GameManager gm = GameManager.Instance;
        // The current level is saved here and written back at the end.
        int level = PlayerPrefs.GetInt("CurrentLevel", 1);
        PlayerPrefs.SetInt("CurrentLevel", 10);
        gm.levelFinishCount = 99;
        // At level 10 even a count of 99 is left alone; from level 11 the same count triggers the
        // ad and resets the count to 0.
        gm.ShowFinishInterstitialAd();
        Assert.Equal(99, gm.levelFinishCount);
        PlayerPrefs.SetInt("CurrentLevel", 11);
        gm.ShowFinishInterstitialAd();
        Assert.Equal(0, gm.levelFinishCount);
        // Right after an ad a count of 9 is not enough; once the private last-ad time is moved 301
        // seconds into the past, the call resets the count again.
        gm.levelFinishCount = 9;
        gm.ShowFinishInterstitialAd();
        Assert.Equal(9, gm.levelFinishCount);
        typeof(GameManager).GetField("FinishInterstitialAdIntervalTime", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(gm, Time.realtimeSinceStartup - 301);
        gm.ShowFinishInterstitialAd();
        Assert.Equal(0, gm.levelFinishCount);
        PlayerPrefs.SetInt("CurrentLevel", level);
    }

    [Fact]
    public void CombineMeshsMergesChildrenIntoOneRendererAndHidesThem()
    {
        GameScene.Boot();
        GameObject root = new GameObject("Combined");
        root.transform.position = new Vector3(5, 0, 0);
        Material[] mats = { Resources.Load<Material>("Entities/Materials/LevelMaterials/finish1/Wall"),
            Resources.Load<Material>("Entities/Materials/LevelMaterials/finish1/Wall2") };
        for (int i = 0; i < 2; i++)
        {
            GameObject child = new GameObject("c" + i);
            child.transform.SetParent(root.transform, false);
            // With worldPositionStays false and the local position set afterwards, the children
            // sit at local x 1 and 3, which is world x 6 and 8 under the root at x 5; each single
            // vertex is one unit up, so the merged vertices keep the local values.
            child.transform.localPosition = new Vector3(1 + 2 * i, 0, 0);
            child.AddComponent<MeshRenderer>().sharedMaterial = mats[i];
            child.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.up } };
        }
        root.AddComponent<CombineMeshes>().CombineMeshs();
        // The merged mesh is drawn through the parent's transform, so it holds the children in the parent's space.
        Assert.Equal(new[] { new Vector3(1, 1, 0), new Vector3(3, 1, 0) }, root.GetComponent<MeshFilter>().mesh.vertices);
        // The merged renderer takes one material per child, in child order.
        Assert.Equal(mats, root.GetComponent<MeshRenderer>().sharedMaterials);
        // Afterwards only the root's renderer stays enabled; each child's renderer is switched
        // off.
        Assert.All(root.GetComponentsInChildren<MeshRenderer>(), r => Assert.Equal(r.gameObject == root, r.enabled));
        UnityEngine.Object.Destroy(root);
    }

    [Fact]
    public void CubeColorStartsRedThenTakesTheSetColor()
    {
        GameScene.Boot();
        GameObject go = new GameObject("Cube");
        MeshRenderer render = go.AddComponent<MeshRenderer>();
        go.AddComponent<CubeColor>();
        var block = new MaterialPropertyBlock();
        render.GetPropertyBlock(block);
        // Adding CubeColor is enough for red to be written into the renderer's property block.
        Assert.Equal(Color.red, block.GetColor("_Color"));
        go.GetComponent<CubeColor>().SetColor(Color.blue);
        render.GetPropertyBlock(block);
        Assert.Equal(Color.blue, block.GetColor("_Color"));
        UnityEngine.Object.Destroy(go);
    }

    [Fact]
    public void GetColorsReadsEveryPixelBottomRowFirst()
    {
        var tex = new Texture2D(2, 2);
        Color[] pixels = { Color.red, Color.green, Color.blue, Color.white };
        tex.SetPixels(pixels);
        // Unity's SetPixels fills rows from the bottom up, so getting the same array back means
        // GetColors reads in that order too.
        Assert.Equal(pixels, GetColor.GetColors(tex));
    }

    [Fact]
    public void DateUtilsFormatsLocalDatesAndCountsWholeDays()
    {
        Assert.Equal(DateTime.Today.ToString("yyyy-MM-dd"), DateUtils.GetDateToday());
        Assert.Equal(DateTime.Today.AddDays(-3).ToString("yyyy-MM-dd"), DateUtils.GetDateTodayBeforeOrAfter(-3));
        // A later second date gives a positive whole-day count and an earlier one a negative
        // count, here one day back.
        Assert.Equal(59, DateUtils.diffDay("2026-01-01", "2026-03-01"));
        Assert.Equal(-1, DateUtils.diffDay("2026-03-01", "2026-02-28"));
    }

    [Fact]
    public void LevelTableLookupsAndLevelCellSettings()
    {
        GameScene.Boot();
        // Rows 11 and 12 name each other in LevelTypeB.
        Assert.Equal(12, LevelTemplate.Tem(11).LevelTypeB);
        // A second argument of 2 finds no row for level 11.
        Assert.Null(LevelTemplate.Tem(11, 2));
        Assert.Equal("1", Assert.Single(LevelTemplate.Lis(1)).key);
        // The list and the dictionary hold the same number of rows.
        Assert.Equal(LevelTemplate.Dic().Count, LevelTemplate.Lis().Count);
        Assert.Equal(11, LevelTemplate.Dic()["12"].LevelTypeB);

        var level = Resources.Load<LevelScriptObject>("Level/level10");
        // The level10 asset sets non-default values at indexes 34, 99 and 125; index 0 and the
        // other fields at 34 give the defaults Loop, 0 and ClockWise.
        Assert.Equal(LevelScriptObject.LoopType.Pingpong, level.GetLoopType(34));
        Assert.Equal(1.5f, level.GetWaitTime(99));
        Assert.Equal(LevelScriptObject.RotationType.AntiClockWise, level.GetRotationType(125));
        Assert.Equal(LevelScriptObject.LoopType.Loop, level.GetLoopType(0));
        Assert.Equal(0f, level.GetWaitTime(0));
        Assert.Equal(LevelScriptObject.RotationType.ClockWise, level.GetRotationType(34));
        Assert.Equal(0f, level.CaculateDifficulty());
    }

    [Fact]
    public void EffectWidgetMovesInAndOutAndCutsTheScreen()
    {
        GameScene.Boot();
        GameObject canvas = GameObject.Find("Canvas");
        // h is the canvas height, where a widget moving in for up starts before it slides to 0.
        float h = canvas.GetComponent<RectTransform>().sizeDelta.y;
        CanvasGroup cut = MTUtils.FindComponent<CanvasGroup>(canvas, "CutScreen");
        Widget Make()
        {
            var go = new GameObject("Widget", typeof(RectTransform));
            go.transform.SetParent(canvas.transform, false);
            return go.AddComponent<Widget>();
        }

        Widget w = Make(), got = null;
        w.MoveInForUp<Widget>(callback: x => got = x);
        Assert.Equal(h, w.transform.localPosition.y);
        // 0.4 seconds is enough for the move to finish and for the callback to receive the widget
        // itself.
        GameScene.Run(0.4f);
        Assert.Same(w, got);
        Assert.Equal(0f, w.transform.localPosition.y);
        // The widget's CanvasGroup blocks raycasts once it has moved in.
        Assert.True(w.GetComponent<CanvasGroup>().blocksRaycasts);
        bool done = false;
        w.MoveOutToDownAndDestroy(() => done = true);
        GameScene.Run(0.4f);
        Assert.True(done && w == null);

        w = Make();
        // Leaving through the blank cut screen destroys the widget and leaves the cut screen fully
        // opaque.
        w.BlankCutScreenDestroy();
        GameScene.Run(0.4f);
        Assert.True(cut.alpha == 1 && w == null);
        w = Make();
        // Coming in through the blank cut screen fades it to 0 and deactivates it; it is
        // reactivated below for later tests.
        w.BlankCutScreenIn<Widget>();
        GameScene.Run(0.4f);
        Assert.True(cut.alpha == 0 && !cut.gameObject.activeSelf);
        cut.gameObject.SetActive(true);
        // This widget is not destroyed by its own call, so it is removed here.
        UnityEngine.Object.Destroy(w.gameObject);
    }

    [Fact]
    public void SwitchSceneModeEntersTheProxyStateOnTheNextUpdate()
    {
        GameScene.Boot();
        SceneBase scene = new GameObject("SceneBase").AddComponent<SceneBase>();
        // A frame runs first so the new SceneBase has started before its state machine is read
        // through the private field.
        GameScene.Run(0.05f);
        var fsm = (LiteFSM)typeof(SceneBase).GetField("mSceneModeFSM", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scene);
        scene.SwitchSceneMode<PlayMode>();
        // The switch is queued: no state is entered until the next frame.
        Assert.Null(fsm.CurrentState);
        GameScene.Run(0.05f);
        Assert.Equal("PlayMode", fsm.CurrentState);
        UnityEngine.Object.Destroy(scene.gameObject);
    }

    [Fact]
    public void CameraFogAppliesItsValuesInStartAndEveryFrameOnlyInTheEditor()
    {
        GameScene.Boot();
        // Half a second of frames lets the fog set the camera's depth mode and the material's
        // _ChangeDis.
        GameScene.Run(0.5f);
        CameraFog fog = Camera.main.GetComponent<CameraFog>();
        Assert.Equal(DepthTextureMode.Depth, fog.GetComponent<Camera>().depthTextureMode);
        Assert.Equal(fog.distance, fog.m.GetFloat("_ChangeDis"));
        float before = fog.distance;
        fog.distance = before + 7;
        // Outside the editor a changed distance is not pushed to the material.
        GameScene.Run(0.05f);
        Assert.Equal(before, fog.m.GetFloat("_ChangeDis"));
        // With Application.isEditor set, the next frame copies the new distance; the flag is
        // cleared again right away.
        Application.isEditor = true;
        GameScene.Run(0.05f);
        Application.isEditor = false;
        Assert.Equal(before + 7, fog.m.GetFloat("_ChangeDis"));
        fog.distance = before;
    }
}
