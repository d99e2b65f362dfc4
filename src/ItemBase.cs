using UnityEngine;
using DG.Tweening;

/// <summary>
/// 道具基类
/// </summary>
public abstract class ItemBase : ObjectBase
{
    /// <summary>
    /// Shared base type for item objects; it adds no members.
    /// </summary>
    protected ItemBase()
    {
    }
}
