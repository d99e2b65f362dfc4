using DG.Tweening;
using UnityEngine;

/// <summary>
/// Opens UI panels from prefabs.
/// </summary>
public class PanelManager
{
    /// <summary>
    /// How a panel animates when it is closed; panels here close themselves (EffectWidget), so
    /// only None is used.
    /// </summary>
    public enum CloseType
    {
        None
    }

    /// <summary>
    /// Instantiates the prefab under parent and returns its T; onCreated runs at once, after the
    /// panel's Awake and before its Start. closeType, duration and ease describe the close
    /// animation (see CloseType).
    /// </summary>
    public static T Create<T>(string path, GameObject parent, ED_1Param<T> onCreated = null,
        CloseType closeType = CloseType.None, float duration = 0.9f, Ease ease = Ease.InOutSine) where T : Component
    {
        T panel = CandyUtils.InstantiatePrefab(path, parent).GetComponent<T>();
        if (onCreated != null)
            onCreated(panel);
        return panel;
    }
}
