using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The lookups, click throttle and random picks the panels, guards and transitions rest on.</summary>
public class CandyUtilsTests
{
    [Fact]
    public void FindsInactiveDescendantsAndThrottlesEachKeyOnItsOwn()
    {
        GameScene.Boot();
        GameObject root = new GameObject("UtilsRoot");
        GameObject child = new GameObject("Guard_01_01");
        child.transform.SetParent(root.transform);
        child.SetActive(false);
        Assert.Same(child, CandyUtils.FindGameObject(root, "Guard_01_01"));
        Assert.Null(CandyUtils.FindGameObject(root, "Guard_01_02"));
        Assert.Null(CandyUtils.FindComponent<Animator>(root, "Guard_01_01"));
        Object.Destroy(root);

        Assert.True(CandyUtils.CanClick("utils-a", 0.5f));
        Assert.False(CandyUtils.CanClick("utils-a", 0.5f));
        Assert.True(CandyUtils.CanClick("utils-b", 0.5f));
        GameScene.Run(0.55f);
        Assert.True(CandyUtils.CanClick("utils-a", 0.5f));
    }

    [Fact]
    public void RandomIntNotRepeatCoversTheRangeButNeverTheExcluded()
    {
        var seen = new HashSet<int>();
        for (int i = 0; i < 200; i++)
            seen.Add(CandyUtils.RandomIntNotRepeat(1, 7, new HashSet<int> { 4 }));
        Assert.Equal(new HashSet<int> { 1, 2, 3, 5, 6, 7 }, seen);
    }
}
