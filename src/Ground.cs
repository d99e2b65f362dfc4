using UnityEngine;

/// <summary>
/// 地面
/// </summary>
public class Ground : ObjectBase
{
    /// <summary>
    /// Empty override, so the base Awake setup never runs for ground blocks.
    /// </summary>
    protected override void Awake()
    {
    }
}
